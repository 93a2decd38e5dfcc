/*
 * Force field edge: when its pointer enters, it replaces the pointer's velocity with forceValue,
 * which the disarm core assigns.
 */
using UnityEngine;

public class MiniGame_Disarm_forceField : MonoBehaviour {
	public GameObject wskaznikObject;
	protected Rigidbody2D wskaznikBody;

	[HideInInspector] public Vector2 forceValue;

	void Awake() {
		wskaznikBody = wskaznikObject.GetComponent<Rigidbody2D> ();
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject == wskaznikObject) {
			wskaznikBody.velocity = forceValue;
		}
	}
}
