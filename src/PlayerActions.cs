using UnityEngine;

public class PlayerActions : MonoBehaviour {
	public Behaviour playerController; // the player's movement controller
}
