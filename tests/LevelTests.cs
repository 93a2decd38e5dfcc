/*
 * Tests that drive enemy behavior-tree tasks, the trap-disarming mini-games and the attack
 * mini-game's prompts and skill buttons frame by frame through EngineLoop, then check player
 * health, boss health and the info text. Builders make each piece by hand: Around wraps tasks
 * between two Probe tasks so a test can count tree starts and completions, and Game gives a
 * mini-game a new player and a trap and runs one frame. Attack, Prompt, Special and Skill build on
 * Game. The player and cedric fields are filled by these builders and read by Health, Info and
 * Ends, so a builder must run first.
 */
using System;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : EngineTest {
	Player player;
	Boss_07_cedric cedric;
	int Health { get { return player.playerStats.health; } }
	string Info { get { return player.playerInterface.infoText.text; } }

	/// <summary>
	/// Checks the common end of a mini-game: object deactivated, actualMiniGame cleared, search
	/// text shown again, health as given and the info text equal to systemWords[word]; the tests
	/// pass 3 after a disarm and 13 after a failure.
	/// </summary>
	void Ends (MiniGame_core game, int health, int word) {
		Assert.True (!game.gameObject.activeSelf && player.actualMiniGame == null && player.playerInterface.searchText_GO.activeSelf);
		Assert.Equal (health, Health);
		Assert.Equal (player.translator.systemWords [word], Info);
	}

	/// <summary>
	/// Counts its updates and always succeeds.
	/// </summary>
	class Probe : Task {
		public int runs;
		public override TaskStatus OnUpdate () { runs++; return TaskStatus.Success; }
	}

	static ActiveObject_enemy Enemy () { return new GameObject ("Enemy").AddComponent<Animator> ().gameObject.AddComponent<ActiveObject_enemy> (); }

	// Tasks between two probes: the first counts restarts, the second passes.
	static Probe[] Around (Component enemy, params Task[] tasks) {
		Probe[] p = { new Probe (), new Probe () };
		// The tree order is p[0], the given tasks, then p[1]. Each time the tree starts, p[0]
		// counts one run. p[1] stays at 0 while some task in between stops the sequence.
		enemy.gameObject.AddComponent<BehaviorTree> ().tasks.AddRange (tasks.Prepend (p [0]).Append (p [1]));
		return p;
	}

	/// <summary>
	/// Tests keep these shared variables to read what a task writes into them.
	/// </summary>
	static SharedFloat F (float value = 0f) { return new SharedFloat { Value = value }; }
	static SharedObject O (UnityEngine.Object value) { return new SharedObject { Value = value }; }

	static WaitInPoint Wait (SharedFloat time, SharedFloat turn, SharedFloat angle) {
		return new WaitInPoint { wait_Time = time, wait_rotateTime = turn, wait_rotateAngle = angle, activeObject_Object = O (null) };
	}

	/// <summary>
	/// Each call builds a new player and stores it in the player field, so a test calls it once.
	/// The frame lets the new components run once before the caller prepares the game.
	/// </summary>
	T Game<T> (T core) where T : MiniGame_core {
		core.player = player = Scenes.BuildPlayer ();
		core.activeObject = Scenes.Make<ActiveObject_trap> ("Trap");
		EngineLoop.Frame ();
		return core;
	}

	static RectTransform Rect (string name) { return new GameObject (name).AddComponent<RectTransform> (); }
	static GameObject Marker () { return new GameObject ("Marker").AddComponent<Rigidbody2D> ().gameObject.AddComponent<Collider2D> ().gameObject; }
	static GameObject Zone () { return Rect ("Zone").gameObject.AddComponent<Image> ().gameObject; }
	/// <summary>
	/// Sends the trigger message straight to the field with the marker's collider, so no physics
	/// step is needed; pass "OnTriggerExit2D" to model the marker leaving.
	/// </summary>
	static void Trigger (GameObject field, GameObject marker, string message = "OnTriggerEnter2D") { field.SendMessage (message, marker.GetComponent<Collider2D> ()); }

	MiniGame_Disarm_core Disarm () {
		var core = Scenes.Make<MiniGame_Disarm_core> ("Disarm");
		core.leftField = Scenes.Make<MiniGame_Disarm_forceField> ("Left");
		core.rightField = Scenes.Make<MiniGame_Disarm_forceField> ("Right");
		// One marker is shared by both force fields and the core.
		core.leftField.wskaznikObject = core.rightField.wskaznikObject = core.wskaznikObject = Marker ();
		core.activeField = Zone ();
		core.activeField.AddComponent<MiniGame_Disarm_activeField> ().coreScript = core;
		core.activeFieldCollider = Rect ("Collider");
		// 300 wide at half scale: with force 2 the marker moves at 300.
		(core.backgroundField = Rect ("Background")).sizeDelta = new Vector2 (300f, 0f);
		core.backgroundField.localScale = new Vector3 (0.5f, 1f, 1f);
		core.closeButton = new GameObject ("Close");
		core.forceValue = 2f;
		core.wskaznikMass = 3f;
		// The tests expect the marker's body mass to be 3 and the zone's Image fillAmount 0.3.
		core.fieldSize = 0.3f;
		return Game (core);
	}

	MiniGame_Disarm2_core Disarm2 () {
		var core = Scenes.Make<MiniGame_Disarm2_core> ("Disarm2");
		core.wskaznikObject = new[] { Marker (), Marker () };
		// Both sides share one empty array: this variant has no force fields.
		core.leftField = core.rightField = new MiniGame_Disarm_forceField[0];
		core.activeField = new[] { Zone (), Zone () };
		foreach (GameObject zone in core.activeField)
			zone.AddComponent<MiniGame_Disarm2_activeField> ().coreScript = core;
		core.activeFieldCollider = new[] { Rect ("Collider"), Rect ("Collider") };
		core.backgroundField = Rect ("Background");
		core.closeButton = new GameObject ("Close");
		return Game (core);
	}

	MiniGame_Attack_core Attack (ActiveObject_enemy enemy) {
		var core = Scenes.Make<MiniGame_Attack_core> ("AttackGame");
		core._tGameCanvas = new GameObject ("Canvas").transform;
		core.enemies = new[] { enemy };
		// The player only exists once Game has run, so its stats are set afterwards. Both counter
		// slots hold the same object, which later shows up as a "Counter(Clone)".
		Game (core).PrepareGame (false);
		player.playerStats.specialAttack_Chance = 5f;
		GameObject counter = Rect ("Counter").gameObject.AddComponent<Animator> ().gameObject;
		player.playerStats.specialSkillCounters = new[] { counter, counter };
		return core;
	}

	static T Prompt<T> (MiniGame_Attack_core core) where T : MonoBehaviour, new () {
		// dynamic lets one helper set the fields and call PrepareButton on either prompt type. The
		// cast needs core.enemies[0] to be a Boss_05_hammer, else it throws InvalidCastException.
		dynamic prompt = Rect ("Prompt").gameObject.AddComponent<Animator> ().gameObject.AddComponent<T> ();
		prompt._tArrow = new GameObject ("Arrow").transform;
		prompt.bloodPrefab = Rect ("Blood").gameObject;
		prompt.PrepareButton (core, 0, 2f, (Boss_05_hammer)core.enemies [0]);
		return prompt;
	}

	// Where the arrow points: "right" turned by its rotation about z.
	static Vector2 Way (Transform arrow) {
		Quaternion q = arrow.localRotation;
		// For angle θ about z, q.w = cos(θ/2) and q.z = sin(θ/2), so w²−z² = cos θ and 2wz = sin
		// θ; at θ = 90° both are √½, giving (0, 1).
		return new Vector2 ((float)Math.Round (q.w * q.w - q.z * q.z), (float)Math.Round (2f * q.w * q.z));
	}

	// A finger moving `length` px along `way`, then lifting.
	static void Swipe (Vector2 way, float length) {
		Program.Swipe (way.x * length, way.y * length);
		EngineLoop.Frame ();
	}

	MiniGame_Attack_boss07Special Special () {
		Attack (cedric = Scenes.Make<Boss_07_cedric> ("Cedric"));
		// Starts at Cedric's health; both special tests expect it to end between 0 and 99.
		cedric.nextSpecialHealth = cedric.health;
		var special = Rect ("Special").gameObject.AddComponent<MiniGame_Attack_boss07Special> ();
		special.counterAnimator = special.gameObject.AddComponent<Animator> ();
		special.buttonTexts = Enumerable.Range (0, 6).Select (i => Scenes.Make<Text> ("Number")).ToArray ();
		// Built from buttonTexts in order, so index i names the same button in both arrays.
		special.buttonObjects = special.buttonTexts.Select (t => t.gameObject).ToArray ();
		special.PrepareButton (cedric, player.currentAttackGame, 0, 3f);
		return special;
	}

	static void Press (MiniGame_Attack_boss07Special special, int number) {
		// Finds the button by its shown number, so it works whatever order the numbers are dealt.
		special.UseButton (Array.FindIndex (special.buttonTexts, t => t.text == number.ToString ()));
		EngineLoop.Frame ();
	}

	static T Skill<T> (MiniGame_Attack_core core) where T : MiniGame_Attack_specialButton, new () {
		T button = Rect ("Skill").gameObject.AddComponent<Animator> ().gameObject.AddComponent<T> ();
		button.tag = "AttackButton";
		// The tests expect anchoredPosition (10, 20) and Animator speed 0.25, that is 1 / 4.
		button.PrepareButton (core, 0, 10f, 20f, 4f);
		return button;
	}

	[Fact]
	public void EnemyStaysInPlaceTurningOnce () {
		// The wait time starts at 3 and must drop to 0. Turn and angle start at 0 and are filled
		// from the ranges.
		SharedFloat time = F (3f), turn = F (), angle = F (), zero = F ();
		ActiveObject_enemy enemy = Enemy ();
		Probe[] p = Around (enemy, new CalculateStayInPlace { rand_rotateTime = new Vector2 (0.5f, 1f), rand_rotateAngle = new Vector2 (30f, 90f),
			wait_Time = time, wait_rotateTime = turn, wait_rotateAngle = angle }, Wait (time, turn, angle));
		// No turn range, or nothing to wait for: the tree starts over.
		Probe[] still = Around (Enemy (), new CalculateStayInPlace ()), idle = Around (Enemy (), Wait (zero, zero, zero));
		// The 2 s cap ends the loop even if the tree never passes.
		while (p [1].runs == 0 && Time.time < 2f)
			EngineLoop.Frame ();
		Assert.Equal (0f, time.Value);
		Assert.InRange (turn.Value, 0.5f, 1f);
		Assert.InRange (angle.Value, 30f, 90f);
		// The tree passes after the chosen turn time, within a frame's slack.
		Assert.InRange (Time.time, turn.Value - 0.01f, turn.Value + 0.04f);
		Assert.Equal (Quaternion.Euler (0f, angle.Value, 0f), enemy.transform.rotation);
		// Both trees restart more than nine times in the loop and never reach their second probe.
		Assert.True (still [0].runs > 9 && idle [0].runs > 9 && still [1].runs + idle [1].runs == 0);
	}

	[Fact]
	public void EnemyGoesToNoiseOrPlayer () {
		ActiveObject_enemy enemy = Enemy ();
		player = Scenes.BuildPlayer ();
		enemy.noiseCenter = new Vector3 (1f, 0f, 2f);
		enemy.noiseWatchChange = 100f;
		player.enemiesPaused = enemy.isGoingToNoise = true;
		SharedObject self = O (enemy), target = O (player), item = O (enemy);
		var waypoint = new SharedVector3 ();
		var running = new SharedBool ();
		Probe[] p = Around (enemy, new IsNoiseAround { activeObject_Object = self, playerObject = target },
			new SetNoisePoint { activeObject_Object = self, playerObject = target, currentWaypoint = waypoint, currentWaypointObject = item, isRunning = running });
		// Through the paused stretch the tree must start only once.
		EngineLoop.Run (0.2f);
		player.enemiesPaused = enemy.isGoingToNoise = false;
		EngineLoop.Frame ();
		// Still one start, and with no noise to go to, isRunning stays false.
		Assert.True (p [0].runs == 1 && !running.Value);
		enemy.isGoingToNoise = true;
		EngineLoop.Frame ();
		// Going to noise again starts the tree a second time and passes it. The waypoint becomes
		// the noise centre and the waypoint object is cleared.
		Assert.True (p [0].runs == 2 && p [1].runs == 1 && running.Value);
		Assert.Equal (enemy.noiseCenter, waypoint.Value);
		Assert.Null (item.Value);
		EngineLoop.Frame ();
		// One frame later the waypoint follows the player's position.
		Assert.Equal (player.transform.position, waypoint.Value);
	}

	[Fact]
	public void EnemyWaitsForPlayer () {
		SharedObject target = O (null);
		Probe[] p = Around (Enemy (), new SetReferenceToPlayer { playerObject = target });
		EngineLoop.Run (0.2f);
		// With no player the tree starts once and does not pass.
		Assert.Equal (1, p [0].runs);
		Player found = Scenes.BuildPlayer ();
		EngineLoop.Frame ();
		// One frame after a player exists, the tree passes and the target refers to it.
		Assert.Equal (1, p [1].runs);
		Assert.Same (found, target.Value);
	}

	[Fact]
	public void StopInZoneDisarmsTrap () {
		MiniGame_Disarm_core game = Disarm ();
		// With the tutorial on, the close button and search text stay hidden until the board is
		// closed.
		player.isTutorialEnabled = true;
		game.PrepareGame (true);
		Rigidbody2D body = game.wskaznikObject.GetComponent<Rigidbody2D> ();
		Vector2 right = new Vector2 (300f, 0f), left = new Vector2 (-300f, 0f);
		// The left field pushes right and the right field pushes left; the marker starts moving
		// right at 300.
		Assert.True (game.leftField.forceValue == right && game.rightField.forceValue == left && body.velocity == right);
		Assert.True (body.mass == 3f && game.activeField.GetComponent<Image> ().fillAmount == 0.3f);
		Assert.False (game.closeButton.activeSelf || player.playerInterface.searchText_GO.activeSelf);
		player.levelManager.tutorial.CloseCurrentBoard ();
		Assert.True (game.closeButton.activeSelf);
		// Entering the right field turns the marker's velocity to the left.
		Trigger (game.rightField.gameObject, game.wskaznikObject);
		Assert.Equal (left, body.velocity);
		Trigger (game.activeField, game.wskaznikObject);
		game.TryDisarm ();
		Assert.False (game.activeObject.enabled);
		Assert.True (player.levelManager.tutorial.boards [0].activeSelf);
		// A disarm costs no health and leaves tutorial board 0 shown.
		Ends (game, 100, 3);
	}

	[Fact]
	public void StopOutsideZoneSetsTrapOff () {
		MiniGame_Disarm_core game = Disarm ();
		game.PrepareGame (true);
		Assert.True (game.closeButton.activeSelf);
		Trigger (game.activeField, game.wskaznikObject);
		// Entering then leaving the zone leaves the marker outside, so the trap goes off for 20
		// health.
		Trigger (game.activeField, game.wskaznikObject, "OnTriggerExit2D");
		game.TryDisarm ();
		Ends (game, 80, 13);
	}

	[Fact]
	public void TwoMarkersBothInZone () {
		MiniGame_Disarm2_core game = Disarm2 ();
		for (int round = 0; round < 2; round++) {
			// Ends needs the game deactivated, so each round turns it back on. The player carries
			// over: round 0 ends at 100 with word 3, round 1 at 80 with word 13.
			game.gameObject.SetActive (true);
			game.PrepareGame (true);
			for (int i = 0; i < 2; i++)
				Trigger (game.activeField [i], game.wskaznikObject [i]);
			if (round == 1)
				Trigger (game.activeField [1], game.wskaznikObject [1], "OnTriggerExit2D");
			game.TryDisarm ();
			Ends (game, 100 - 20 * round, round == 0 ? 3 : 13);
		}
	}

	[Fact]
	public void HammerPromptScoresItsWay () {
		Boss_05_hammer boss = Scenes.Make<Boss_05_hammer> ("Hammer");
		MiniGame_Attack_core core = Attack (boss);
		var hit = Prompt<MiniGame_Attack_boss05Button_Correct> (core);
		Swipe (Way (hit._tArrow), 400f);
		// Swiping along the arrow takes the boss from 100 to 90, fills the critical bar to 20 and
		// destroys the prompt, which Unity's bool test sees as false.
		Assert.True (boss.health == 90 && core.criticalBar == 20f && !hit);
		var wrong = Prompt<MiniGame_Attack_boss05Button_Correct> (core);
		Swipe (Way (wrong._tArrow), -400f);
		// Swiping against the arrow costs the player 15, starts the boss's special ability and
		// spawns blood under the core.
		Assert.True (Health == 85 && boss.isUsingSpecialAbility && !wrong);
		Assert.Same (core.transform, GameObject.Find ("Blood(Clone)").transform.parent);
		// The decoy's arrow points away from the scoring way.
		var fake = Prompt<MiniGame_Attack_boss05Button_Fake> (core);
		Swipe (Way (fake._tArrow), -400f);
		// The decoy scores against the boss, and the player keeps 85.
		Assert.True (boss.health == 80 && Health == 85 && !fake);
	}

	[Fact]
	public void SwipeUnderAThirdDoesNothing () {
		Boss_05_hammer boss = Scenes.Make<Boss_05_hammer> ("Hammer");
		var prompt = Prompt<MiniGame_Attack_boss05Button_Correct> (Attack (boss));
		Vector2 way = Way (prompt._tArrow);
		// 359 px either way changes nothing; 360 px along the arrow scores.
		Swipe (way, -359f);
		Swipe (way, 359f);
		Assert.True (Health == 100 && boss.health == 100);
		Swipe (way, 360f);
		Assert.Equal (90, boss.health);
	}

	[Fact]
	public void CedricSpecialWonInOrder () {
		MiniGame_Attack_boss07Special special = Special ();
		// Each number from 1 to 6 is shown once, in any order.
		Assert.Equal ("123456", string.Concat (special.buttonTexts.Select (t => t.text).OrderBy (t => t)));
		for (int n = 1; n <= 5; n++)
			Press (special, n);
		Assert.True (player.currentAttackGame.gameObject.activeSelf);
		Press (special, 6);
		// The sixth right press ends the special, turns off the attack game and clears
		// actualMiniGame.
		Assert.False (special || player.currentAttackGame.gameObject.activeSelf || player.actualMiniGame);
		Assert.InRange (cedric.nextSpecialHealth, 0, 99);
	}

	[Fact]
	public void WrongPressInSpecialMisses () {
		MiniGame_Attack_boss07Special special = Special ();
		// Pressing 2 first is wrong. The special is destroyed with the failure text, and the
		// attack game stays on.
		Press (special, 2);
		Assert.InRange (cedric.nextSpecialHealth, 0, 99);
		Assert.Equal (player.translator.systemWords [13], Info);
		Assert.True (!special && player.currentAttackGame.gameObject.activeSelf);
	}

	[Fact]
	public void SkillButtonsRunOut () {
		MiniGame_Attack_core core = Attack (Enemy ());
		var missed = Skill<MiniGame_Attack_defenseButton> (core);
		Assert.Equal (new Vector2 (10f, 20f), missed.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal (0.25f, missed.GetComponent<Animator> ().speed);
		missed.MissEnemy ();
		Skill<MiniGame_Attack_enrageButton> (core).UseButton ();
		// While enraged, a hit of 10 is expected to leave the enemy at 80.
		core.hitEnemy (0, 10);
		Assert.Equal (80, core.enemies [0].health);
		GameObject counter = GameObject.Find ("Counter(Clone)");
		Assert.Same (core._tGameCanvas, counter.transform.parent);
		// The cloned counter sits under the game canvas at speed 0.2, that is 1 / 5 for the 5 s
		// enrage.
		Assert.Equal (0.2f, counter.GetComponent<Animator> ().speed);
		EngineLoop.Frame ();
		Assert.False (missed);
		var defense = Skill<MiniGame_Attack_defenseButton> (core);
		var other = Skill<MiniGame_Attack_specialButton> (core);
		var terror = Skill<MiniGame_Attack_terrorButton> (core);
		terror.UseButton ();
		EngineLoop.Frame ();
		// Terror removes the defense button and itself but leaves a plain special button.
		Assert.True (!defense && !terror && other);
		core.hitPlayer (0, 1f);
		// A player hit is expected to leave 90 health.
		Assert.Equal (90, Health);
		// [0] enrage for 5 s, [1] terror for 4 s.
		EngineLoop.Run (4.1f);
		Assert.True (!core.specialActivated [1] && core.specialActivated [0] && core.anySpecialActivated);
		Skill<MiniGame_Attack_enrageButton> (core).UseButton (); // again: 5 s from now
		EngineLoop.Run (1f);
		Assert.True (core.specialActivated [0]);
		// With 1 s and then 4.1 s run, 5.1 s has passed since the second enrage, beyond its 5 s,
		// so no special remains.
		EngineLoop.Run (4.1f);
		Assert.False (core.specialActivated [0] || core.anySpecialActivated);
	}
}
