/*
 * Trigger zone for the two-pointer disarm game: it copies whether pointer 0 or pointer 1 is inside
 * into the core's wskaznikInField slots, which TryDisarm reads.
 */
using UnityEngine;

public class MiniGame_Disarm2_activeField : MonoBehaviour {
	public MiniGame_Disarm2_core coreScript;

	void OnTriggerEnter2D(Collider2D other) {
		// Acts only once the core has created its two-slot array.
		if (coreScript.wskaznikInField.Length == 2) {
			if(other.gameObject == coreScript.wskaznikObject[0])
				coreScript.wskaznikInField[0] = true;
			else if (other.gameObject == coreScript.wskaznikObject[1])
				coreScript.wskaznikInField[1] = true;
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (coreScript.wskaznikInField.Length == 2) {
			if(other.gameObject == coreScript.wskaznikObject[0])
				coreScript.wskaznikInField[0] = false;
			else if (other.gameObject == coreScript.wskaznikObject[1])
				coreScript.wskaznikInField[1] = false;
		}
	}
}
