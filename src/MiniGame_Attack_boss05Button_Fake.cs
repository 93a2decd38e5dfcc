/*
 * Same swipe prompt as the correct-arrow variant. PrepareButton stores the core, boss and enemy
 * ID, sets a threshold of a third of the screen width and rolls a direction. Update judges the
 * first long swipe: a match calls MissPlayer, which damages the enemy and fills the critical bar,
 * and any other long swipe calls AttackPlayer, which damages the player and leaves a blood mark.
 * Only the arrow differs: each direction's rotation is half a turn from the correct variant's.
 */
using UnityEngine;

public class MiniGame_Attack_boss05Button_Fake : MonoBehaviour {
	[HideInInspector] public int enemyID;
	[HideInInspector] public MiniGame_Attack_core coreScript;
	public GameObject bloodPrefab ;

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
		MIN_DELTA_SWIPE = Screen.width / 3f;

		myGO = gameObject;

		this.coreScript = coreScript;
		this.enemyID = enemyID;

		RectTransform rt = myGO.GetComponent<RectTransform> ();
		// Center of the core's canvas rect; width is a float, so halving it keeps fractions.
		float posX = coreScript._rCanvasSize.width / 2 + coreScript._rCanvasSize.x;
		float posY = coreScript._rCanvasSize.height / 2 + coreScript._rCanvasSize.y;
		rt.anchoredPosition = new Vector2 (posX, posY);
		rt.localScale = new Vector3 (1f, 1f, 1f);
		position.Set (posX, posY);

		Animator animator = GetComponent<Animator> ();
		animator.enabled = false;
		animator.enabled = true;
		animator.speed = 1f / duration;
		swipeDirection = (Direction)Random.Range (0, 4);
		// Right 180, bottom 90, left 0, top 270: each is 180 degrees from the rotation the
		// correct-arrow prompt uses for the same rolled direction.
		switch (swipeDirection) {
		case Direction.right:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 180f);
			break;
		case Direction.bottom:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 90f);
			break;
		case Direction.left:
			_tArrow.localRotation = Quaternion.Euler (0f, 0f, 0f);
			break;
		case Direction.top:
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
				// Horizontal wins over vertical: a drag past the threshold on both axes is judged
				// only by its x delta.
				if (delta >= MIN_DELTA_SWIPE) {
					//prawo
					if (swipeDirection == Direction.right)
						MissPlayer();
					else
						AttackPlayer();
				} else if (delta <= -MIN_DELTA_SWIPE) {
					//lewo
					if (swipeDirection == Direction.left)
						MissPlayer();
					else
						AttackPlayer();
				} else {					
					delta = Input.mousePosition.y - startVector.y;
					if (delta >= MIN_DELTA_SWIPE) {
						//gora
						if (swipeDirection == Direction.top)
							MissPlayer();
						else
							AttackPlayer();
					} else if (delta <= -MIN_DELTA_SWIPE) {
						//dol
						if (swipeDirection == Direction.bottom)
							MissPlayer();
						else
							AttackPlayer();
					}
				}
			}
		} else if (mouseDown) {
			// Releasing all touches rearms start-point capture for the next gesture.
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
			// Critical bar gain is four times the player's special-attack chance, e.g. 5 gives 20.
			coreScript.IncreaseCriticalBar (coreScript.player.playerStats.specialAttack_Chance * 4f);
		}
		DestroyThisButton ();
	}

	public void DestroyThisButton() {
		Destroy (myGO);
	}
}
