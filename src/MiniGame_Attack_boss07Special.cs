/*
 * Runs a numbered-button sequence for a boss special. PrepareButton centers the panel, sets the
 * counter's pace and deals the numbers 1 to 6 in random order onto the button labels. UseButton
 * then accepts presses only in ascending number order. Finishing the sequence wins the attack game
 * and notifies the boss. Any wrong press calls the boss's GenerateNextHealthValue, shows a message
 * and removes the panel.
 */
using UnityEngine;

public class MiniGame_Attack_boss07Special : MonoBehaviour {
	protected Player player;

	protected MiniGame_Attack_core coreScript;
	protected Boss_07_cedric bossScript;
	protected int enemyID;

	public Animator counterAnimator;
	public UnityEngine.UI.Text infoText;

	public GameObject[] buttonObjects;
	public UnityEngine.UI.Text[] buttonTexts;
	protected int[] buttonOrder;
	protected int actualOrderIndex = 1;

	public void PrepareButton(Boss_07_cedric bossScript, MiniGame_Attack_core coreScript, int enemyID, float duration) {
		counterAnimator.speed = 1.0f / duration;

		this.bossScript = bossScript;
		this.coreScript = coreScript;
		this.enemyID = enemyID;

		RectTransform rt = gameObject.GetComponent<RectTransform> ();
		float posX = coreScript._rCanvasSize.width / 2 + coreScript._rCanvasSize.x;
		float posY = coreScript._rCanvasSize.height / 2 + coreScript._rCanvasSize.y;
		rt.anchoredPosition = new Vector2 (posX, posY);
		rt.localScale = new Vector3 (1f, 1f, 1f);

		//ustaw liczby w buttonach
		buttonOrder = new int[buttonTexts.Length];
		System.Collections.Generic.List<int> lNumbers = new System.Collections.Generic.List<int>(6);
		for (int i = 1; i <= 6; i++)
			lNumbers.Add(i);
		// Shuffles without repeats: each pass moves a random remaining number from the list to
		// button i, giving labels such as 3,1,6,2,5,4; buttonOrder[i] records what button i shows.
		for (int i = 0; lNumbers.Count > 0 && i < buttonTexts.Length; i++) {
			int rnd = Random.Range(0, lNumbers.Count);
			buttonOrder[i] = lNumbers[rnd];
			buttonTexts[i].text = lNumbers[rnd].ToString("0");
			lNumbers.RemoveAt(rnd);
		}

		lNumbers = null;
	}

	public void AttackEnemy() {
		coreScript.onWin_AttackGame();
		bossScript.afterSucces ();
		DestroyThisButton ();
	}

	protected void DestroyThisButton() {
		Destroy (gameObject);
	}

	public void MissEnemy() {
		//zaktualizuj kroki bossa do kolejnej utraty hp
		bossScript.GenerateNextHealthValue();

		if (player == null)
			player = ActiveObject.player;
		player.SendInfoMessage (player.translator.systemWords [13], false);
		DestroyThisButton ();
	}

	public void UseButton(int buttonID) {
		if (buttonObjects [buttonID] != null) {
			//sprawdz poprawność wciśnięcia
			if (actualOrderIndex == buttonOrder [buttonID]) {
				actualOrderIndex++;
				// With six buttons, the index reaches 7 after the press labeled 6, which ends the
				// sequence.
				if (actualOrderIndex > buttonTexts.Length)
					AttackEnemy();
			} else {
				MissEnemy ();
			}
			// The pressed button is removed either way; the null check then ignores a repeat press
			// on it.
			Destroy (buttonObjects [buttonID]);
		}
	}
}
