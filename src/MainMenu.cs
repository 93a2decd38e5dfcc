/*
 * Runs the main menu scene. Menu windows are GameObjects switched on one or two at a time; a
 * camera animation flies to a page-turning book that holds the intro story and chapter pages.
 * Awake hides every window, then uses PlayerPrefs to choose between three paths: open the rate
 * window, reopen the book at a stored level, or only check store purchases. Start finds the
 * Player, applies translations and shows either the logo or the main window. StartIntro plays the
 * camera clip, and its end callback Intro_animationComplete turns on book input, which Update
 * reads as swipes. Settings persist in SA_-prefixed PlayerPrefs keys; bought chapters persist in
 * keys verified through PlayerPrefsElite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Soomla.Store;

public class MainMenu : MonoBehaviour {

	// Book variables
	[HideInInspector]public const int CHAPTER_0_BOOK_START = 4;
	[HideInInspector]public const int CHAPTER_0_BOOK_END = 9;
	[HideInInspector]public const int CHAPTER_1_BOOK_START = 10;
	[HideInInspector]public const int CHAPTER_1_BOOK_END = 12;

	[HideInInspector]public const int MAINMENU_LEVEL_ID = 0;
	/// <summary>
	/// Page turn durations passed to SetTurnTime. Forward is used for next page; backward is used
	/// for previous page and for the reset to page 0.
	/// </summary>
	[HideInInspector]public const float TIME_TO_PAGE_ANIMATION_FORWARD = 0.4f;
	[HideInInspector]public const float TIME_TO_PAGE_ANIMATION_BACKWARD = 0.2f;

	// Dropdown indexes
	[HideInInspector]public const int SELECTLIST_LANGUAGE = 0;

	//Sounds
	[HideInInspector]public const string BUTTON_SOUND = "Bow 3";
	/// <summary>
	/// Stays in use as a name even though PlayBookSound currently plays nothing.
	/// </summary>
	[HideInInspector]public const string BOOK_SOUND = "book";

	// Google analytics
	[HideInInspector]public GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// Minimum horizontal swipe distance in pixels before a page turns. onChangeResolution sets it
	/// to half the screen width, so a screen 1080 wide needs a 540 pixel drag.
	/// </summary>
	[HideInInspector]public float BOOK_GESTURE_MIN;

	[HideInInspector]public Player player;
	/// <summary>
	/// The camera's Animation. Several buttons and the Escape handler do nothing while its
	/// isPlaying is true.
	/// </summary>
	protected Animation myAnimation;
	protected PlayerAchievements playerAchievements;
	public GameObject windowLogo, windowMain, windowIntro, windowSkipIntro, windowOption, windowRestoreOptions,
						windowResetProgress, windowQuit,windowRate;

	/// <summary>
	/// Indexed by chapter, which is pageCurrent - 1. Its Length also marks the last story page; the
	/// Next button is hidden there and skipping is blocked up to it.
	/// </summary>
	public GameObject[] chapterPrimaryObjects; // things to turn on when intro windows are open (start intro)
	public Text[] chapterMainTitles; // main book chapters titles
	public Text[] chapterTitles; // intro book chapters titles
	public Text[] chapterBuyText; //chapter buy prices
	public Text[] chapterSaleText; // sale percentage text
	public Text chapterCommingSoon; // Chapters that are "comming soon"
	public GameObject[] chapterLocked, chapterUnlocked;


	public GameObject introSkipButton, introNextButton; // show next and skip intro buttons
	public GameObject[] selectLists;
	public GameObject resetButton;

	protected bool animationForward;

	public GameObject continueObject;
	public Text continueText, startText, resetText, optionsText, optionsTitle, languageTitle, currentLanguage;
	public Text[] languageListTexts;
	public Text soundTitle;
	public Slider soundSlider;
	public Text musicTitle;
	public Slider musicSlider;
	public Text gyroscopeTitle, gyroscopeValue;
	public Image gyroscopeColorButton;
	public Text defaultText;

	public Text skipText_title, skipText;

	public Text defaultOptionsText_title, defaultOptionsText;

	public Text resetProgress_title, resetProgress_Text;

	public Text quitText_title, quitText;

	public Text rateText_Title, rateText_RateButton, rateText_LaterButton, rateText_NeverButton;

	// Book variables
	protected BookAnimations bookAnimations;
	protected MegaBookBuilder bookObject;
	/// <summary>
	/// Page the book shows now, and the total read from the book builder when the intro opens.
	/// Book_nextPage starts the level when a turn would reach pageCount.
	/// </summary>
	protected int pageCurrent;
	protected int pageCount;
	protected bool bookIsActive;
	protected bool bookTouchGestureEnabled;
	/// <summary>
	/// The time block is a countdown (0.5 s after each turn) during which swipes are ignored. The
	/// start X is the pointer position when the current touch began.
	/// </summary>
	protected float bookTouchGesture_timeBlock, bookGestureStart_OX;

	/// <summary>
	/// Level index handed to Player.LoadLevel by StartLevel. It is set by ContinueGame and
	/// StartIntro.
	/// </summary>
	[HideInInspector] public int levelToLoad;
	/// <summary>
	/// Nine entries indexed by level ID. Awake fills indexes 1 to 8 and leaves index 0 at zero.
	/// </summary>
	[HideInInspector] public int[] levelMax_experience;
	/// <summary>
	/// Filled as a side effect of FindSavedGame. It is only meaningful after that call returns
	/// true.
	/// </summary>
	protected int continueLevelID;
	/// <summary>
	/// Keeps the background IAB service calls paired. Start happens once in StartIntro; stop
	/// happens once in BackFromIntro or StartLevel.
	/// </summary>
	protected bool shopIsOpenedInBG;

	public PlayerEquipment_Element[] mainCharacterElements;
	/// <summary>
	/// Fallback price text. OpenPrimaryButtons overwrites it whenever the store reports a non-empty
	/// market price.
	/// </summary>
	protected string chapterPrice = "1.08$";
	//----------------------------------------------------------------------
	// AWAKE FUNCTION
	//----------------------------------------------------------------------
	void Awake() {
		// One PlayerPrefs key per element index. A missing key reads as 0, so an element with no
		// stored equipment type starts with its armor disabled.
		for ( int i = 0; i < mainCharacterElements.Length; i++ ) {
			if (PlayerPrefs.GetInt("SA_equipmentType_"+i, 0) == 0)
				mainCharacterElements[i].DisableArmor();
		}

		myAnimation = gameObject.GetComponent<Animation> ();

		playerAchievements = PlayerAchievements.getInstance();

		// Turn off all windows
		windowLogo.SetActive (false);
		windowMain.SetActive (false);
		windowIntro.SetActive (false);
		windowSkipIntro.SetActive (false);
		windowOption.SetActive (false);
		windowRestoreOptions.SetActive (false);
		windowResetProgress.SetActive (false);
		windowQuit.SetActive (false);
		windowRate.SetActive (false);

		// Set max experience in every level
		levelMax_experience = new int[9];
		levelMax_experience[1] = 130;
		levelMax_experience[2] = 285;
		levelMax_experience[3] = 200;
		levelMax_experience[4] = 250;
		levelMax_experience[5] = 335;
		levelMax_experience[6] = 405;
		levelMax_experience[7] = 305;
		levelMax_experience[8] = 20;

		// Hide Continue button if no saved game data exists
		if (!FindSavedGame ()) {
			TurnOffContinue ();
		}

		googleAnalytics = FindObjectOfType<GoogleAnalyticsV3>();
		if (googleAnalytics) {
			googleAnalytics.LogScreen("Main Menu");
		}

		onChangeResolution();
		// The flag defaults to 1 and Start sets it to 0 afterwards. Because Awake runs before
		// Start, this branch is taken only on later loads of the menu scene, not on the very first
		// launch.
		if (PlayerPrefs.GetInt("SA_gameJustStarted", 1) == 0) {  // Start from intro
			// A positive value is a level to reopen the book at. It is cleared before StartIntro
			// so it is used once. If the game is not rated yet, the rate window opens first, and
			// its three buttons carry out the same deferred action.
			int mainBookStatus = PlayerPrefs.GetInt("SA_MainBookOpenLevel", 0);

			if (mainBookStatus > 0) {  // Player should see book
				if (PlayerPrefs.GetInt("SA_RatedGame", 0) == 0) {  // Ask to rate game
					OpenRateWindow();
				} else {  // Dont ask him to rate game
					PlayerPrefs.SetInt("SA_MainBookOpenLevel", 0);
					StartIntro(mainBookStatus);
				}
			} else {

				// Without a pending book level, only the purchase check runs; the main window is
				// shown by Start through onEndMainLogoAnimation.
				StartCoroutine(TryUnlockBoughtChapters());
			}
		} else {

			StartCoroutine(TryUnlockBoughtChapters());
		}
    }

	// Turn off all windows for system purpose only
	public void TurnOffAllWindows() {
		// Same list as Awake. OpenRateWindow uses it so the rate window appears alone.
		windowLogo.SetActive (false);
		windowMain.SetActive (false);
		windowIntro.SetActive (false);
		windowSkipIntro.SetActive (false);
		windowOption.SetActive (false);
		windowRestoreOptions.SetActive (false);
		windowResetProgress.SetActive (false);
		windowQuit.SetActive (false);
		windowRate.SetActive(false);
	}

	// Try unlock the bought chapter
	public IEnumerator TryUnlockBoughtChapters() {

		// Waits one second of scaled time before reading keys and the store inventory.
		yield return new WaitForSeconds(1);

		// If the bought flag for chapter 1 exists but fails PlayerPrefsElite verification, it is
		// rewritten as a verified 0. A plain unverified value therefore never counts as bought.
		if (PlayerPrefs.HasKey("SA_boughtPacks_" + 1)) {  // not protected
			if (!PlayerPrefsElite.VerifyInt("SA_boughtPacks_" + 1, 0)) {  // it is not encrypted
				PlayerPrefsElite.SetInt("SA_boughtPacks_" + 1, 0, 0);
			}
		}

		// Only a chapter not yet marked bought is checked against the Soomla inventory. A positive
		// balance stores a verified 1 and swaps chapter 1 to its unlocked objects.
		if (PlayerPrefs.GetInt("SA_boughtPacks_" + 1, 0) == 0) {
			if (StoreInventory.GetItemBalance("chapter_1") > 0) { // chapter was bought, unlock it
				PlayerPrefsElite.SetInt("SA_boughtPacks_" + 1, 1, 0);
				chapterLocked[1].SetActive(false);
				chapterUnlocked[1].SetActive(true);
			}
		}

	}


	// Find saved game
	protected bool FindSavedGame() {

		string saveName = string.Empty;

		// SA_SAVETYPE picks the file: 1 means autosave; 0 or any other value means checkpoint.
		switch (PlayerPrefs.GetInt("SA_SAVETYPE", 0)) {
			case 0:
				saveName = "sa_checkpoint.txt";
				break;
			case 1:
				saveName = "sa_autosave.txt";
				break;
			default:  
				saveName = "sa_checkpoint.txt";
				break;
		}

		// When the ES2 file exists, the result is true only if it holds a levelID tag, which is
		// copied into continueLevelID. The reader is disposed by the using block on both paths.
		if (ES2.Exists(saveName)) {  // ES2 save system works fine
			
			using (ES2Reader reader = ES2Reader.Create(saveName)) {
				if (reader.TagExists("levelID")) {
					continueLevelID = reader.Read<int>("levelID");
				} else {
					return false;
				}
			}
			return true;
		} else {  // if ES2 doesnt work...

			// Fallback to PlayerPrefs: the saved level counts only if its key passes verification
			// and holds a level above 0.
			if (PlayerPrefsElite.VerifyInt("SA_level_saved", 0)) {
				continueLevelID = PlayerPrefs.GetInt("SA_level_saved", 0);
				
				if (continueLevelID > 0) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
	}

	// Turn off Continue Game button
	protected void TurnOffContinue() {
		continueObject.SetActive (false);
	}

	// This class is used to prepare main menu window
	void Start () {

		// The Player must be tagged "Player" in the scene. Its game objects stay hidden while the
		// menu shows.
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
		player.mainGameObjectsContainer.SetActive (false);
		SetTranslation ();

		// Get sound from player prefs and show it as slider value
		GetSoundValue();
		GetMusicValue();

		// The reset button appears only once SA_levelLastExp_1 holds a positive value.
		if (PlayerPrefs.GetInt("SA_levelLastExp_1", 0) > 0) {
			resetButton.SetActive (true);
		} else {
			resetButton.SetActive (false);
		}

		// First launch shows the logo window. Otherwise onEndMainLogoAnimation runs at once,
		// skipping the logo.
		if (PlayerPrefs.GetInt("SA_gameJustStarted", 1) == 1) {  // game started first time
			PlayerPrefs.SetInt("SA_gameJustStarted", 0);
			windowLogo.SetActive(true);
		} else {  // just an intro windows
			onEndMainLogoAnimation();
		}


	}

	//----------------------------------------------------------------------
	// UPDATE
	//----------------------------------------------------------------------
	void Update() {

		// When book is active and player pulls left or right - change book page
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if(windowIntro.activeSelf) {
				BackFromIntro();
			} else if(windowOption.activeSelf) {
				BackFromOptions();
			} else if(!myAnimation.isPlaying && windowMain.activeSelf) {
				Quit_Start();
			}
		}

		// While the time block is positive it only counts down. Otherwise the first frame of a
		// touch with the intro open records the start X, and later frames compare the drag against
		// BOOK_GESTURE_MIN.
		if (bookIsActive) {
			if (bookTouchGesture_timeBlock > 0) {
				bookTouchGesture_timeBlock -= Time.deltaTime;
			} else if (Input.touches.Length > 0 && windowIntro.activeSelf) {
				if (!bookTouchGestureEnabled) {
					bookTouchGestureEnabled = true;
					bookGestureStart_OX = Input.mousePosition.x;
				} else {
					// A positive value means a leftward drag. For example, start 900 and now 300
					// gives 600, which is above 540 and so turns to the next page, unless this is
					// the last story page.
					float currentPos_OX = bookGestureStart_OX - Input.mousePosition.x;
					if (currentPos_OX > BOOK_GESTURE_MIN) {
						if (pageCurrent != chapterPrimaryObjects.Length) {
							Book_nextPage();
						}
					} else if (currentPos_OX < -BOOK_GESTURE_MIN) {
						Book_prevPage();
					}
				}
			} else {
				// Releasing the touch clears the flag so the next touch records a fresh start
				// position.
				if (bookTouchGestureEnabled) {
					bookTouchGestureEnabled = false;
				}
			}
		}
	}

	//----------------------------------------------------------------------
	// Animations states function
	//----------------------------------------------------------------------

	// Function is called when logo animation is ended
	public void onEndMainLogoAnimation() {
		windowLogo.SetActive (false);
		// The main window is shown only if the camera is still and the rate window is closed. This
		// keeps Awake's rate window or intro flight from being covered.
		if (!myAnimation.isPlaying && !windowRate.activeSelf) {
			windowMain.SetActive (true);
		}
		MasterAudio.StartPlaylist("menuMusic");
		// Achievement sign-in runs as a coroutine on this component, with -1 as its argument.
		StartCoroutine(playerAchievements.signIn(-1));
	}


	//----------------------------------------------------------------------
	// Language system functions
	//----------------------------------------------------------------------

	// Set translation
	protected void SetTranslation() {

		// Every label is filled from the translator arrays by fixed index. This runs at Start and
		// again after each language change.
		continueText.text = player.translator.menuWords[13];
		startText.text = player.translator.menuWords[0];
		resetText.text = player.translator.menuWords[40];
		optionsText.text = player.translator.menuWords[2];
		optionsTitle.text = player.translator.menuWords[2];
		languageTitle.text = player.translator.menuWords[1];
		currentLanguage.text = player.translator.getCurrentLanguageName();
		for (int i=0;i<languageListTexts.Length;i++)
			languageListTexts[i].text = player.translator.languageNames[i];
		soundTitle.text = player.translator.menuWords[7];
		musicTitle.text = player.translator.menuWords[8];
		gyroscopeTitle.text = player.translator.menuWords[6];
		defaultText.text = player.translator.menuWords[9];
		skipText_title.text = player.translator.menuWords[4];
		skipText.text = player.translator.menuWords[5];

		defaultOptionsText_title.text = player.translator.menuWords[10];
		defaultOptionsText.text = player.translator.menuWords[11];

		resetProgress_title.text = player.translator.menuWords[40];
		resetProgress_Text.text = player.translator.menuWords[41];

		quitText_title.text = player.translator.menuWords[3];
		quitText.text = player.translator.menuWords[72];

		// Chapter titles
		chapterTitles[0].text = "Ecce Umbra";
		chapterTitles[1].text = "Avaritia";
		chapterTitles[2].text = "Infernum in Terra";
		chapterMainTitles[0].text = player.translator.systemWords[24];
		// Main titles after the first are a translated word plus the index, so index 2 reads
		// "<word> 2".
		for (int i = 1; i < chapterMainTitles.Length; ++i) {
			chapterMainTitles[i].text = player.translator.systemWords[25] + " " + i;
		}
		chapterCommingSoon.text = player.translator.systemWords[28];

		// Rate window
		rateText_Title.text = player.translator.menuWords[77];
		rateText_RateButton.text = player.translator.menuWords[78];
		rateText_LaterButton.text = player.translator.menuWords[79];
		rateText_NeverButton.text = player.translator.menuWords[80];

		// Refreshed here as well because the gyroscope state text is also a translated word.
		GetGyroscopeValue();
	}

	//----------------------------------------------------------------------
	// MENU FUNCTIONS
	//----------------------------------------------------------------------

	// [BUTTON] Call to continue game
	public void ContinueGame() {

		// The save is looked up again at click time. If it has disappeared, the button is hidden
		// instead of loading.
		if (FindSavedGame()) {
			levelToLoad = continueLevelID;

			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Continue", levelToLoad);
			}
			StartLevel();
		} else {
			TurnOffContinue();
		}
	}

	// [BUTTON] Start game (load intro)
	public void StartIntro(int levelToLoad) {
		// Starts the background IAB service once per visit to the book. BackFromIntro and
		// StartLevel stop it.
		if (!shopIsOpenedInBG) {
			shopIsOpenedInBG = true;
			SoomlaStore.StartIabServiceInBg();
		}

		// Clicks are ignored while the camera clip plays, so the forward and backward flights
		// cannot overlap.
		if (!myAnimation.isPlaying) {
			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Start", 0);
			}
			// The parameter shadows the field, hence the this. prefix.
			this.levelToLoad = levelToLoad;

			windowMain.SetActive(false);

			// Plays the clip forward at half speed from 2% in. BackFromIntro plays the same clip
			// backward from 98%, and animationForward tells Intro_animationComplete which way it
			// ran.
			myAnimation["movecamera_tobook"].speed = 0.5f;
			myAnimation["movecamera_tobook"].normalizedTime = 0.02f;
			myAnimation.Play("movecamera_tobook");

			animationForward = true;

			// The book is looked up by object name on every call. The scene must contain
			// "Book_Level1" with both components.
			GameObject findBook = GameObject.Find("Book_Level1");
			bookObject = findBook.GetComponent<MegaBookBuilder>();
			bookAnimations = findBook.GetComponent<BookAnimations>();
			bookAnimations.TurnOffAllObjects();


			PlayButtonSound();
		}
	}

	// [CALLBACK FUNCTION] Call when animation is ended
	public void Intro_animationComplete() {
		// Called when the camera clip ends. After the forward flight it enables book input and
		// reads the current page and page count; after the backward flight it only shows the main
		// window.
		if (animationForward) {
			bookIsActive = true;
			bookTouchGestureEnabled = false;
			pageCurrent = bookObject.GetCurrentPage();
			pageCount = bookObject.pages.Count;
			windowIntro.SetActive(true);

			// Open book on last exp page if we should continue game and not load from the beginning
			if (PlayerPrefs.GetInt("SA_levelLastExp_" + 3, 0) > 0) {
				Book_nextPage(2);
			} else {
				Book_nextPage();
			}
		} else {
			windowMain.SetActive (true);
		}
	}

	// [BUTTON] Back from main menu intro
	public void BackFromIntro() {

		if (shopIsOpenedInBG) {
			shopIsOpenedInBG = false;
			SoomlaStore.StopIabServiceInBg();
		}


		if (!myAnimation.isPlaying) {
			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Back to Main Window from Intro", 0);
			}


			PlayButtonSound();

			// Snaps the book back to page 0 with the fast turn time, hides the first page's
			// animation and all book objects, then reverses the camera.
			bookObject.SetTurnTime(TIME_TO_PAGE_ANIMATION_BACKWARD);
			pageCurrent = 0;
			bookObject.SetPage(pageCurrent, false);

			bookAnimations.PlayHideAnimation(1);
			bookAnimations.TurnOffAllObjects();

			windowIntro.SetActive (false);

			myAnimation["movecamera_tobook"].speed = -0.5f;
			myAnimation["movecamera_tobook"].normalizedTime = 0.98f;
			myAnimation.Play("movecamera_tobook");

			bookIsActive = false;
			bookTouchGestureEnabled = false;
			animationForward = false;

		}
	}

	// [BUTTON] Animate next page
	public void Book_nextPage(int pagesCount = 1, bool ignoreStartingLevel = false) {
		bookTouchGestureEnabled = false;
		bookTouchGesture_timeBlock = 0.5f;

		// The target page. For example, from page 0 with pagesCount 2 it is page 2.
		int newPageID = pageCurrent + pagesCount;
		for (int i = 0; i < chapterPrimaryObjects.Length; i++) {
			chapterPrimaryObjects[i].SetActive(false);
		}

		// Start level if comes to the book last page
		if (!ignoreStartingLevel && newPageID == CHAPTER_1_BOOK_START || newPageID == pageCount) {
			StartLevel();
		} else {
			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Next page", pageCurrent + 1);
			}

			PlayBookSound();

			bookObject.SetTurnTime(TIME_TO_PAGE_ANIMATION_FORWARD);
			bookObject.SetPage(newPageID, false);

			// Turnoff animations
			for (int i = pageCurrent; i < newPageID; i++) {
				bookAnimations.PlayHideAnimation(i);
			}

			pageCurrent = newPageID;

			// Play animation
			bookAnimations.PlayShowAnimation(pageCurrent);
		}

		// Pages up to chapterPrimaryObjects.Length are story and chapter pages. There the Skip
		// button stays hidden, Next is hidden on the last one, and the chapter's objects appear
		// after a one-second delay. Later pages show both buttons.
		if (pageCurrent <= chapterPrimaryObjects.Length) {  // we cant skip the story :)
			StartCoroutine(OpenPrimaryButtons());
			introSkipButton.SetActive(false);

			if (pageCurrent == chapterPrimaryObjects.Length) {
				introNextButton.SetActive(false);
			}  else {
				introNextButton.SetActive(true);
			}
		} else {
			introSkipButton.SetActive(true);
			introNextButton.SetActive(true);
		}
	}

	/// <summary>
	/// Parameterless wrapper for UI button events, which call Book_nextPage with its defaults.
	/// </summary>
	public void Book_nextPage_button() {
		Book_nextPage();
	}
	// [BUTTON] Animate prev page
	public void Book_prevPage(int pagesCount = 1) {
		bookTouchGestureEnabled = false;
		bookTouchGesture_timeBlock = 0.5f;

		int newPageID;

		// A single step back from page Length + 1 goes back two pages; any other request goes back
		// pagesCount pages.
		if (pagesCount == 1) {
			if (pageCurrent == (chapterPrimaryObjects.Length + 1)) {
				newPageID = pageCurrent - 2;
			} else {
				newPageID = pageCurrent - pagesCount;
			}
		} else {
			newPageID = pageCurrent - pagesCount;
		}

		// Fixed remaps applied after the step: a target of 3 becomes 1, and a target of 9 becomes
		// 2.
		if (newPageID == 3) {
			newPageID = 1;
		} else if (newPageID == 9) {
			newPageID = 2;
		}

		// A target of 0 or below leaves the book through BackFromIntro. Otherwise every page from
		// the current one down to just above the target has its animation hidden.
		if (newPageID > 0) {  // Animate prev page
			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Prev page", pageCurrent - 1);
			}

			bookObject.SetTurnTime(TIME_TO_PAGE_ANIMATION_BACKWARD);
			bookObject.SetPage(newPageID, false);
			// Set animation
			for (int i = pageCurrent; i > newPageID; i--) {
				bookAnimations.PlayHideAnimation(i);
			}

			pageCurrent = newPageID;
			// Play animation
			bookAnimations.PlayShowAnimation(pageCurrent);

			PlayBookSound();
		} else {  // Back to the start window
			BackFromIntro();
		}

		// Chapter objects are hidden after every back turn. OpenPrimaryButtons shows the right one
		// again when the new page is within the story range.
		for (int i = 0; i < chapterPrimaryObjects.Length; i++) {
			chapterPrimaryObjects[i].SetActive(false);
		}

		if (pageCurrent <= chapterPrimaryObjects.Length) {  // we cant skip the story :)
			StartCoroutine(OpenPrimaryButtons());
			introSkipButton.SetActive(false);

			if (pageCurrent == chapterPrimaryObjects.Length) {
				introNextButton.SetActive(false);
			}  else {
				introNextButton.SetActive(true);
			}
		} else {
			introSkipButton.SetActive(true);
		}
	}

	// [BUTTON] Start skip intro
	public void SkipIntro_Start() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Skip Intro", 0);
		}
		PlayButtonSound();
		windowIntro.SetActive(false);
		windowSkipIntro.SetActive(true);
	}

	// [BUTTON] Cancel skip intro
	public void SkipIntro_Cancel() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Cancel Skip Intro", 0);
		}

		PlayButtonSound();
		windowSkipIntro.SetActive(false);
		windowIntro.SetActive(true);
	}

	// Actually start game from any level or any point
	public void StartLevel() {
		// Stops the background IAB service if the book had started it.
		if (shopIsOpenedInBG) {
			shopIsOpenedInBG = false;
			SoomlaStore.StopIabServiceInBg();
		}

		// The controller is disabled before the player's game objects are shown. Every menu window
		// and the player interface are then hidden.
		player.playerActions.playerController.enabled = false;
		player.mainGameObjectsContainer.SetActive (true);
		PlayButtonSound ();
		windowMain.SetActive (false);
		windowIntro.SetActive (false);
		windowSkipIntro.SetActive (false);
		windowOption.SetActive (false);
		windowRestoreOptions.SetActive (false);
		windowResetProgress.SetActive (false);
		windowQuit.SetActive (false);
		windowRate.SetActive (false);
		player.playerInterface.turnOffWholeInterface ();
		// The menu's AudioListener is turned off before the level loads.
		gameObject.GetComponent<AudioListener> ().enabled = false;

		// LoadLevel runs as a coroutine owned by this menu component.
		StartCoroutine (player.LoadLevel (levelToLoad));
	}

	// Disable drop downs lists to show
	public void DisableOptionLists() {
		// The language list at index 0 is the only drop-down list.
		selectLists[SELECTLIST_LANGUAGE].SetActive(false);
	}

	// [BUTTON] Start options window
	public void StartOptions() {
		if (!myAnimation.isPlaying) {
			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Options", 0);
			}
			windowMain.SetActive (false);
			windowOption.SetActive (true);
			DisableOptionLists();
			PlayButtonSound();
		}
	}

	// [BUTTON] Language settings drop down list
	public void OpenLanguageList() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons - windowOptions", "Open List", "Open Language List", 0);
		}
		PlayButtonSound ();
		// The list's state is read before all lists are closed, so the button toggles it.
		bool isListOpen = selectLists[SELECTLIST_LANGUAGE].activeSelf;
		DisableOptionLists();
		selectLists[SELECTLIST_LANGUAGE].SetActive(!isListOpen);
	}

	// Select language and set translation
	public void SelectLanguage(int languageID) {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Select language", languageID);
		}
		PlayButtonSound();
		// Changes the language and then relabels the whole menu.
		player.translator.SetLanguage(languageID);
		SetTranslation();
		selectLists[SELECTLIST_LANGUAGE].SetActive(false);
	}

	// Get sound value
	protected void GetSoundValue() {
		// Sound defaults to 0.7. The slider change is stored to PlayerPrefs only when leaving
		// options through BackFromOptions.
		float soundValue = PlayerPrefs.GetFloat("SA_SoundValue", 0.7f);
		soundSlider.value = soundValue;
		MasterAudio.MasterVolumeLevel = soundValue;
	}

	// Change sound value
	public void OnChangeSound() {
        MasterAudio.MasterVolumeLevel = soundSlider.value;
    }

	// Get music value
	protected void GetMusicValue() {
		float musicValue = PlayerPrefs.GetFloat("SA_MusicValue", 0.3f);
		musicSlider.value = musicValue;
		// Playlist volume is half the slider value, so the default 0.3 gives 0.15.
		MasterAudio.PlaylistMasterVolume = 0.5f * (musicValue);
	}

	// [BUTTON] Change music value
	public void OnChangeMusic() {
        MasterAudio.PlaylistMasterVolume = 0.5f * (musicSlider.value);
    }

	// Get gyroscope value and show it in text
	protected void GetGyroscopeValue() {
		// A status of 1, the default, means the gyroscope is on: white button and the "on" word.
		// Any other value shows red and the "off" word.
		int gyroscopeStatus = PlayerPrefs.GetInt("SA_DefaultGyroscopeStatus", 1);

		if (gyroscopeStatus == 1) {
			gyroscopeValue.text = player.translator.systemWords[15];
			gyroscopeColorButton.color = Color.white;
		} else {
			gyroscopeValue.text = player.translator.systemWords[16];
			gyroscopeColorButton.color = Color.red;
		}
	}

	// [BUTTON] Change gyroscope value
	public void ChangeGyroscope(bool playSoundEffect = false) {
		if (playSoundEffect) {
			PlayButtonSound();
		}

		// Flips the stored status, Input.gyro.enabled and the label together, so all three stay
		// consistent.
		int gyroscopeStatus = PlayerPrefs.GetInt("SA_DefaultGyroscopeStatus", 1);

		if (gyroscopeStatus == 1) {
			Input.gyro.enabled = false;
			PlayerPrefs.SetInt("SA_DefaultGyroscopeStatus", 0);

			gyroscopeValue.text = player.translator.systemWords[16];
			gyroscopeColorButton.color = Color.red;
		} else {
			Input.gyro.enabled = true;
			PlayerPrefs.SetInt("SA_DefaultGyroscopeStatus", 1);

			gyroscopeValue.text = player.translator.systemWords[15];
			gyroscopeColorButton.color = Color.white;
		}
	}

	// [BUTTON] Start restoring default settings (show window)
	public void RestoreDefaultSettings_Start() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Restore default options", 0);
		}
		PlayButtonSound(); 
		windowOption.SetActive (false);
		windowRestoreOptions.SetActive (true);
	}

	// [BUTTON] Cancel restoring default settings (hide window)
	public void RestoreDefaultSettings_Cancel() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Cancel Restore default options", 0);
		}

		PlayButtonSound ();
		windowRestoreOptions.SetActive (false);
		windowOption.SetActive (true);
	}

	// Restore default settings
	public void RestoreDefaultSettings() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Accept Restore default options", 0);
		}
		PlayButtonSound ();
		// Writes each default straight to PlayerPrefs and the live mixer: English, sound 0.7,
		// music 0.3 (playlist volume 0.15).
		SelectLanguage (Translator.ENGLISH);

		// Sound
		PlayerPrefs.SetFloat("SA_SoundValue", 0.7f);
		soundSlider.value = 0.7f;
		MasterAudio.MasterVolumeLevel = 0.7f;

		// Music
		PlayerPrefs.SetFloat("SA_MusicValue", 0.3f);
		musicSlider.value = 0.3f;
		MasterAudio.PlaylistMasterVolume = 0.3f * 0.5f;

		// Gyro
		if (PlayerPrefs.GetInt("SA_DefaultGyroscopeStatus", 1) == 0) {
			ChangeGyroscope();
		}

		// Reuses the cancel handler to return to options. This also logs a cancel event and plays
		// the click sound.
		RestoreDefaultSettings_Cancel ();
	}

	// [BUTTON] Back from options
	public void BackFromOptions() {
        if (!myAnimation.isPlaying) {
			if (googleAnalytics) {
				googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Back To Main Menu from Options", 0);
			}
			PlayButtonSound();
			// Slider values are saved here on leaving options, not as they change.
			PlayerPrefs.SetFloat("SA_SoundValue", soundSlider.value);
			PlayerPrefs.SetFloat("SA_MusicValue", musicSlider.value);
			windowOption.SetActive(false);
			windowMain.SetActive(true);
        }
    }

	// [BUTTON] Start resetting progress
	public void ResetProgress_Start() {
        if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Reset Progress",0);
		}
		PlayButtonSound();
		windowMain.SetActive (false);
		windowResetProgress.SetActive (true);
	}

	// [BUTTON] Cancel resetting progress
	public void ResetProgress_Cancel() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Cancel Reset Progress",0);
		}
		PlayButtonSound();
		windowResetProgress.SetActive (false);
		windowMain.SetActive (true);
    }

	// Reset saved progress
	public void ResetProgress() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Accept Reset Progress",0);
		}
		PlayButtonSound();
		// The save wipe is left to Player.ResetSaves. No window is changed here.
		player.ResetSaves ();
	}

	// [BUTTON] Start quitting game
	public void Quit_Start() {
		PlayButtonSound ();
		windowMain.SetActive (false);
		windowQuit.SetActive (true);
	}

	// [BUTTON] Cancel quitting game
	public void Quit_Cancel() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Cancel Quit",0);
		}
		PlayButtonSound ();
		windowQuit.SetActive (false);
		windowMain.SetActive (true);
	}

	// [BUTTON] Accept quitting game
	public void Quit() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Accept Quit",0);
		}
		Application.Quit ();
	}

	// Open rate window
	public void OpenRateWindow() {
        if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Open Rate Window", 0);
		}
		// Hides every other window so the rate window stands alone.
		TurnOffAllWindows();
		windowRate.SetActive(true);
    }

	// [BUTTON] Rate game
	public void RateFunc_RateGame() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Rate Game - Rate", 0);
		}
		// Marks the game as rated so Awake stops asking. It then runs the step Awake deferred:
		// reopening the book at the stored level, or the purchase check.
		PlayerPrefs.SetInt("SA_RatedGame", 1);

		int mainBookStatus = PlayerPrefs.GetInt("SA_MainBookOpenLevel", 0);

		if (mainBookStatus > 0) {
			PlayerPrefs.SetInt("SA_MainBookOpenLevel", 0);
			StartIntro(mainBookStatus);
		} else {
			StartCoroutine(TryUnlockBoughtChapters());
		}

		windowRate.SetActive(false);
		Application.OpenURL("market://details?id=com.PeldeTo.ShadowAssassin");
    }

	// [BUTTON] Ask later to rate game
	public void RateFunc_AskLater() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Rate Game - Ask Later", 0);
		}

		// Does not set SA_RatedGame, so the window appears again on the next qualifying menu load.
		int mainBookStatus = PlayerPrefs.GetInt("SA_MainBookOpenLevel", 0);
		if (mainBookStatus > 0) {
			PlayerPrefs.SetInt("SA_MainBookOpenLevel", 0);
			StartIntro(mainBookStatus);
		} else {
			StartCoroutine(TryUnlockBoughtChapters());
		}
		windowRate.SetActive(false);
    }

	// [BUTTON] Dont ask me to rate game
	public void RateFunc_DontAskAgain() {
		if (googleAnalytics) {
			googleAnalytics.LogEvent("MainMenu Buttons", "Click", "Rate Game - Dont Ask Again",0);
		}
		// Same as rating, but the store page is not opened.
		PlayerPrefs.SetInt("SA_RatedGame", 1);

		int mainBookStatus = PlayerPrefs.GetInt("SA_MainBookOpenLevel", 0);
		if (mainBookStatus > 0) {
			PlayerPrefs.SetInt("SA_MainBookOpenLevel", 0);
			StartIntro(mainBookStatus);
		} else {
			StartCoroutine(TryUnlockBoughtChapters());
		}
		windowRate.SetActive(false);
    }

	//----------------------------------------------------------------------
	// MUSIC and SOUND functions
	//----------------------------------------------------------------------

	// Play main menu button sound
	public void PlayButtonSound() {
        // Stops the mixer's playing sounds before the click sound plays.
        MasterAudio.StopMixer();
        MasterAudio.PlaySound(BUTTON_SOUND);
    }

	// Play book sound
	protected void PlayBookSound() {
	}

	// Show primary buttons
	protected IEnumerator OpenPrimaryButtons() {
		// Waits one second, then checks that the page is still a story page and the intro window
		// is still open, since the player may have moved on.
		yield return new WaitForSeconds(1f);
		if (pageCurrent <= chapterPrimaryObjects.Length) {
			if (windowIntro.activeSelf) {  // ensure that player is still on the same page
				// Chapter index is the page minus one, so page 2 shows chapter 1.
				int currentChapter = pageCurrent - 1;
				// Check boost and set chapter availablity
				if (chapterLocked[pageCurrent - 1] != null) {
					// The stored bought flag is trusted only if the key is absent or passes
					// verification. A value of 1 unlocks; anything else shows the locked objects
					// with a buy price.
					if (!PlayerPrefs.HasKey("SA_boughtPacks_" + currentChapter) || PlayerPrefsElite.VerifyInt("SA_boughtPacks_" + currentChapter, 0)) {  // not protected or verified packs
						if (PlayerPrefs.GetInt("SA_boughtPacks_" + currentChapter, 0) == 1) {
							chapterLocked[currentChapter].SetActive(false);
							chapterUnlocked[currentChapter].SetActive(true);
						} else {
							// chapter is not bought
							chapterLocked[currentChapter].SetActive(true);
							chapterUnlocked[currentChapter].SetActive(false);

							// try s set chapter price
							PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId("chapter_1");
							MarketItem mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
							if (mi != null && mi.MarketPriceAndCurrency != string.Empty) {
								chapterPrice = mi.MarketPriceAndCurrency;
							}

							chapterBuyText[currentChapter].text = player.translator.systemWords[27] + " " + chapterPrice;
							chapterSaleText[currentChapter].text = player.translator.systemWords[30];
						}
					} else {
						// value is not verified, lock a chapter
						chapterLocked[currentChapter].SetActive(true);
						chapterUnlocked[currentChapter].SetActive(false);

						// try s set chapter price
						PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId("chapter_1");
						MarketItem mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
						if (mi != null && mi.MarketPriceAndCurrency != string.Empty) {
							chapterPrice = mi.MarketPriceAndCurrency;
						}

						chapterBuyText[currentChapter].text = player.translator.systemWords[27] + " " + chapterPrice;
						chapterSaleText[currentChapter].text = player.translator.systemWords[30];
					}
				} else {
					chapterUnlocked[currentChapter].SetActive(true);
				}

				// Shows the chapter's objects in either case.
				chapterPrimaryObjects[currentChapter].SetActive(true);
			}
		}
	}

	// Try buy a chapter
	public void TryBuyChapter(int chapterID) {
		// Acts only while the chapter is not marked bought. If Soomla is not initialized, the
		// scene's ClearVariablesScene is asked to initialize the store.
		if (PlayerPrefs.GetInt("SA_boughtPacks_" + chapterID, 0) == 0) { // if chapter wasnt bought yet
			if (googleAnalytics) {
				googleAnalytics.LogEvent("Buy Action", "Click", "Buy chapter " + chapterID, 0);
			}
			if (!SoomlaStore.Initialized) {
				ClearVariablesScene findInitObject = FindObjectOfType<ClearVariablesScene>();
				if (findInitObject) {
					findInitObject.InitializeStore();
				}
			}

			bool tryToBuyItem = true;
			switch (chapterID) {
				case 1: 
					// For chapter 1, an item already owned in the inventory is unlocked without a
					// purchase.
					if (StoreInventory.GetItemBalance("chapter_1") > 0) { // chapter was bought, unlock it
						PlayerPrefsElite.SetInt("SA_boughtPacks_" + 1, 1, 0);
						chapterLocked[1].SetActive(false);
						chapterUnlocked[1].SetActive(true);
						tryToBuyItem = false;
					}
				break;
			}
			// Otherwise a purchase of "chapter_1" is started, and the unlock check runs one second
			// later.
			if (tryToBuyItem) {
				StoreInventory.BuyItem("chapter_1");
				StartCoroutine(TryUnlockBoughtChapters());
			}
		}

	}

	// Open the achievements list
	public void OpenAchievementsWindow() {
		// Delegates to the shared achievements instance from Awake.
		playerAchievements.OpenAchievementsWindow();        
    }

	// Reset book variables on chaning resolution
	protected void onChangeResolution() {
        // Called from Awake; half the current screen width in pixels.
        BOOK_GESTURE_MIN = Screen.width / 2f;
    }
}
