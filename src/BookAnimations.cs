using UnityEngine;

public class BookAnimations : MonoBehaviour {
	[HideInInspector]public const string SHOW_CLIP = "show";
	[HideInInspector]public const string HIDE_CLIP = "hide";

	public GameObject[] pageObjects; // objects shown on each book page, none for some pages

	public void TurnOffAllObjects () {
		for (int i = 0; i < pageObjects.Length; i++) {
			if (pageObjects [i] != null) {
				pageObjects [i].SetActive (false);
			}
		}
	}

	public void PlayShowAnimation (int page) {
		if (page < pageObjects.Length && pageObjects [page] != null) {
			pageObjects [page].SetActive (true);
			pageObjects [page].GetComponent<Animation> ().Play (SHOW_CLIP);
		}
	}

	public void PlayHideAnimation (int page) {
		if (page < pageObjects.Length && pageObjects [page] != null) {
			pageObjects [page].GetComponent<Animation> ().Play (HIDE_CLIP);
		}
	}
}
