using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

	// Build index of level 0 (the main menu); level n is scene n + 3.
	[HideInInspector]public const int LEVEL_SCENE_OFFSET = 3;
	[HideInInspector]public const int LEVEL_COUNT = 8;

	[HideInInspector]public Translator translator;
	public GameObject mainGameObjectsContainer;
	public PlayerActions playerActions;
	public PlayerInterface playerInterface;
	public PlayerStats playerStats;
	public LevelManager levelManager;
	public bool isTutorialEnabled;

	[HideInInspector]public MiniGame_core actualMiniGame;
	[HideInInspector]public MiniGame_Attack_core currentAttackGame;
	[HideInInspector]public bool enemiesPaused;

	void Awake () {
		translator = new Translator ();
	}

	public IEnumerator LoadLevel (int levelID) {
		Application.LoadLevel (levelID + LEVEL_SCENE_OFFSET);
		yield break;
	}

	// Progress goes; settings and bought packs stay.
	public void ResetSaves () {
		ES2.Delete ("sa_checkpoint.txt");
		ES2.Delete ("sa_autosave.txt");
		PlayerPrefs.DeleteKey ("SA_level_saved");
		PlayerPrefs.DeleteKey ("SA_MainBookOpenLevel");
		for (int i = 1; i <= LEVEL_COUNT; i++) {
			PlayerPrefs.DeleteKey ("SA_levelLastExp_" + i);
		}
		StartCoroutine (LoadLevel (MainMenu.MAINMENU_LEVEL_ID));
	}

	public void SendInfoMessage (string message, bool isImportant) {
		playerInterface.infoText.text = message;
	}
}
