using UnityEngine;

public class Translator {

	[HideInInspector]public const int ENGLISH = 0;
	[HideInInspector]public const int POLISH = 1;

	public string[] menuWords = new string[81];
	public string[] systemWords = new string[31];
	public string[] languageNames = { "English", "Polski" };
	protected int currentLanguage;

	// Starts in the saved language, else in the system language, as the loading scene decides.
	public Translator () {
		if (PlayerPrefs.HasKey ("SA_translatorLanguage")) {
			LoadWords (PlayerPrefs.GetInt ("SA_translatorLanguage", ENGLISH));
		} else {
			LoadWords (Application.systemLanguage == SystemLanguage.Polish ? POLISH : ENGLISH);
		}
	}

	public string getCurrentLanguageName () {
		return languageNames [currentLanguage];
	}

	public void SetLanguage (int languageID) {
		LoadWords (languageID);
		PlayerPrefs.SetInt ("SA_translatorLanguage", currentLanguage);
	}

	protected void LoadWords (int languageID) {
		currentLanguage = languageID == POLISH ? POLISH : ENGLISH;
		if (currentLanguage == POLISH) {
			SetWords (menuWords, 0, "Nowa gra", "Język", "Opcje", "Wyjście", "Pomiń wstęp", "Czy chcesz pominąć wstęp?",
			          "Żyroskop", "Dźwięk", "Muzyka", "Ustawienia domyślne", "Ustawienia domyślne",
			          "Czy przywrócić ustawienia domyślne?");
			SetWords (menuWords, 13, "Kontynuuj");
			SetWords (menuWords, 40, "Resetuj postęp", "Cały postęp zostanie utracony. Czy na pewno?");
			SetWords (menuWords, 72, "Czy na pewno chcesz wyjść z gry?");
			SetWords (menuWords, 77, "Oceń grę", "Oceń", "Później", "Nigdy");
			SetWords (systemWords, 3, "Pułapka rozbrojona");
			SetWords (systemWords, 13, "Nie udało się!");
			SetWords (systemWords, 15, "Wł.", "Wył.");
			SetWords (systemWords, 24, "Prolog", "Rozdział");
			SetWords (systemWords, 27, "Kup za", "Wkrótce");
			SetWords (systemWords, 30, "Promocja");
		} else {
			SetWords (menuWords, 0, "New game", "Language", "Options", "Quit", "Skip intro", "Do you want to skip the intro?",
			          "Gyroscope", "Sound", "Music", "Default settings", "Default settings",
			          "Do you want to restore the default settings?");
			SetWords (menuWords, 13, "Continue");
			SetWords (menuWords, 40, "Reset progress", "All progress will be lost. Are you sure?");
			SetWords (menuWords, 72, "Do you really want to quit the game?");
			SetWords (menuWords, 77, "Rate the game", "Rate", "Later", "Never");
			SetWords (systemWords, 3, "Trap disarmed");
			SetWords (systemWords, 13, "Failed!");
			SetWords (systemWords, 15, "On", "Off");
			SetWords (systemWords, 24, "Prologue", "Chapter");
			SetWords (systemWords, 27, "Buy for", "Coming soon");
			SetWords (systemWords, 30, "Sale");
		}
	}

	protected void SetWords (string[] words, int firstIndex, params string[] values) {
		values.CopyTo (words, firstIndex);
	}
}
