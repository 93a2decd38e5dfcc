/*
 * Runs a one-shot swipe prompt for a hammer-boss attack, centered on the core's canvas.
 * PrepareButton must run first: it stores the core, boss and enemy ID, sets the swipe threshold
 * and rolls the direction that Update compares against. A long swipe along that direction calls
 * MissPlayer, which damages the enemy and fills the critical bar. Any other long swipe calls
 * AttackPlayer, which flags the boss's special ability, hurts the player and leaves a blood mark.
 * Both outcomes destroy the prompt.
 */
using UnityEngine;

public class MiniGame_Attack_boss05Button_Correct : MonoBehaviour {
	[HideInInspector] public int enemyID;
	[HideInInspector] public MiniGame_Attack_core coreScript;
	public GameObject bloodPrefab;

	protected GameObject myGO;
	public Transform _tArrow;
	protected Direction swipeDirection;
	protected bool mouseDown = false, gestureDone = false;
	protected float MIN_DELTA_SWIPE;
	protected Vector2 position = new Vector2(0f,0f);
	protected Vector2 startVector = new Vector2(0f,0f);

	protected Boss_05_hammer hammerBoss;

	public void PrepareButton(MiniGame_Attack_core coreScript, int enemyID, float duration, Boss_05_hammer hammerBoss) {
		this.hammerBoss = hammerBoss;
		// A third of the screen width, used for both axes: a 1080 px wide screen gives 360 px
		// whether the drag is horizontal or vertical.
		MIN_DELTA_SWIPE = Screen.width / 3f;

		myGO = gameObject;

		this.coreScript = coreScript;
		this.enemyID = enemyID;

		RectTransform rt = myGO.GetComponent<RectTransform> ();
		// Center of the core's canvas rect, e.g. x = -400 and width 800 give 0; it is also kept in
		// position so the blood mark can be placed there.
		float posX = coreScript._rCanvasSize.width / 2f + coreScript._rCanvasSize.x;
		float posY = coreScript._rCanvasSize.height / 2f + coreScript._rCanvasSize.y;
		rt.anchoredPosition = new Vector2 (posX, posY);
		rt.localScale = new Vector3 (1f, 1f, 1f);
		position.Set (posX, posY);

		Animator animator = GetComponent<Animator> ();
		animator.enabled = false;
		animator.enabled = true;
		animator.speed = 1f / duration;
		swipeDirection = (Direction)Random.Range (0, 4);
		switch (swipeDirection) {
		case Direction.left:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 180f);
			break;
		case Direction.top:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 90f);
			break;
		case Direction.right:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 0f);
			break;
		case Direction.bottom:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 270f);
			break;
		}
	}

	void Update() {
		if (Input.touches.Length > 0) {
			if (!mouseDown) {
				startVector.Set (Input.mousePosition.x, Input.mousePosition.y);
				mouseDown = true;
			} else if (!gestureDone) {
				float delta = Input.mousePosition.x - startVector.x;
				// Horizontal is tested first, so a diagonal drag beyond the threshold on both axes
				// is judged only as left or right.
				if (delta >= MIN_DELTA_SWIPE) {
					if (swipeDirection == Direction.right)
						MissPlayer();
					else
						AttackPlayer();
				} else if (delta <= -MIN_DELTA_SWIPE) {
					if (swipeDirection == Direction.left)
						MissPlayer();
					else
						AttackPlayer();
				} else {					
					delta = Input.mousePosition.y - startVector.y;
					if (delta >= MIN_DELTA_SWIPE) {
						if (swipeDirection == Direction.top)
							MissPlayer();
						else
							AttackPlayer();
					} else if (delta <= -MIN_DELTA_SWIPE) {
						if (swipeDirection == Direction.bottom)
							MissPlayer();
						else
							AttackPlayer();
					}
				}
			}
		} else if (mouseDown) {
			// Once no touch remains, the next touch records a fresh start point.
			mouseDown = false;
			gestureDone = false;
		}
	}

	public void AttackPlayer() {
		if (coreScript != null) {
			hammerBoss.isUsingSpecialAbility = true;

			coreScript.hitPlayer (enemyID, 1.5f);

			GameObject goBlood = Instantiate (bloodPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			goBlood.transform.SetParent (coreScript.myGameObject.transform);
			// As the first sibling, the blood mark draws behind the other children of the core's
			// object.
			goBlood.transform.SetAsFirstSibling ();

			RectTransform rt = goBlood.GetComponent<RectTransform> ();
			rt.anchoredPosition = new Vector2 (position.x, position.y);
			rt.localScale = new Vector3 (1f, 1f, 1f);
		}
		DestroyThisButton ();
	}

	public void MissPlayer() {
		if (coreScript != null) {
			coreScript.hitEnemy (enemyID, 10);
			coreScript.IncreaseCriticalBar (coreScript.player.playerStats.specialAttack_Chance * 4f);
		}
		DestroyThisButton ();
	}

	public void DestroyThisButton() {
		Destroy (myGO);
	}
}
