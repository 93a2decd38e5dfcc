/*
 * Picks where an enemy heads after a noise, either the player's real position or the noise center.
 * It then raises the watch level and marks the enemy as running.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("BRABENIX/Conditionals")]
public class SetNoisePoint : Action
{
	public SharedBool isRunning;
	public SharedVector3 currentWaypoint;
	public SharedObject currentWaypointObject;
	public SharedObject activeObject_Object;
	protected ActiveObject_enemy activeObject;

	public SharedObject playerObject;
	protected Player player;

	public override void OnAwake ()
	{
		activeObject = (ActiveObject_enemy)activeObject_Object.Value;
		player = (Player)playerObject.Value;
	}

	public override void OnStart ()
	{
		if (player == null) {
			player = (Player)playerObject.Value;
		}
	}
	
	public override TaskStatus OnUpdate ()
	{
		if (player.enemiesPaused) {
			return TaskStatus.Running;
		}

		currentWaypointObject.Value = null;
		// The chance of targeting the player grows with the watch level. At 50, the roll in 1–100
		// succeeds about half the time; below 1 it never does.
		if (activeObject.noiseWatchLevel >= 1.0f && activeObject.noiseWatchLevel >= Random.Range (1.0f, 100.0f)) {
			currentWaypoint.Value = player.transform.position;
		} else {
			currentWaypoint.Value = activeObject.noiseCenter;
		}

		activeObject.noiseWatchLevel += activeObject.noiseWatchChange;

		isRunning.Value = true;
		return TaskStatus.Success;
	}

}
