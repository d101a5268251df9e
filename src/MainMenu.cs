using UnityEngine;
using System.Collections;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames.BasicApi;

/// <summary>
/// Main menu.
/// </summary>
public class MainMenu : MonoBehaviour
{

	/// <summary>
	/// The load button.
	/// </summary>
	public GameObject loadButton;

	/// <summary>
	/// The lang button.
	/// </summary>
	public GameObject langButton;

	/// <summary>
	/// The text button from load.
	/// </summary>
	public Text buttonText;

	/// <summary>
	/// The async.
	/// </summary>
	AsyncOperation async;

	/// <summary>
	/// Is loading game.
	/// </summary>
	bool isLoading;

	/// <summary>
	/// The progress image background.
	/// </summary>
	public GameObject progressImageBg;

	/// <summary>
	/// The progress image.
	/// </summary>
	public Image progressImage;

	/// <summary>
	/// The progress value.
	/// </summary>
	public Text progressValue;

	// For save state
	int saveScore;
	float sens;

	/// <summary>
	/// The flags.
	/// </summary>
	public Sprite[] flags;
	int languageIndex;
	int _Hook;
	int _HookState;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		progressImageBg.SetActive (false);
		progressImage.fillAmount = 0;
		progressValue.text = string.Empty;
		loadButton.SetActive (true);
		langButton.SetActive (true);
		// A "Builds" key marks stale saves: every stored value but Score and SensetivityValue is
		// deleted and flushed before Start reads anything.
		if (ProtectedPrefs.HasKey ("Builds")) {
			if (ProtectedPrefs.GetInt ("Score") > 0) {
				saveScore = ProtectedPrefs.GetInt ("Score");
			} else {
				saveScore = 0;
			}
			// A stored sensitivity of 0 or below falls back to 0.35, the same default PlayerStats
			// uses.
			if (ProtectedPrefs.GetFloat("SensetivityValue") > 0){
				sens = ProtectedPrefs.GetFloat("SensetivityValue");
			} else {
				sens = 0.35f;
			}
			ProtectedPrefs.DeleteAll ();
			ProtectedPrefs.SetInt ("Score", saveScore);
			ProtectedPrefs.SetFloat ("SensetivityValue", sens);
			ProtectedPrefs.Save ();
		}
	}  

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		Time.timeScale = 1;
		// A "Hook" of 0 or below means no game in progress. Only Score, AutoHook and
		// SensetivityValue are kept, and everything else is cleared so the next game starts fresh.
		_Hook = ProtectedPrefs.GetInt ("Hook");
		if (_Hook <= 0) {
			if (ProtectedPrefs.GetInt ("Score") > 0) {
				saveScore = ProtectedPrefs.GetInt ("Score");
			} else {
				saveScore = 0;
			}
			if (ProtectedPrefs.GetFloat("SensetivityValue") > 0){
				sens = ProtectedPrefs.GetFloat("SensetivityValue");
			} else {
				sens = 0.35f;
			}
			// AutoHook is normalised to 0 or 1 before being written back.
			if (ProtectedPrefs.GetInt ("AutoHook") > 0) {
				_HookState = 1;
			} else {
				_HookState = 0;
			}
			// DeleteAll must run before the SetInt/SetFloat calls, or they would be wiped too. A
			// saved "Language" is written back, so the device language is picked only without one.
			bool hasLanguage = ProtectedPrefs.HasKey ("Language");
			languageIndex = ProtectedPrefs.GetInt ("Language");
			ProtectedPrefs.DeleteAll();
			if (hasLanguage) ProtectedPrefs.SetInt("Language", languageIndex);
			ProtectedPrefs.SetInt("Score",saveScore);
			ProtectedPrefs.SetInt("AutoHook",_HookState);
			ProtectedPrefs.SetFloat("SensetivityValue",sens);
		}

		// A saved language wins. Otherwise the device language maps to an index 0–8 that matches
		// the UpdateLanguage cases. Belarusian, Russian and Bulgarian share index 6, and anything
		// unlisted gets English.
		if (ProtectedPrefs.HasKey ("Language")) {
			languageIndex = ProtectedPrefs.GetInt ("Language");
		} else {
			switch (Application.systemLanguage) {

			case SystemLanguage.English:
				languageIndex = 0;
				break;
			case SystemLanguage.German:
				languageIndex = 1;
				break;
			case SystemLanguage.Belarusian:
				languageIndex = 6;
				break;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				languageIndex = 2;
				break;
			case SystemLanguage.French:
				languageIndex = 4;
				break;
			case SystemLanguage.Portuguese:
				languageIndex = 3;
				break;
			case SystemLanguage.Russian:
				languageIndex = 6;
				break;
			case SystemLanguage.Ukrainian:
				languageIndex = 5;
				break;
			case SystemLanguage.Spanish:
				languageIndex = 7;
				break;
			case SystemLanguage.Bulgarian:
				languageIndex = 6;
				break;
			case SystemLanguage.Turkish:
				languageIndex = 8;
				break;
			default:
				languageIndex = 0;
				break;
			}
		}
		// flags needs at least 9 sprites, in the same order as the UpdateLanguage cases.
		langButton.GetComponent<Image>().sprite = flags[languageIndex];
		UpdateLanguage ();
	}  

	/// <summary>
	/// Load this instance.
	/// </summary>
	public void Load ()
	{
		StartCoroutine (LoadGame());
	} 

	/// <summary>
	/// For fix occurrences of an error in the load scene
	/// </summary>
	public void FixPos()
	{
		// Only X is checked; Y and Z are deleted with it as a set.
		if (ProtectedPrefs.HasKey ("PlayerPosX")) {
			ProtectedPrefs.DeleteKey ("PlayerPosX");
			ProtectedPrefs.DeleteKey ("PlayerPosY");
			ProtectedPrefs.DeleteKey ("PlayerPosZ");
		}
	}

	/// <summary>
	/// Loads the game.
	/// </summary>
	IEnumerator LoadGame ()
	{
		Debug.Log ("Loading... ");
		buttonText.text = string.Empty;
		// Hiding the buttons first stops Load from being pressed again while the scene loads.
		loadButton.SetActive (false);
		langButton.SetActive (false);
		progressImageBg.SetActive (true);
		async = SceneManager.LoadSceneAsync (1);
		while (!async.isDone) {
			// Progress 0.456 shows "46%", because {0:0} rounds to a whole number.
			progressValue.text = string.Format ("{0:0}%", async.progress * 100);
			progressImage.fillAmount = async.progress;
			yield return null;
		}
		Debug.Log ("Loading complete");
		isLoading = false;
		yield return async;
	} 

	void Update ()
	{
		// Social.Active must be the Play Games platform here, or the cast below throws.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
			// Sign out of the game services on quit
			((PlayGamesPlatform)Social.Active).SignOut ();
		}
	} 

	/// <summary>
	/// Changes the language.
	/// </summary>
	public void ChangeLanguage ()
	{
		languageIndex++;
		// Stepping past 8 wraps back to 0, so the index always stays within flags and the
		// UpdateLanguage cases.
		if (languageIndex < 0 || languageIndex > 8) {
			languageIndex = 0;
		}
		langButton.GetComponent<Image>().sprite = flags[languageIndex];
		UpdateLanguage ();

	}

	/// <summary>
	/// Updates the language.
	/// </summary>
	void UpdateLanguage ()
	{
		switch (languageIndex) {

		case 0:
			// English
			Localization.SetLanguage ("EN");
			break;
		case 1:
			// German
			Localization.SetLanguage ("DE");
			break;
		case 2:
			// Chinese
			Localization.SetLanguage ("CN");
			break;
		case 3:
			// Portuguese
			Localization.SetLanguage ("PT");
			break;
		case 4:
			// French
			Localization.SetLanguage ("FR");
			break;
		case 5:
			// Ukrainian
			Localization.SetLanguage ("UA");
			break;
		case 6:
			// Russian
			Localization.SetLanguage ("RU");
			break;
		case 7:
			// Spanish
			Localization.SetLanguage ("SP");
			break;
		case 8:
			// Turkish
			Localization.SetLanguage ("TR");
			break;
		default:
			// English
			Localization.SetLanguage ("EN");
			break;
		}
		// A positive "Hook" means a saved game exists, so the button offers to load it instead of
		// starting new.
		if (_Hook>0) {
			buttonText.text=Localization.GetText("LoadGame");
		} else {
			buttonText.text=Localization.GetText("NewGame");
		}
	}

	public void GoCommunity()
	{
		Application.OpenURL ("https://www.facebook.com/groups/000000000000000/");
	}

}
