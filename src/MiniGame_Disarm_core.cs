using UnityEngine;

/// <summary>
/// Single-marker disarm: the marker bounces between force fields, and pressing stop inside the zone
/// disarms the trap.
/// </summary>
public class MiniGame_Disarm_core : MiniGame_core {
	protected ActiveObject_trap activeObject_trap;
	//zmienne ustalane przed uruchomieniem minigry
	[HideInInspector] public float forceValue; //predkosc przesuwania wskaznika oraz sila jego odpychania od pol sily
	[HideInInspector] public float wskaznikMass; //masa wskaznika okreslajaca jak szybko wskaznik zwalnia po zetknieciu z polem sily
	[HideInInspector] public float fieldSize; //rozmiar pola ze zdjeciami aktywnych elementow

	public MiniGame_Disarm_forceField leftField, rightField;
	public GameObject wskaznikObject;
	public GameObject activeField;
	public RectTransform activeFieldCollider, backgroundField;
	[HideInInspector] public bool wskaznikInField; //czy wskaźnik jest w polu ze zdieciem
	public GameObject closeButton;

	public override void PrepareGame (bool useCameraAnimation, float startOffset = 0) {
		player.actualMiniGame = this;
		// Marker speed scales with the on-screen width of the background.
		float moveValue = backgroundField.sizeDelta.x * backgroundField.lossyScale.x * forceValue;

		player.playerInterface.ClearActiveObject (); //schowaj panel z okienkiem dialogowym
		//schowaj napis "poszukiwania"
		player.playerInterface.searchText_GO.SetActive(false);

		activeObject_trap = (ActiveObject_trap)activeObject;

		//zapisz odpowiednie wartosci w polach sily
		leftField.forceValue.Set (moveValue, 0);
		rightField.forceValue.Set (-moveValue, 0);

		//ustaw masę wskaźnika
		wskaznikObject.GetComponent<Rigidbody2D>().mass = wskaznikMass;

		//ustaw rozmiar pola ze zdjeciem
		UnityEngine.UI.Image img = activeField.GetComponent<UnityEngine.UI.Image>();
		img.fillAmount = fieldSize;

		//usatw polozenie i rozmiar boxa aktywnego pola
		RectTransform rt = activeField.GetComponent<RectTransform> ();
		float Yvalue = rt.sizeDelta.y;
		float marginValue = Yvalue * 0.1f;
		float fieldYvalue = Yvalue * fieldSize;
		rt.localPosition = new Vector3 (rt.localPosition.x, 
		                                Random.Range(marginValue, Yvalue-fieldYvalue-marginValue), 
		                                rt.localPosition.z);
		activeFieldCollider.localScale = new Vector2(activeFieldCollider.localScale.x, fieldYvalue);
		activeFieldCollider.anchoredPosition = new Vector2(activeFieldCollider.anchoredPosition.x, fieldYvalue / 2);

		if (player.isTutorialEnabled)
			closeButton.SetActive (false);
		else
			closeButton.SetActive (true);

		//nadaj szybkosc wskaznikowi
		wskaznikObject.GetComponent<Rigidbody2D>().velocity = new Vector2(moveValue, 0);
	}

	public override void AfterCloseTutorial () {
		closeButton.SetActive (true);
	}

	public void TryDisarm() {
		if (wskaznikInField) {
			// The tutorial resumes only after a win, before closing.
			if (player.isTutorialEnabled)
				player.levelManager.tutorial.ResumeCurrentBoard();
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
