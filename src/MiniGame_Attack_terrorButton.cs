/*
 * Terror special: flags terror on the core, starts its countdown coroutine on the core and shows
 * the terror counter below the canvas origin. It then removes the defense buttons tagged
 * AttackButton before destroying itself.
 */
using UnityEngine;

public class MiniGame_Attack_terrorButton : MiniGame_Attack_specialButton {
	public override void UseButton() {
		coreScript.anySpecialActivated = true;
		coreScript.specialActivated [(int)(SpecialSkill.SkillType.TERROR)] = true;
		coreScript.StartCoroutine (coreScript.TerrorCounter ());

		Player player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();

		//uruchom counter terroru
		GameObject goCounter = Instantiate(player.playerStats.specialSkillCounters[(int)(SpecialSkill.SkillType.TERROR)], Vector3.zero, Quaternion.identity) as GameObject;
		Transform trCounter = goCounter.transform;
		trCounter.SetParent(player.currentAttackGame._tGameCanvas);
		trCounter.SetAsLastSibling();
		RectTransform rtCounter = goCounter.GetComponent<RectTransform>();
		rtCounter.anchoredPosition = new Vector2(0,-rtCounter.sizeDelta.y*1.25f);
		rtCounter.localScale = new Vector3 (1f, 1f, 1f);
		// Paced by SpecialSkill.TERROR_DURATION rather than by a core constant.
		goCounter.GetComponent<Animator> ().speed = 1.0f / SpecialSkill.TERROR_DURATION;

		//zniszcz wszystkie obiekty wyboru
		GameObject[] goButtons = GameObject.FindGameObjectsWithTag ("AttackButton");
		// Only objects tagged AttackButton that also carry a defense-button component are
		// destroyed; other attack buttons stay.
		for (int i = 0; i < goButtons.Length; i++)
			if (goButtons[i].GetComponent<MiniGame_Attack_defenseButton> ())
				Destroy (goButtons [i]);

		base.UseButton ();
	}
}
