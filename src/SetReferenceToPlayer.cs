/*
 * Fills the shared player reference. It first uses ActiveObject.player on awake, then polls each
 * update for a "Player"-tagged object until one with a Player component is found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("BRABENIX/Conditionals")]
public class SetReferenceToPlayer : Conditional
{
	public SharedObject playerObject;

	public override void OnAwake ()
	{
		ActiveObject.TryToFindPlayer();
		playerObject.Value = ActiveObject.player;
	}


	public override TaskStatus OnUpdate ()
	{
		if (playerObject.Value == null) {
			GameObject _playerGameObject = GameObject.FindGameObjectWithTag("Player");
			Player _player = _playerGameObject != null ? _playerGameObject.GetComponent<Player>() : null;

			if (_player != null) {
				playerObject.Value = _player;
				return TaskStatus.Success;
			} else {
				// Running keeps the tree waiting here until such a player exists.
				return TaskStatus.Running;
			}
        } else {
			return TaskStatus.Success;
        }
		
	}
}
