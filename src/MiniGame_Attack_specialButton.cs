/*
 * Base for timed special-skill buttons. PrepareButton places the button and sets its animator
 * speed to 1/duration, e.g. 4 seconds gives 0.25. UseButton and MissEnemy only destroy it;
 * subclasses run their effect before calling the base UseButton.
 */
using UnityEngine;

public class MiniGame_Attack_specialButton : MonoBehaviour {
	[HideInInspector] public int enemyID;
	[HideInInspector] public MiniGame_Attack_core coreScript;

	public virtual void PrepareButton(MiniGame_Attack_core coreScript, int enemyID, float posX, float posY, float duration) {
		this.coreScript = coreScript;
		this.enemyID = enemyID;

		RectTransform rt = gameObject.GetComponent<RectTransform> ();
		rt.anchoredPosition = new Vector2 (posX, posY);
		rt.localScale = new Vector3 (1f, 1f, 1f);

		Animator animator = GetComponent<Animator> ();
		animator.enabled = false;
		animator.enabled = true;
		animator.speed = 1f / duration;
	}

	public virtual void UseButton() {
		DestroyThisButton ();
	}

	public virtual void MissEnemy() {
		DestroyThisButton ();
	}

	protected void DestroyThisButton() {
		Destroy (gameObject);
	}
}
