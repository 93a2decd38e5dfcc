using UnityEngine;

public class ActiveObject : MonoBehaviour {
	public static Player player;

	void Awake () {
		TryToFindPlayer ();
	}

	// The player is looked up by tag until it is found.
	public static void TryToFindPlayer () {
		if (player == null) {
			GameObject playerObject = GameObject.FindGameObjectWithTag ("Player");
			if (playerObject) {
				player = playerObject.GetComponent<Player> ();
			}
		}
	}
}
