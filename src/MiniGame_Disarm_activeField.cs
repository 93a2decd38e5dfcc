/*
 * Trigger band of the one-pointer disarm game: it flags wskaznikInField on the core while its
 * pointer is inside.
 */
using UnityEngine;

public class MiniGame_Disarm_activeField : MonoBehaviour {
	public MiniGame_Disarm_core coreScript;

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject == coreScript.wskaznikObject)
			coreScript.wskaznikInField = true;
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.gameObject == coreScript.wskaznikObject)
			coreScript.wskaznikInField = false;
	}
}
