using UnityEngine;

public class ActiveObject_trap : ActiveObject {
	public int damage = 20;

	public void ActivateTrap () {
		player.playerStats.health -= damage;
		enabled = false;
	}

	public void DisarmTrap () {
		enabled = false;
	}
}
