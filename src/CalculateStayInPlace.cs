/*
 * Decides whether an agent should turn while standing still. If so, it draws a random turn
 * interval and angle into shared variables for a later wait task and succeeds; otherwise it fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("BRABENIX/Conditionals")]
public class CalculateStayInPlace : Conditional {
	
	protected bool isRotatingWhenStay;
	public Vector2 rand_rotateTime;
	public Vector2 rand_rotateAngle;

	// SharedVariables
	public SharedFloat wait_Time;
	public SharedFloat wait_rotateTime;
	public SharedFloat wait_rotateAngle;
	
	public override void OnAwake ()
	{
		// Turning is on unless both bounds of the time range are zero, so a range of (0, 3) still
		// turns it on.
		if (rand_rotateTime.x == 0.0f && rand_rotateTime.y == 0.0f) {
			isRotatingWhenStay = false;
		} else {
			isRotatingWhenStay = true;
		}
	}
	
	
	public override TaskStatus OnUpdate ()
	{
		if (isRotatingWhenStay) {
			wait_Time.Value = 0.0f;
			wait_rotateTime.Value = Random.Range (rand_rotateTime.x, rand_rotateTime.y);

			if (wait_rotateTime.Value > 0.0f) {
				wait_rotateAngle.Value = Random.Range (rand_rotateAngle.x, rand_rotateAngle.y);
            }

            return TaskStatus.Success;
		} else {
			return TaskStatus.Failure;
        }

	}

}
