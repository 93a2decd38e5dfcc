/*
 * These tests drive the game's main menu through a simulated engine loop and check which windows
 * are open, what lands in PlayerPrefs and save files, how store events and book pages behave, and
 * which scene index ends up loaded. Most tests seed PlayerPrefs or files in persistentDataPath
 * first, then open the menu with the helpers, which build on each other: StartGame, then OpenMain
 * ending the logo animation, then OpenBook opening the intro book. Time passes only through
 * EngineLoop.Frame and EngineLoop.Run. Printed collects the text the game writes out.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scene indices across the tests: 0 is loading and 3 is the menu. A continued save loads its level
/// plus 3, so levelID=2 gives 5 and a saved level 4 gives 7.
/// </summary>
public class MenuTests : EngineTest {

	// The menu on a later visit.
	static MainMenu Reload () {
		// One frame lets the freshly loaded menu scene start up before Program.Menu fetches its
		// MainMenu.
		EngineLoop.LoadSceneNow (3);
		EngineLoop.Frame ();
		return Program.Menu ();
	}

	MainMenu OpenMain () {
		MainMenu menu = StartGame ();
		// Calling onEndMainLogoAnimation skips the logo wait; MenuOpens shows it moving the menu
		// from windowLogo to windowMain.
		EngineLoop.Frame ();
		menu.onEndMainLogoAnimation ();
		return menu;
	}

	MainMenu OpenBook () {
		MainMenu menu = OpenMain ();
		menu.StartIntro (1);
		// StartIntro opens windowIntro only after a transition; 2.1 s covers it, matching the wait
		// after BackFromIntro.
		EngineLoop.Run (2.1f);
		return menu;
	}

	static string Windows (MainMenu menu) {
		// An empty string means no window is open, as during a transition.
		return Program.OpenWindows (menu, ",");
	}

	static int Page () {
		// Page 1 is the first page; 0 means the book has closed.
		return GameObject.Find ("Book_Level1").GetComponent<MegaBookBuilder> ().GetCurrentPage ();
	}

	static void Save (string file, string content) {
		// The menu looks for sa_checkpoint.txt and sa_autosave.txt in this folder.
		File.WriteAllText (Path.Combine (Application.persistentDataPath, file), content);
	}

	// Unlocked: a verified flag and the unlocked look.
	static void AssertChapter1 (MainMenu menu, bool unlocked) {
		// Unlocked needs both the verified hash and the value 1, so a plain PlayerPrefs 1 alone
		// still counts as locked.
		Assert.Equal (unlocked, PlayerPrefsElite.VerifyInt ("SA_boughtPacks_1") && PlayerPrefs.GetInt ("SA_boughtPacks_1") == 1);
		Assert.Equal (!unlocked, menu.chapterLocked [1].activeSelf);
		Assert.Equal (unlocked, menu.chapterUnlocked [1].activeSelf);
	}

	// A finger moves dx px in five frames, lifts; the 0.5 s block passes.
	static void Swipe (float dx) {
		// Without the 0.6 s wait, the next swipe would fall inside the block and be ignored.
		Program.Swipe (dx);
		EngineLoop.Run (0.6f);
	}

	/// <summary>
	/// A saved language wins over the culture: 1 gives Polish even under en-US, and 0 gives English
	/// under pl-PL. With no saved key (-1), pl-PL gives Polish.
	/// </summary>
	[Theory]
	[InlineData (-1, "pl-PL", true, "Wczytywanie")]
	[InlineData (0, "pl-PL", true, "Loading")]
	[InlineData (1, "en-US", true, "Wczytywanie")]
	[InlineData (-1, "en-US", false, "Loading")]
	public void LoadingScene (int savedLanguage, string culture, bool storeEvents, string label) {
		if (savedLanguage >= 0)
			PlayerPrefs.SetInt ("SA_translatorLanguage", savedLanguage);
		CultureInfo.CurrentUICulture = new CultureInfo (culture);
		Scenes.Register ();
		EngineLoop.LoadSceneNow (0);
		// Deactivating StoreEvents before the first frame leaves the store uninitialized and
		// OnMarketPurchase null.
		if (!storeEvents)
			GameObject.Find ("StoreEvents").SetActive (false);
		EngineLoop.Frame ();
		Assert.Equal (label, GameObject.Find ("LoadingText").GetComponent<Text> ().text);
		Assert.Equal (1, PlayerPrefs.GetInt ("SA_gameJustStarted"));
		// The scene is still 0 at 1.4 s and 3 by 1.6 s, so the switch to the menu falls between
		// them.
		EngineLoop.Run (1.4f);
		Assert.Equal (storeEvents, SoomlaStore.Initialized);
		Assert.Equal (storeEvents, StoreEvents.OnMarketPurchase != null);
		Assert.Equal (0, Application.loadedLevel);
		EngineLoop.Run (0.2f);
		Assert.Equal (3, Application.loadedLevel);
	}

	[Fact]
	public void StoreEventsFollowTheBalance () {
		MainMenu menu = StartGame ();
		EngineLoop.Run (1.1f);
		PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId ("chapter_1");
		// Each handler rereads the balance, so it changes before each event: +1 then purchase
		// unlocks, -1 then refund locks, +1 then restore-started unlocks again.
		StoreInventory.GiveItem ("chapter_1", 1);
		StoreEvents.OnMarketPurchase (item, "", new ());
		AssertChapter1 (menu, true);
		StoreInventory.GiveItem ("chapter_1", -1);
		StoreEvents.OnMarketRefund (item);
		AssertChapter1 (menu, false);
		StoreInventory.GiveItem ("chapter_1", 1);
		StoreEvents.OnRestoreTransactionsStarted ();
		AssertChapter1 (menu, true);
	}

	[Fact]
	public void MenuOpens () {
		PlayerPrefs.SetInt ("SA_translatorLanguage", 1);
		PlayerPrefs.SetFloat ("SA_SoundValue", 0.4f);
		PlayerPrefs.SetFloat ("SA_MusicValue", 0.6f);
		// Even with this experience value, the continue button stays hidden while the reset button
		// shows.
		PlayerPrefs.SetInt ("SA_levelLastExp_1", 20);
		MainMenu menu = StartGame ();
		EngineLoop.Frame ();
		Assert.Equal ("windowLogo", Windows (menu));
		Assert.False (menu.continueObject.activeSelf);
		Assert.True (menu.resetButton.activeSelf);
		Assert.Equal ("Nowa gra", menu.startText.text);
		Assert.Equal ((0.4f, 0.4f), (menu.soundSlider.value, MasterAudio.MasterVolumeLevel));
		// The playlist volume is half the music slider, 0.6 giving 0.3, while sound passes through
		// as-is.
		Assert.Equal ((0.6f, 0.3f), (menu.musicSlider.value, MasterAudio.PlaylistMasterVolume));
		menu.onEndMainLogoAnimation ();
		Assert.Equal ("windowMain", Windows (menu));
		Assert.Contains ("Audio: playlist menuMusic started", Printed);
		Assert.Contains ("Social: local user signed in", Printed);
		// A pending book level shows windowRate on the next visit until the game is rated. Once
		// rated, the intro opens instead and the key drops back to 0.
		PlayerPrefs.SetInt ("SA_MainBookOpenLevel", 1);
		Assert.Equal ("windowRate", Windows (Reload ()));
		PlayerPrefs.SetInt ("SA_RatedGame", 1);
		menu = Reload ();
		EngineLoop.Run (2.1f);
		Assert.Equal ("windowIntro", Windows (menu));
		Assert.Equal (0, PlayerPrefs.GetInt ("SA_MainBookOpenLevel"));
	}

	[Fact]
	public void ContinueLoadsTheSavedLevel () {
		Save ("sa_checkpoint.txt", "levelID=2");
		MainMenu menu = OpenMain ();
		Assert.True (menu.continueObject.activeSelf);
		menu.ContinueGame ();
		EngineLoop.Frame ();
		Assert.Equal (5, Application.loadedLevel);
	}

	// Type 1 reads the autosave; a file without levelID, an unverified or 0 level: no save.
	[Theory]
	[InlineData (1, "levelID=1", -1, false, 4)]
	[InlineData (0, "score=9", 4, true, 3)]
	[InlineData (0, null, 4, true, 7)]
	[InlineData (0, null, 4, false, 3)]
	[InlineData (0, null, 0, true, 3)]
	public void ContinueNeedsASave (int saveType, string file, int level, bool verified, int scene) {
		PlayerPrefs.SetInt ("SA_SAVETYPE", saveType);
		if (file != null)
			Save (saveType == 1 ? "sa_autosave.txt" : "sa_checkpoint.txt", file);
		// Verified writes go through PlayerPrefsElite with a hash. An unverified level of -1
		// writes no key at all.
		if (verified)
			PlayerPrefsElite.SetInt ("SA_level_saved", level, 0);
		else if (level >= 0)
			PlayerPrefs.SetInt ("SA_level_saved", level);
		MainMenu menu = OpenMain ();
		// The continue button shows exactly when a level scene beyond 3 is expected. Continuing
		// without a save stays on scene 3.
		Assert.Equal (scene > 3, menu.continueObject.activeSelf);
		menu.ContinueGame ();
		EngineLoop.Frame ();
		Assert.Equal (scene, Application.loadedLevel);
	}

	// Page 10 (chapter 1) starts the level; the last page (13) does even when 10 would not.
	[Theory]
	[InlineData (9, false)]
	[InlineData (12, true)]
	public void BookTurnsPagesAndStartsTheLevel (int pages, bool ignoreStart) {
		MainMenu menu = OpenBook ();
		Assert.Equal ("windowIntro", Windows (menu));
		Assert.Equal (1, Page ());
		menu.Book_nextPage_button ();
		Assert.Equal (2, Page ());
		// The intro next button is hidden once the book has left page 1.
		Assert.False (menu.introNextButton.activeSelf);
		Swipe (700); // too soon after the turn
		Assert.Equal (2, Page ());
		// The extra 0.3 s lets the chapter page show its locked state and price.
		EngineLoop.Run (0.3f);
		Assert.True (menu.chapterLocked [1].activeSelf);
		Assert.Equal ("Buy for 1.08$", menu.chapterBuyText [1].text);
		Swipe (500); // less than half the screen
		Assert.Equal (2, Page ());
		// A positive dx turns back a page and a negative dx turns forward.
		Swipe (700);
		Assert.Equal (1, Page ());
		Swipe (-700);
		Assert.Equal (2, Page ());
		Swipe (-700); // not past the last chapter page
		Assert.Equal (2, Page ());
		menu.BackFromIntro ();
		// BackFromIntro closes every window; windowMain returns after the 2.1 s transition.
		Assert.Equal ("", Windows (menu));
		EngineLoop.Run (2.1f);
		Assert.Equal ("windowMain", Windows (menu));
		menu.StartIntro (1);
		EngineLoop.Run (2.1f);
		// Starting from page 1, 9 turns reach page 10, the chapter 1 page. With ignoreStart, 12
		// turns reach page 13, which still starts the level, loading scene 4.
		menu.Book_nextPage (pages, ignoreStart);
		EngineLoop.Frame ();
		Assert.Equal (4, Application.loadedLevel);
	}

	[Theory]
	[InlineData (3, 1)] // the page after the last chapter page goes back two
	[InlineData (4, 1)] // 3 becomes 1
	[InlineData (10, 2)] // 9 becomes 2
	[InlineData (1, 0)] // the book closes
	public void BookPrevPageRedirects (int from, int to) {
		MainMenu menu = OpenBook ();
		// from-1 turns from page 1 land on page from; ignoreStart keeps page 10 from starting a
		// level.
		menu.Book_nextPage (from - 1, true);
		Assert.Equal (from, Page ());
		menu.Book_prevPage ();
		Assert.Equal (to, Page ());
		// windowIntro stays active only while the book is still open.
		Assert.Equal (to > 0, menu.windowIntro.activeSelf);
	}

	[Fact]
	public void SkipIntroAsksFirst () {
		MainMenu menu = OpenBook ();
		// Three turns reach page 4, where the skip button is visible.
		menu.Book_nextPage (3);
		Assert.True (menu.introSkipButton.activeSelf);
		EngineLoop.Run (0.6f);
		Program.Swipe (1); // the tap on Skip, at the left edge, lifts as the dialog opens
		menu.SkipIntro_Start ();
		Assert.Equal ("windowSkipIntro", Windows (menu));
		Swipe (700); // the dialog covers the book: no turn
		menu.SkipIntro_Cancel ();
		Swipe (-1); // the tap on Cancel, at the right edge: no turn either
		Assert.Equal (4, Page ());
		Assert.Equal ("windowIntro", Windows (menu));
	}

	[Fact]
	public void OptionsChangeSettings () {
		MainMenu menu = OpenMain ();
		(string, Color, int) Gyro () { return (menu.gyroscopeValue.text, menu.gyroscopeColorButton.color, PlayerPrefs.GetInt ("SA_DefaultGyroscopeStatus")); }
		menu.StartOptions ();
		// Collects every public MainMenu field holding a Text or Text[] with non-empty text.
		// Non-Text values become a null entry that the filter drops. The English strings are
		// snapshotted so the language switch can be compared.
		Text[] texts = typeof (MainMenu).GetFields ().Select (f => f.GetValue (menu))
			.SelectMany (v => v as Text[] ?? new[] { v as Text }).Where (t => t != null && t.text != "").ToArray ();
		string[] english = texts.Select (t => t.text).ToArray ();
		menu.OpenLanguageList ();
		Assert.True (menu.selectLists [0].activeSelf);
		menu.SelectLanguage (1);
		Assert.False (menu.selectLists [0].activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("SA_translatorLanguage"));
		// After switching to Polish, only chapter titles and language list entries may keep their
		// English wording.
		Assert.All (texts.Where ((t, i) => t.text == english [i]), t => Assert.Matches ("^(chapterTitles|languageListTexts) ", t.gameObject.name));
		menu.soundSlider.value = 0.2f;
		menu.OnChangeSound ();
		menu.musicSlider.value = 0.8f;
		menu.OnChangeMusic ();
		Assert.Equal ((0.2f, 0.4f), (MasterAudio.MasterVolumeLevel, MasterAudio.PlaylistMasterVolume));
		// Slider changes apply to the audio at once but are saved only on BackFromOptions.
		Assert.False (PlayerPrefs.HasKey ("SA_SoundValue"));
		menu.BackFromOptions ();
		Assert.Equal ("windowMain", Windows (menu));
		Assert.Equal ((0.2f, 0.8f), (PlayerPrefs.GetFloat ("SA_SoundValue"), PlayerPrefs.GetFloat ("SA_MusicValue")));
		menu.StartOptions ();
		// Gyroscope starts on, so passing true turns it off: "Wył.", red, 0.
		menu.ChangeGyroscope (true);
		Assert.Equal (("Wył.", Color.red, 0), Gyro ());
		menu.RestoreDefaultSettings_Start ();
		Assert.Equal ("windowRestoreOptions", Windows (menu));
		menu.RestoreDefaultSettings_Cancel ();
		Assert.Equal ("windowOption", Windows (menu));
		menu.RestoreDefaultSettings_Start ();
		menu.RestoreDefaultSettings ();
		Assert.Equal ("windowOption", Windows (menu));
		Assert.Equal (english, texts.Select (t => t.text));
		// Defaults: sound 0.7 and music 0.3, whose playlist volume halves to 0.15; gyroscope on
		// and English texts.
		Assert.Equal ((0.7f, 0.3f, 0.7f, 0.15f), (menu.soundSlider.value, menu.musicSlider.value, MasterAudio.MasterVolumeLevel, MasterAudio.PlaylistMasterVolume));
		Assert.Equal (("On", Color.white, 1), Gyro ());
		menu.OpenLanguageList ();
		// A second OpenLanguageList closes the list it opened.
		menu.OpenLanguageList ();
		Assert.False (menu.selectLists [0].activeSelf);
		// The start hands the toggle its number as a bool.
		System.Console.SetIn (new StringReader ("onEndMainLogoAnimation\nStartOptions\nChangeGyroscope 1\n"));
		// The status was 1 after the restore, so reading 0 shows the scripted toggle ran.
		Program.Main ();
		Assert.Equal (0, PlayerPrefs.GetInt ("SA_DefaultGyroscopeStatus"));
	}

	[Fact]
	public void ResetProgressKeepsSettings () {
		Save ("sa_checkpoint.txt", "levelID=3");
		Save ("sa_autosave.txt", "levelID=3");
		PlayerPrefsElite.SetInt ("SA_level_saved", 3, 0);
		PlayerPrefs.SetInt ("SA_levelLastExp_1", 40);
		PlayerPrefs.SetInt ("SA_MainBookOpenLevel", 2);
		PlayerPrefs.SetFloat ("SA_SoundValue", 0.5f);
		PlayerPrefs.SetInt ("SA_translatorLanguage", 1);
		// Progress, settings and a verified pack are all seeded so the reset can be checked to
		// clear only progress.
		PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 1, 0);
		MainMenu menu = OpenMain ();
		Assert.True (menu.continueObject.activeSelf && menu.resetButton.activeSelf);
		menu.ResetProgress_Start ();
		Assert.Equal ("windowResetProgress", Windows (menu));
		menu.ResetProgress_Cancel ();
		Assert.Equal ("windowMain", Windows (menu));
		menu.ResetProgress_Start ();
		menu.ResetProgress ();
		// ResetProgress reloads the menu; the 0.1 s lets the new one appear before Program.Menu
		// fetches it.
		EngineLoop.Run (0.1f);
		MainMenu reloaded = Program.Menu ();
		Assert.Equal ("windowMain", Windows (reloaded));
		Assert.False (reloaded.continueObject.activeSelf || reloaded.resetButton.activeSelf);
		Assert.Empty (Directory.GetFiles (Application.persistentDataPath));
		// Progress keys and save files are gone, while sound, language and the bought pack
		// survive.
		Assert.DoesNotContain (new[] { "SA_level_saved", "SA_MainBookOpenLevel", "SA_levelLastExp_1" }, PlayerPrefs.HasKey);
		Assert.Equal ((0.5f, 1), (PlayerPrefs.GetFloat ("SA_SoundValue"), PlayerPrefs.GetInt ("SA_translatorLanguage")));
		Assert.True (PlayerPrefsElite.VerifyInt ("SA_boughtPacks_1") && PlayerPrefs.GetInt ("SA_boughtPacks_1") == 1);
	}

	[Fact]
	public void QuitAsksFirst () {
		MainMenu menu = OpenMain ();
		// The menu only sees the key once a frame runs after its release.
		void Escape () { Input.ReleaseKey (KeyCode.Escape); EngineLoop.Frame (); }
		menu.ResetProgress_Start ();
		Escape (); // only the main window asks to quit, not over a dialog
		Assert.Equal ("windowResetProgress", Windows (menu));
		menu.ResetProgress_Cancel ();
		Escape ();
		Assert.Equal ("windowQuit", Windows (menu));
		menu.Quit_Cancel ();
		Assert.Equal ("windowMain", Windows (menu));
		menu.Quit_Start ();
		Assert.Equal ("windowQuit", Windows (menu));
		Assert.False (EngineLoop.quit);
		menu.Quit ();
		Assert.True (EngineLoop.quit);
	}

	// Then the book if one is due, else the bought-chapter check.
	[Theory]
	[InlineData ("RateFunc_RateGame", 2, 1)]
	[InlineData ("RateFunc_AskLater", 0, 0)]
	[InlineData ("RateFunc_DontAskAgain", 2, 1)]
	public void RatePromptAnswers (string button, int bookLevel, int rated) {
		MainMenu menu = StartGame ();
		EngineLoop.Run (1.1f);
		// The balance lets the bought-chapter check unlock chapter 1 when it runs.
		StoreInventory.GiveItem ("chapter_1", 1);
		PlayerPrefs.SetInt ("SA_MainBookOpenLevel", bookLevel);
		if (bookLevel > 0)
			menu = Reload ();
		else
			menu.OpenRateWindow ();
		Assert.Equal ("windowRate", Windows (menu));
		// Invokes the answer by name, as its button would.
		menu.gameObject.SendMessage (button);
		EngineLoop.Run (2.1f);
		// Asking later leaves SA_RatedGame at 0, while rating or declining sets it to 1.
		Assert.Equal (rated, PlayerPrefs.GetInt ("SA_RatedGame"));
		Assert.Equal (button == "RateFunc_RateGame", Printed.Contains ("OpenURL: market://details"));
		Assert.Equal (bookLevel > 0 ? "windowIntro" : "", Windows (menu));
		// The verified pack is written only when no book was due, the case where the
		// bought-chapter check runs.
		Assert.Equal (bookLevel == 0, PlayerPrefsElite.VerifyInt ("SA_boughtPacks_1"));
	}

	// A pack flag set without its hash, before or after the menu opened, does not unlock.
	[Theory]
	[InlineData (false, true)]
	[InlineData (false, false)]
	[InlineData (true, false)]
	public void ChapterPageTrustsOnlyVerifiedPacks (bool verified, bool beforeMenu) {
		if (beforeMenu)
			PlayerPrefs.SetInt ("SA_boughtPacks_1", 1);
		MainMenu menu = OpenBook ();
		if (verified)
			PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 1, 0);
		else if (!beforeMenu)
			PlayerPrefs.SetInt ("SA_boughtPacks_1", 1);
		// Turning to page 2 and waiting 1.1 s lets the chapter page show its lock state.
		menu.Book_nextPage_button ();
		EngineLoop.Run (1.1f);
		AssertChapter1 (menu, verified);
	}

	[Theory]
	[InlineData (1)]
	[InlineData (0)]
	public void BuyChapter1 (int balance) {
		MainMenu menu = OpenBook ();
		menu.Book_nextPage_button ();
		EngineLoop.Run (1.1f);
		StoreInventory.GiveItem ("chapter_1", balance);
		menu.gameObject.SendMessage ("TryBuyChapter", 1);
		AssertChapter1 (menu, balance > 0);
		// A balance of 1 unlocks without a purchase request. With 0, a request is printed and the
		// chapter stays locked after 1.1 s.
		Assert.Equal (balance == 0, Printed.Contains ("purchase of chapter_1 requested"));
		EngineLoop.Run (1.1f);
		AssertChapter1 (menu, balance > 0);
	}

	[Fact]
	public void AchievementsWindowSignsInFirst () {
		MainMenu menu = StartGame ();
		menu.OpenAchievementsWindow ();
		menu.OpenAchievementsWindow ();
		// Sign-in is printed once, before the first window. The second call shows the window
		// without signing in again.
		Assert.Contains ("Social: local user signed in\nSocial: achievements window shown\nSocial: achievements window shown\n", Printed);
	}
}
