// Stand-in for the save-file library (ES2): save files are plain text, one tag=value a line, in
// Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class ES2 {
	internal static string PathOf (string file) { return Path.Combine (Application.persistentDataPath, file); }
	public static bool Exists (string file) { return File.Exists (PathOf (file)); }
	public static void Delete (string file) {
		File.Delete (PathOf (file));
		Debug.Log ("ES2: " + file + " deleted");
	}
}

public class ES2Reader : IDisposable {
	protected Dictionary<string, string> tags = new Dictionary<string, string> ();

	public static ES2Reader Create (string file) {
		ES2Reader reader = new ES2Reader ();
		foreach (string line in File.ReadAllLines (ES2.PathOf (file))) {
			int split = line.IndexOf ('=');
			if (split > 0)
				reader.tags [line.Substring (0, split).Trim ()] = line.Substring (split + 1).Trim ();
		}
		return reader;
	}

	public bool TagExists (string tag) { return tags.ContainsKey (tag); }
	public T Read<T> (string tag) { return (T)Convert.ChangeType (tags [tag], typeof (T), CultureInfo.InvariantCulture); }
	public void Dispose () { tags.Clear (); }
}
