using UnityEngine;
using System.Collections;

public class MiniGame_Attack_core : MiniGame_core {
	[HideInInspector]public const float ENRAGE_DURATION = 5.0f;
	[HideInInspector]public const float CRITICAL_BAR_MAX = 100.0f;

	public ActiveObject_enemy[] enemies; // indexed by enemyID
	[HideInInspector]public Rect _rCanvasSize;
	public Transform _tGameCanvas;
	[HideInInspector]public GameObject myGameObject;
	[HideInInspector]public float criticalBar;
	[HideInInspector]public bool anySpecialActivated;
	[HideInInspector]public bool[] specialActivated = new bool[2]; // indexed by SpecialSkill.SkillType
	protected int[] skillUses = new int[2]; // uses of each skill so far

	public override void PrepareGame (bool useCameraAnimation, float startOffset = 0) {
		base.PrepareGame (useCameraAnimation, startOffset);
		player.currentAttackGame = this;
		myGameObject = gameObject;
		criticalBar = 0.0f;
		anySpecialActivated = false;
		specialActivated = new bool[2];
	}

	// No hit lands while terror is active.
	public void hitPlayer (int enemyID, float damageFactor) {
		if (!specialActivated [(int)SpecialSkill.SkillType.TERROR]) {
			player.playerStats.health -= (int)(enemies [enemyID].attackDamage * damageFactor);
		}
	}

	// Enrage doubles the damage; the game is won when every enemy is down.
	public void hitEnemy (int enemyID, int damage) {
		if (specialActivated [(int)SpecialSkill.SkillType.ENRAGE]) {
			damage *= 2;
		}
		enemies [enemyID].health -= damage;
		for (int i = 0; i < enemies.Length; i++) {
			if (enemies [i].health > 0) {
				return;
			}
		}
		onWin_AttackGame ();
	}

	public void IncreaseCriticalBar (float value) {
		criticalBar = System.Math.Min (criticalBar + value, CRITICAL_BAR_MAX);
	}

	public void onWin_AttackGame () {
		closeGame (true);
	}

	public IEnumerator EnrageCounter () {
		return ClearSkillAfter (SpecialSkill.SkillType.ENRAGE, ENRAGE_DURATION);
	}

	public IEnumerator TerrorCounter () {
		return ClearSkillAfter (SpecialSkill.SkillType.TERROR, SpecialSkill.TERROR_DURATION);
	}

	// A skill used again before its time is up runs the full time from the newest use.
	protected IEnumerator ClearSkillAfter (SpecialSkill.SkillType skill, float duration) {
		int use = ++skillUses [(int)skill];
		yield return new WaitForSeconds (duration);
		if (use == skillUses [(int)skill]) {
			specialActivated [(int)skill] = false;
			anySpecialActivated = System.Array.IndexOf (specialActivated, true) >= 0;
		}
	}
}
