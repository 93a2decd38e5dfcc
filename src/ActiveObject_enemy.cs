using UnityEngine;

public class ActiveObject_enemy : ActiveObject {
	[HideInInspector]public bool isGoingToNoise;
	[HideInInspector]public Vector3 noiseCenter;
	public float noiseWatchLevel; // chance in percent that a noise leads the enemy to the player
	public float noiseWatchChange;

	// Attack game
	public int health = 100;
	public int attackDamage = 10;
}
