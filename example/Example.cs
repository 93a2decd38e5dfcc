// Example: the start of the game. There is no engine here, so this does the engine's part and no
// more: it builds the objects that the loading scene (0) and the main menu scene (3) would hold, with
// the project's real classes, runs frames, and delivers what a player does, one line of standard input
// at a time (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {

	public static void Register () {
		EngineLoop.RegisterScene (0, BuildLoading);
		EngineLoop.RegisterScene (3, BuildMenu);
	}

	public static T Make<T> (string name) where T : Component, new () {
		return new GameObject (name).AddComponent<T> ();
	}

	public static void BuildLoading () {
		Make<Text> ("LoadingText");
		new GameObject ("CoreEvents");
		new GameObject ("StoreEvents");
		Make<ClearVariablesScene> ("ClearVariables");
	}

	public static Player BuildPlayer () {
		Player player = Make<Player> ("Player");
		player.tag = "Player";
		player.mainGameObjectsContainer = new GameObject ("MainGameObjects");
		player.playerActions = player.gameObject.AddComponent<PlayerActions> ();
		player.playerActions.playerController = player.gameObject.AddComponent<Animator> ();
		player.playerStats = player.gameObject.AddComponent<PlayerStats> ();
		player.playerInterface = Make<PlayerInterface> ("Interface");
		player.playerInterface.searchText_GO = new GameObject ("SearchText");
		player.playerInterface.activeObjectPanel = new GameObject ("ActiveObjectPanel");
		player.playerInterface.infoText = Make<Text> ("InfoText");
		player.levelManager = player.gameObject.AddComponent<LevelManager> ();
		player.levelManager.tutorial = Make<Tutorial> ("Tutorial");
		player.levelManager.tutorial.boards = new GameObject[] { new GameObject ("TutorialBoard") };
		return player;
	}

	// Array fields of the menu and their lengths: two chapters, three chapter titles, two languages.
	static Dictionary<string, int> arrayLengths = new Dictionary<string, int> {
		{ "chapterPrimaryObjects", 2 }, { "chapterMainTitles", 3 }, { "chapterTitles", 3 }, { "chapterBuyText", 2 },
		{ "chapterSaleText", 2 }, { "chapterLocked", 2 }, { "chapterUnlocked", 2 }, { "selectLists", 1 },
		{ "languageListTexts", 2 }, { "mainCharacterElements", 1 }
	};

	public static void BuildMenu () {
		MainMenu menu = Make<MainMenu> ("MainMenu");
		menu.tag = "MainMenu";
		Animation animation = menu.gameObject.AddComponent<Animation> ();
		AnimationClip clip = new AnimationClip { name = "movecamera_tobook", length = 1f };
		// The camera clip is played both ways: its event stands at both ends.
		clip.AddEvent (new AnimationEvent { time = 0f, functionName = "Intro_animationComplete" });
		clip.AddEvent (new AnimationEvent { time = 1f, functionName = "Intro_animationComplete" });
		animation.AddClip (clip, clip.name);
		menu.gameObject.AddComponent<AudioListener> ();

		foreach (FieldInfo field in typeof (MainMenu).GetFields ()) {
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType () : field.FieldType;
			Func<string, object> make = null;
			if (type == typeof (GameObject))
				make = name => new GameObject (name);
			else if (type == typeof (Text))
				make = name => Make<Text> (name);
			else if (type == typeof (Slider))
				make = name => Make<Slider> (name);
			else if (type == typeof (Image))
				make = name => Make<Image> (name);
			else if (type == typeof (PlayerEquipment_Element))
				make = name => { PlayerEquipment_Element e = Make<PlayerEquipment_Element> (name); e.armor = new GameObject (name + " armor"); return e; };
			if (make == null)
				continue;
			if (!field.FieldType.IsArray) {
				field.SetValue (menu, make (field.Name));
				continue;
			}
			Array items = Array.CreateInstance (type, arrayLengths [field.Name]);
			for (int i = 0; i < items.Length; i++)
				items.SetValue (make (field.Name + " " + i), i);
			field.SetValue (menu, items);
		}
		menu.chapterLocked [0].SetActive (false);
		menu.chapterLocked [0] = null; // chapter 0 is free

		GameObject book = new GameObject ("Book_Level1");
		MegaBookBuilder bookBuilder = book.AddComponent<MegaBookBuilder> ();
		BookAnimations bookAnimations = book.AddComponent<BookAnimations> ();
		bookAnimations.pageObjects = new GameObject[13];
		for (int i = 0; i < 13; i++) {
			bookBuilder.pages.Add (new GameObject ("Page " + i));
			Animation pageAnimation = (bookAnimations.pageObjects [i] = new GameObject ("Page art " + i)).AddComponent<Animation> ();
			pageAnimation.AddClip (new AnimationClip { length = 0.5f }, BookAnimations.SHOW_CLIP);
			pageAnimation.AddClip (new AnimationClip { length = 0.5f }, BookAnimations.HIDE_CLIP);
		}
		BuildPlayer ();
		Make<GoogleAnalyticsV3> ("GoogleAnalytics");
	}
}

public static class Program {
	static Dictionary<string, string> shownTexts = new Dictionary<string, string> ();

	public static MainMenu Menu () {
		GameObject menuObject = GameObject.FindGameObjectWithTag ("MainMenu");
		return menuObject ? menuObject.GetComponent<MainMenu> () : null;
	}

	public static string OpenWindows (MainMenu menu, string separator) {
		return string.Join (separator, typeof (MainMenu).GetFields ()
			.Where (f => f.Name.StartsWith ("window") && ((GameObject)f.GetValue (menu)).activeSelf).Select (f => f.Name));
	}

	static void Report () {
		List<Text> texts = new List<Text> ();
		GameObject loading = GameObject.Find ("LoadingText");
		if (loading)
			texts.Add (loading.GetComponent<Text> ());
		MainMenu menu = Menu ();
		if (menu) {
			foreach (FieldInfo field in typeof (MainMenu).GetFields ()) {
				if (field.GetValue (menu) is Text text)
					texts.Add (text);
				else if (field.GetValue (menu) is Text[] array)
					texts.AddRange (array);
			}
			Console.WriteLine ("[windows: " + OpenWindows (menu, ", ") + "]");
		}
		foreach (Text text in texts) {
			if (!shownTexts.TryGetValue (text.gameObject.name, out string old) || old != text.text)
				Console.WriteLine ("  " + text.gameObject.name + ": " + text.text);
			shownTexts [text.gameObject.name] = text.text;
		}
	}

	// A finger that moves the given pixels over five frames, then lifts.
	public static void Swipe (float deltaX, float deltaY = 0f) {
		float startX = deltaX > 0 ? 0f : Screen.width;
		Input.touches = new Touch[1];
		for (int i = 0; i <= 5; i++) {
			Input.mousePosition = new Vector3 (startX + deltaX * i / 5f, Screen.width / 2f + deltaY * i / 5f, 0f);
			EngineLoop.Frame ();
		}
		Input.touches = new Touch[0];
	}

	public static void Main () {
		Scenes.Register ();
		EngineLoop.LoadSceneNow (0);
		EngineLoop.Frame ();
		Report ();
		while (Application.loadedLevel != 3 && Time.time < 5f)
			EngineLoop.Frame ();
		EngineLoop.Frame ();
		Report ();
		string line;
		while (!EngineLoop.quit && (line = Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine ("> " + line);
			MainMenu menu = Menu ();
			if (menu == null && words [0] != "wait") {
				Console.WriteLine ("the menu is not loaded");
				continue;
			}
			float value = 0f;
			if (words.Length > 1 && !float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				Console.WriteLine ("not a number: " + words [1]);
				continue;
			}
			switch (words [0]) {
			case "escape":
				Input.ReleaseKey (KeyCode.Escape);
				break;
			case "swipe":
				Swipe (value);
				break;
			case "wait":
				EngineLoop.Run (value);
				break;
			case "soundSlider":
				menu.soundSlider.value = value;
				menu.OnChangeSound ();
				break;
			case "musicSlider":
				menu.musicSlider.value = value;
				menu.OnChangeMusic ();
				break;
			default:
				MethodInfo button = typeof (MainMenu).GetMethod (words [0]);
				if (button == null) {
					Console.WriteLine ("no such button: " + words [0]);
					continue;
				}
				// The number goes in as the type the button takes: ChangeGyroscope 1 passes true.
				Type parameter = button.GetParameters ().Select (p => p.ParameterType).FirstOrDefault (typeof (int));
				menu.gameObject.SendMessage (words [0], words.Length > 1 ? Convert.ChangeType ((int)value, parameter) : null);
				break;
			}
			EngineLoop.Frame ();
			Report ();
		}
	}
}
