// Stand-in for the behaviour-tree runtime (BehaviorDesigner.Runtime): shared variables, tasks, and a
// BehaviorTree component that runs its task list in order every frame: Running holds, Success moves
// on to the next task, Failure starts over.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime {

	public class SharedVariable<T> {
		public T Value;
	}

	public class SharedFloat : SharedVariable<float> { }

	public class SharedBool : SharedVariable<bool> { }

	public class SharedVector3 : SharedVariable<Vector3> { }

	public class SharedObject : SharedVariable<Object> { }

	public class BehaviorTree : MonoBehaviour {
		public List<Tasks.Task> tasks = new List<Tasks.Task> ();
		protected int current;
		protected bool taskStarted;

		void Awake () {
			foreach (Tasks.Task task in tasks) {
				task.gameObject = gameObject;
				task.OnAwake ();
			}
		}

		// At most one pass through the list a frame.
		void Update () {
			for (int n = 0; n < tasks.Count; n++) {
				Tasks.Task task = tasks [current];
				if (!taskStarted) {
					taskStarted = true;
					task.OnStart ();
				}
				Tasks.TaskStatus status = task.OnUpdate ();
				if (status == Tasks.TaskStatus.Running)
					return;
				taskStarted = false;
				current = status == Tasks.TaskStatus.Failure ? 0 : (current + 1) % tasks.Count;
				if (current == 0)
					return;
			}
		}
	}
}

namespace BehaviorDesigner.Runtime.Tasks {

	public enum TaskStatus { Failure, Success, Running }

	[System.AttributeUsage (System.AttributeTargets.Class)]
	public class TaskCategory : System.Attribute {
		public TaskCategory (string category) { }
	}

	public class Task {
		public GameObject gameObject;
		public virtual void OnAwake () { }
		public virtual void OnStart () { }
		public virtual TaskStatus OnUpdate () { return TaskStatus.Success; }
	}

	public class Action : Task { }

	public class Conditional : Task { }
}
