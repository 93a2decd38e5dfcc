/*
 * Enrage special: on use it flags enrage as active on the core, starts the core's enrage countdown
 * and shows a matching counter prefab, then destroys itself through the base class.
 */
using UnityEngine;

public class MiniGame_Attack_enrageButton : MiniGame_Attack_specialButton {
	public override void UseButton() {
		coreScript.anySpecialActivated = true;
		coreScript.specialActivated [(int)(SpecialSkill.SkillType.ENRAGE)] = true;
		// Started on coreScript, so the countdown belongs to the core and outlives this destroyed
		// button.
		coreScript.StartCoroutine (coreScript.EnrageCounter ());

		Player player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();

		//uruchom counter wyboru
		GameObject goCounter = Instantiate(player.playerStats.specialSkillCounters[(int)(SpecialSkill.SkillType.ENRAGE)], 
		                                    Vector3.zero, Quaternion.identity) as GameObject;
		Transform trCounter = goCounter.transform;
		trCounter.SetParent(player.currentAttackGame._tGameCanvas);
		trCounter.SetAsLastSibling();
		RectTransform rtCounter = goCounter.GetComponent<RectTransform>();
		// Sits below the canvas origin by 1.25 of its own height, e.g. a counter 80 tall gets y =
		// -100.
		rtCounter.anchoredPosition = new Vector2(0,-rtCounter.sizeDelta.y*1.25f);
		rtCounter.localScale = new Vector3 (1f, 1f, 1f);
		// Counter animation is stretched to exactly the enrage duration.
		goCounter.GetComponent<Animator> ().speed = 1.0f / MiniGame_Attack_core.ENRAGE_DURATION;

		base.UseButton ();
	}
}
