using UnityEngine;

public class LevelManager : MonoBehaviour {
	public Tutorial tutorial;
}
