using UnityEngine;
using UnityEngine.UI;

public class PlayerInterface : MonoBehaviour {
	public GameObject searchText_GO;
	public GameObject activeObjectPanel; // dialog panel of the object the player deals with
	public Text infoText;

	public void ClearActiveObject () {
		activeObjectPanel.SetActive (false);
	}

	public void turnOffWholeInterface () {
		gameObject.SetActive (false);
	}
}
