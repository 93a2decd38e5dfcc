/*
 * Behavior tree check that succeeds while the enemy's isGoingToNoise flag is set and fails
 * otherwise. It returns Running whenever the player has paused enemies.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("BRABENIX/Conditionals")]
public class IsNoiseAround : Conditional
{
	public SharedObject activeObject_Object;
	protected ActiveObject_enemy activeObject;

	public SharedObject playerObject;
	protected Player player;

	public override void OnAwake ()
	{
		activeObject = (ActiveObject_enemy)activeObject_Object.Value;
	}

	public override void OnStart ()
	{
		// The player is fetched once and then reused on later runs.
		if (player == null) {
			player = (Player)playerObject.Value;
		}
	}
	
	public override TaskStatus OnUpdate ()
	{
		if (player.enemiesPaused) {
			return TaskStatus.Running;
		}

		if (activeObject.isGoingToNoise) {
			return TaskStatus.Success;
		} else {
			return TaskStatus.Failure;
		}
	}

}
