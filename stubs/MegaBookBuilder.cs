// Stand-in for the page-turning book renderer (MegaBookBuilder), not rebuilt: keeps its pages and the
// open page, and prints each turn.
using System.Collections.Generic;
using UnityEngine;

public class MegaBookBuilder : MonoBehaviour {
	public List<GameObject> pages = new List<GameObject> ();
	protected int currentPage;
	protected float turnTime = 1f;

	public int GetCurrentPage () { return currentPage; }
	public void SetTurnTime (float time) { turnTime = time; }
	public void SetPage (int page, bool immediate) {
		Debug.Log ("Book: page " + currentPage + " -> " + page + " in " + (immediate ? 0f : turnTime) + " s");
		currentPage = page;
	}
}
