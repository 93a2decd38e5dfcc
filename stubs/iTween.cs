// Stand-in for the tween library (iTween): RotateAdd adds its angle about y to the object's rotation
// at once instead of over time.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public static Hashtable Hash (params object[] args) {
		Hashtable table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table [args [i]] = args [i + 1];
		return table;
	}

	public static void RotateAdd (GameObject target, Hashtable args) {
		target.transform.rotation = target.transform.rotation * Quaternion.Euler (0f, System.Convert.ToSingle (args ["y"]), 0f);
	}
}
