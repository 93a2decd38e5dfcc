// Stand-in for the sound library (DarkTonic.MasterAudio), not rebuilt: keeps the volumes it is given
// and prints what it plays.
using UnityEngine;

namespace DarkTonic.MasterAudio {

	public static class MasterAudio {
		public static float MasterVolumeLevel = 1f, PlaylistMasterVolume = 1f;
		public static void StartPlaylist (string playlistName) { Debug.Log ("Audio: playlist " + playlistName + " started"); }
		public static void PlaySound (string soundName) { Debug.Log ("Audio: sound " + soundName + " played"); }
		public static void StopMixer () { Debug.Log ("Audio: mixer stopped"); }
	}
}
