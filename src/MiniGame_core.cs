using UnityEngine;

public class MiniGame_core : MonoBehaviour {
	[HideInInspector]public Player player;
	[HideInInspector]public ActiveObject activeObject;

	public virtual void PrepareGame (bool useCameraAnimation, float startOffset = 0) {
		player.actualMiniGame = this;
	}

	// Called when the player closes a tutorial board during the minigame.
	public virtual void AfterCloseTutorial () {
	}

	public void closeGame (bool showInterface) {
		gameObject.SetActive (false);
		player.actualMiniGame = null;
		if (showInterface) {
			player.playerInterface.searchText_GO.SetActive (true);
		}
	}
}
