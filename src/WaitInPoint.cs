/*
 * Makes the agent stand still for wait_Time seconds, turning by wait_rotateAngle every
 * wait_rotateTime seconds. It reads the same shared names that CalculateStayInPlace writes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("BRABENIX/Conditionals")]
public class WaitInPoint : Action
{

	// SharedVariables
	public SharedFloat wait_Time;
	public SharedFloat wait_rotateTime;
	public SharedFloat wait_rotateAngle;
	// Activation object that is attached to AI
	public SharedObject activeObject_Object;
	protected ActiveObject_enemy activeObject;
	protected float totalTime;
	protected float timeToRotate;
	protected Animator myAnimator;
	protected GameObject myGameObject;

	
	public override void OnAwake ()
	{
		myGameObject = this.gameObject;
		myAnimator = myGameObject.GetComponent<Animator> ();
		activeObject = (ActiveObject_enemy)activeObject_Object.Value;
	}



	public override void OnStart()
	{
		totalTime = 0.0f;
		timeToRotate = wait_rotateTime.Value;
		
		if (wait_rotateTime.Value > 0.0f || wait_Time.Value > 0.0f) {
			myAnimator.SetFloat ("speed", 0.0f);
		}
	}

	public override TaskStatus OnUpdate()
	{
		// With both durations zero there is nothing to wait for, so the task fails at once.
		if (wait_rotateTime.Value == 0.0f && wait_Time.Value == 0.0f) {
			return TaskStatus.Failure;
		}

		if (wait_rotateTime.Value > 0.0f) {
			timeToRotate -= Time.deltaTime;

			if (timeToRotate <= 0.0f) {
				// rotate
				iTween.RotateAdd(myGameObject, iTween.Hash("y", wait_rotateAngle.Value, "speed", 120.0f));
				// With turning only, the task ends after the first turn, for example at about 2 s
				// when the interval is 2. Otherwise the countdown restarts, so turns repeat until
				// the total wait ends.
				if (wait_Time.Value == 0.0f) {
					return TaskStatus.Success;
				} else {
					timeToRotate = wait_rotateTime.Value;
                }
			}
		}

		if (wait_Time.Value > 0.0f) {
			totalTime += Time.deltaTime;

			if (totalTime >= wait_Time.Value) {
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Running;
	}

}
