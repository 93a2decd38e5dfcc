/*
 * Runs in the startup scene. It keeps itself alive across scene loads, shows a localized loading
 * label and flags that the game just started. After short delays it initializes the store and
 * loads the scene at build index 3. The store handlers it registers copy the "chapter_1" balance
 * into PlayerPrefsElite and, when a main menu object exists, into its chapter lock toggles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

public class ClearVariablesScene : MonoBehaviour {

	protected int currentLanguage;

	protected Text loadingText;

	void Start ()
	{
		// WaitForSeconds uses scaled time, so the loading coroutine would stall if the time scale
		// were left at zero.
		Time.timeScale = 1.0f;
		// Keeping this object keeps the store handlers bound to its methods alive after scene 3
		// replaces the current scene.
		DontDestroyOnLoad(this.gameObject);
		
		GameObject loadingTextObject = GameObject.Find ("LoadingText");
		// If the label object or its Text component is missing, localization is skipped, but
		// loading still goes ahead.
		if (loadingTextObject) {
			loadingText = loadingTextObject.GetComponent<Text>();
			if (loadingText) {
			    currentLanguage = Translator.ENGLISH;
			    //check player prefs first
			    if (PlayerPrefs.HasKey("SA_translatorLanguage")) {
				    // A saved language choice wins over the system language; any value
				    // but Polish falls back to English.
				    currentLanguage = PlayerPrefs.GetInt("SA_translatorLanguage", Translator.ENGLISH);
                } else {
					//if no player prefs, check system language
					switch (Application.systemLanguage) {
					    case SystemLanguage.Polish:
                            currentLanguage = Translator.POLISH;
						break;
					    default:
                            currentLanguage = Translator.ENGLISH;
						break;
					}
                }
                //set loading text
				switch (currentLanguage) {
					case Translator.POLISH:
                        loadingText.text = "Wczytywanie";
					break;
				    default:
                        loadingText.text = "Loading";
					break;
				}
			}
		}
		
		//now from main menu the game will know that it has to load main menu correctly
		PlayerPrefs.SetInt ("SA_gameJustStarted", 1);
		
		StartCoroutine(LoadingSequence());
	}
	
	/// <summary>
	/// The store initializes 0.5 s after Start, and scene 3 loads 1.0 s later, about 1.5 s in
	/// total.
	/// </summary>
	protected IEnumerator LoadingSequence()
	{
		//add little waiting time to show that game is loaded
        yield return new WaitForSeconds(0.5f);

		//initialize store
		InitializeStore();

        //add little waiting time for gauge to finish up and play last animation
        yield return new WaitForSeconds(1.0f);
		
		Application.LoadLevel(3);
	}

	public void InitializeStore () {
		// Only when both event objects exist is the store initialized and are the handlers
		// attached; otherwise neither happens.
		if (GameObject.Find ("CoreEvents") && GameObject.Find ("StoreEvents")) {
			SoomlaStore.Initialize (new SA_StoreDefinitions());
			StoreEvents.OnMarketRefund += onMarketRefund;
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
		}
	}
	
	/// <summary>
	/// Acts only on a positive "chapter_1" balance: it stores 1 and shows chapter index 1 as
	/// unlocked. A zero balance changes nothing here.
	/// </summary>
	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		MainMenu _mainMenu = null;
		GameObject _mainMenuObject = GameObject.FindGameObjectWithTag ("MainMenu");
		if (_mainMenuObject) {
			_mainMenu = _mainMenuObject.GetComponent<MainMenu>();
        }

		if (StoreInventory.GetItemBalance("chapter_1") > 0) {
			PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 1);

            if (_mainMenu) {
                _mainMenu.chapterLocked[1].SetActive(false);
                _mainMenu.chapterUnlocked[1].SetActive(true);
            }
        }
	}
	
	/// <summary>
	/// Syncs both ways from the current balance: a positive balance unlocks and stores 1, otherwise
	/// it relocks and stores 0.
	/// </summary>
	public void onMarketRefund(PurchasableVirtualItem pvi) {
		MainMenu _mainMenu = null;
		GameObject _mainMenuObject = GameObject.FindGameObjectWithTag ("MainMenu");
		if (_mainMenuObject) {
			_mainMenu = _mainMenuObject.GetComponent<MainMenu>();
		}

		if (StoreInventory.GetItemBalance("chapter_1") > 0) {
			PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 1);

			if (_mainMenu) {
				_mainMenu.chapterLocked[1].SetActive(false);
				_mainMenu.chapterUnlocked[1].SetActive(true);
			}
		} else {
			PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 0);
			
			if (_mainMenu) {
				_mainMenu.chapterLocked[1].SetActive(true);
				_mainMenu.chapterUnlocked[1].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Does the same two-way sync as a refund, run when a restore begins.
	/// </summary>
	public void onRestoreTransactionsStarted() {
		MainMenu _mainMenu = null;
		GameObject _mainMenuObject = GameObject.FindGameObjectWithTag ("MainMenu");
		if (_mainMenuObject) {
			_mainMenu = _mainMenuObject.GetComponent<MainMenu>();
		}

		if (StoreInventory.GetItemBalance("chapter_1") > 0) {
			PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 1);

			if (_mainMenu) {
				_mainMenu.chapterLocked[1].SetActive(false);
				_mainMenu.chapterUnlocked[1].SetActive(true);
			}
        } else {
			PlayerPrefsElite.SetInt ("SA_boughtPacks_1", 0);
            
			if (_mainMenu) {
				_mainMenu.chapterLocked[1].SetActive(true);
				_mainMenu.chapterUnlocked[1].SetActive(false);
			}
		}
	}
}
