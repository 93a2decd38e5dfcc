/*
 * Two-pointer trap-disarm minigame. PrepareGame expects forceValue, wskaznikMass and fieldSize to
 * be set already. It scales the force fields, places two target bands at one shared random height
 * and launches the pointers in opposite directions, after which trigger components keep
 * wskaznikInField current. TryDisarm wins only if both pointers sit in their bands at that moment,
 * which disarms the trap; otherwise it fires the trap. Both outcomes close the game.
 */
using UnityEngine;

public class MiniGame_Disarm2_core : MiniGame_core {
	protected ActiveObject_trap activeObject_trap;
	//zmienne ustalane przed uruchomieniem minigry
	[HideInInspector] public float forceValue; //predkosc przesuwania wskaznika oraz sila jego odpychania od pol sily
	[HideInInspector] public float wskaznikMass; //masa wskaznika okreslajaca jak szybko wskaznik zwalnia po zetknieciu z polem sily
	[HideInInspector] public float fieldSize; //rozmiar pola ze zdjeciami aktywnych elementow

	public MiniGame_Disarm_forceField[] leftField, rightField;
	public GameObject[] wskaznikObject;
	public GameObject[] activeField;
	public RectTransform[] activeFieldCollider;
	public RectTransform backgroundField;
	[HideInInspector] public bool[] wskaznikInField; //czy wskaźnik jest w polu ze zdieciem
	public GameObject closeButton;

	public override void PrepareGame (bool useCameraAnimation, float startOffset = 0) {
		wskaznikInField = new bool[2];
		for (int i = 0; i < wskaznikInField.Length; i++)
			wskaznikInField [i] = false;

		player.actualMiniGame = this;
		// Background width in world units times forceValue, e.g. 400 × 0.01 × 0.5 = 2.
		float moveValue = backgroundField.sizeDelta.x * backgroundField.lossyScale.x * forceValue;

		player.playerInterface.ClearActiveObject (); //schowaj panel z okienkiem dialogowym
		//schowaj napis "poszukiwania"
		player.playerInterface.searchText_GO.SetActive(false);

		activeObject_trap = (ActiveObject_trap)activeObject;

		//zapisz odpowiednie wartosci w polach sily
		for (int i = 0; i < leftField.Length; i++)
			leftField [i].forceValue.Set (moveValue * (i + 1), 0f);
		// Field i pushes with (i + 1) × moveValue: with moveValue 2, the left fields give +2, +4
		// and the right fields give -2, -4.
		for (int i = 0; i < rightField.Length; i++)
			rightField [i].forceValue.Set (-moveValue * (i + 1), 0f);

		//ustaw masę wskaźnika
		for(int i = 0; i < wskaznikObject.Length; i++)
			wskaznikObject[i].GetComponent<Rigidbody2D>().mass = wskaznikMass;

		//ustaw rozmiar pola ze zdjeciem
		UnityEngine.UI.Image img = activeField[0].GetComponent<UnityEngine.UI.Image>();
		img.fillAmount = fieldSize;
		img = activeField[1].GetComponent<UnityEngine.UI.Image>();
		img.fillAmount = fieldSize;

		//usatw polozenie i rozmiar boxa aktywnego pola
		RectTransform rt1 = activeField [0].GetComponent<RectTransform> ();
		RectTransform rt2 = activeField [1].GetComponent<RectTransform> ();
		float Yvalue = rt1.sizeDelta.y;
		float marginValue = Yvalue * 0.1f;
		float fieldYvalue = Yvalue * fieldSize;
		// The band's height is random but keeps a 10% margin: a height of 500 and a fieldSize of
		// 0.2 give a band of 100 and a y between 50 and 350.
		rt1.localPosition = new Vector3 (rt1.localPosition.x, 
		                                 Random.Range(marginValue, Yvalue-fieldYvalue-marginValue), 
		                                 rt1.localPosition.z);
		// The second band copies the first one's height, so both bands share one y.
		rt2.localPosition = new Vector3 (rt2.localPosition.x, 
		                                 rt1.localPosition.y, 
		                                 rt2.localPosition.z);
		for (int i = 0; i < activeFieldCollider.Length; i++) {
			activeFieldCollider[i].localScale = new Vector2(activeFieldCollider[i].localScale.x, fieldYvalue);
			activeFieldCollider[i].anchoredPosition = new Vector2(activeFieldCollider[i].anchoredPosition.x, fieldYvalue / 2);
		}

		// During a tutorial the close button stays hidden until AfterCloseTutorial shows it.
		if (player.isTutorialEnabled)
			closeButton.SetActive (false);
		else
			closeButton.SetActive (true);

		//nadaj szybkosc wskaznikom
		for (int i = 0; i < wskaznikObject.Length; i++) {
			// Even pointers start moving right and odd ones left, with speed scaled by index + 1:
			// pointer 0 moves at +2 and pointer 1 at -4 when moveValue is 2.
			if((i % 2) == 0)
				wskaznikObject[i].GetComponent<Rigidbody2D>().velocity = new Vector2(moveValue * (i+1), 0);
			else
				wskaznikObject[i].GetComponent<Rigidbody2D>().velocity = new Vector2(-moveValue * (i+1), 0);
		}
	}

	public override void AfterCloseTutorial () {
		closeButton.SetActive (true);
	}

	public void TryDisarm() {
		// Any pointer outside its band fails the whole attempt.
		bool result = true;
		for (int i = 0; i < wskaznikInField.Length; i++)
			if(!wskaznikInField[i]) {
				result = false;
				break;
			}
		if (result) {
			onWin ();
		} else {
			onLose ();
		}
	}

	public void onLose() {
		player.SendInfoMessage (player.translator.systemWords [13], false);
		activeObject_trap.ActivateTrap ();
		closeGame (true);
	}

	public void onWin() {
		player.SendInfoMessage (player.translator.systemWords [3], false);
		activeObject_trap.DisarmTrap ();
		closeGame (true);
	}
}
