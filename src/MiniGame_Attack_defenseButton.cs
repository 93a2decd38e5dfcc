using UnityEngine;

/// <summary>
/// A defense choice: left unanswered, the enemy's hit lands.
/// </summary>
public class MiniGame_Attack_defenseButton : MiniGame_Attack_specialButton {
	public override void MissEnemy () {
		coreScript.hitPlayer (enemyID, 1f);
		base.MissEnemy ();
	}
}
