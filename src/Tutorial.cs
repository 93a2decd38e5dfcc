using UnityEngine;

public class Tutorial : MonoBehaviour {
	public GameObject[] boards;
	[HideInInspector]public int currentBoard;

	public void ResumeCurrentBoard () {
		boards [currentBoard].SetActive (true);
	}

	// [BUTTON] Close the tutorial board and let the running minigame go on
	public void CloseCurrentBoard () {
		boards [currentBoard].SetActive (false);
		ActiveObject.TryToFindPlayer ();
		if (ActiveObject.player.actualMiniGame) {
			ActiveObject.player.actualMiniGame.AfterCloseTutorial ();
		}
	}
}
