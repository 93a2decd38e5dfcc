using UnityEngine;

public class Boss_07_cedric : ActiveObject_enemy {
	[HideInInspector]public int nextSpecialHealth; // health at which the special comes next

	public void GenerateNextHealthValue () {
		nextSpecialHealth = Random.Range (0, health);
	}

	public void afterSucces () {
		GenerateNextHealthValue ();
	}
}
