using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Player stats.
/// </summary>
public class PlayerStats : MonoBehaviour
{

	/// <summary>
	/// How much health the player has left.
	/// </summary>
	[HideInInspector]
	public float
		currentHealth;

	/// <summary>
	/// Current hungry.
	/// </summary>
	[HideInInspector]
	public float
		currentHungry;

	/// <summary>
	/// Current thirst.
	/// </summary>
	[HideInInspector]
	public float
		currentThirst;

	/// <summary>
	/// Current brain.
	/// </summary>
	[HideInInspector]
	public float
		currentBrain;

	/// <summary>
	/// A image of health player.
	/// </summary>
	public Image healthImage;

	/// <summary>
	/// A image of hungry player.
	/// </summary>
	public Image hungryImage;

	/// <summary>
	/// A image of thirst player.
	/// </summary>
	public Image thirstImage;

	/// <summary>
	/// A image of brain player.
	/// </summary>
	public Image brainImage;

	/// <summary>
	/// The time player on craft.
	/// </summary>
	public Text liveOnCraft;

	// timers
	/// <summary>
	/// The minutes.
	/// </summary>
	float minutes;

	/// <summary>
	/// The hours.
	/// </summary>
	float hours;

	/// <summary>
	/// The days.
	/// </summary>
	float days;

	/// <summary>
	/// Never assigned, so it stays 0: the lower bound for all four stats.
	/// </summary>
	float minValue;

	// Timers
	float timerH, timerT, timerL, timerB;

	/// <summary>
	/// The power health. Hp decrease rate when hungry or thirsty.
	/// </summary>
	public float powerHealth = 3.5f;

	/// <summary>
	/// The power hungry. Starvation Rate
	/// </summary>
	public float powerHungry = 1.5f;

	/// <summary>
	/// The power thirst. Thirst rate.
	/// </summary>
	public float powerThirst = 1.8f;

	/// <summary>
	/// The power brain. Limited brain rate.
	/// </summary>
	public float powerBrain = 0.1f;

	/// <summary>
	/// Timeframe
	/// </summary>
	[Range (1, 180)]
	public
	float
		time = 1;

	/// <summary>
	/// The maximum value of health, hungry, thirst.
	/// </summary>
	float maxValue = 100;

	/// <summary>
	/// The game over.
	/// </summary>
	[HideInInspector]
	public bool
		gameOver;

	/// <summary>
	/// The go panel.
	/// </summary>
	public GameObject goPanel;

	/// <summary>
	/// The animator.
	/// </summary>
	Animator animator;

	SkyManager skm;
	int _score;
	int hookState;

	public Slider sensetiveSlider;
	Camera mCamera;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		animator = goPanel.GetComponent<Animator> ();
		skm = GameObject.FindGameObjectWithTag ("SkyManager")
			.GetComponent<SkyManager> ();
		mCamera = GameObject.FindGameObjectWithTag("MainCamera")
			.GetComponent<Camera>();
		// The previous best score is kept so SendScore can report whichever is higher.
		if (ProtectedPrefs.GetInt ("Score") > 0) {
			_score = ProtectedPrefs.GetInt ("Score");
		} else {
			_score = 0;
		}
		// A missing or non-positive sensitivity is replaced by 0.35 and written back.
		if (ProtectedPrefs.GetFloat("SensetivityValue") > 0){
			sensetiveSlider.value=ProtectedPrefs.GetFloat("SensetivityValue");
		} else {
			sensetiveSlider.value=0.35f;
			ProtectedPrefs.SetFloat("SensetivityValue",0.35f);
		}
	} 

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		gameOver = false;
		goPanel.SetActive (false);
		timerH = timerT = timerL = timerB = 0;
		liveOnCraft.text = string.Empty;
		// Health above 0 means a game in progress. GameOver deletes "Health", so the run after a
		// death starts at 100 on every stat.
		if (ProtectedPrefs.GetFloat ("Health") > 0) {
			// continue the saved game
			currentHealth = ProtectedPrefs.GetFloat ("Health");
			currentHungry = ProtectedPrefs.GetFloat ("Hungry");
			currentThirst = ProtectedPrefs.GetFloat ("Thirst");
			currentBrain = ProtectedPrefs.GetFloat ("Brain");
		} else {
			// first time
			currentHealth = currentHungry = currentThirst = currentBrain = maxValue;
		}
		hungryImage.fillAmount = currentHungry / maxValue;
		thirstImage.fillAmount = currentThirst / maxValue;
		healthImage.fillAmount = currentHealth / maxValue;
		brainImage.fillAmount = currentBrain / maxValue;
	} 

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy ()
	{
		// After game over nothing is saved, so the prefs cleared by GameOver stay cleared.
		if (!gameOver) {
			ProtectedPrefs.SetFloat ("Health", currentHealth);
			ProtectedPrefs.SetFloat ("Hungry", currentHungry);
			ProtectedPrefs.SetFloat ("Thirst", currentThirst);
			ProtectedPrefs.SetFloat ("Brain", currentBrain);
		}
		ProtectedPrefs.SetFloat("SensetivityValue",sensetiveSlider.value);
	}  

	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	void OnApplicationQuit ()
	{
		if (!gameOver) {
			ProtectedPrefs.SetFloat ("Health", currentHealth);
			ProtectedPrefs.SetFloat ("Hungry", currentHungry);
			ProtectedPrefs.SetFloat ("Thirst", currentThirst);
			ProtectedPrefs.SetFloat ("Brain", currentBrain);
			ProtectedPrefs.Save ();
		}
		ProtectedPrefs.SetFloat("SensetivityValue",sensetiveSlider.value);
	}

	/// <summary>
	/// Raises the application pause event for android only.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause (bool pauseStatus)
	{
		// A paused mobile app may be killed without OnApplicationQuit, so the state is saved and
		// flushed here.
		if (pauseStatus && !gameOver) {
			ProtectedPrefs.SetFloat ("Health", currentHealth);
			ProtectedPrefs.SetFloat ("Hungry", currentHungry);
			ProtectedPrefs.SetFloat ("Thirst", currentThirst);
			ProtectedPrefs.SetFloat ("Brain", currentBrain);
			ProtectedPrefs.SetFloat("SensetivityValue",sensetiveSlider.value);
			ProtectedPrefs.Save ();
		}
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	void LateUpdate ()
	{
		// Clamping first keeps regeneration and the drains below working on values in 0..100.
		if (currentHealth < minValue) {
			currentHealth = minValue;
		} else if (currentHealth > maxValue) {
			currentHealth = maxValue;
		}
		if (currentHungry < minValue) {
			currentHungry = minValue;
		} else if (currentHungry > maxValue) {
			currentHungry = maxValue;
		}
		if (currentThirst < minValue) {
			currentThirst = minValue;
		} else if (currentThirst > maxValue) {
			currentThirst = maxValue;
		}
		if (currentBrain < minValue) {
			currentBrain = minValue;
		} else if (currentBrain > maxValue) {
			currentBrain = maxValue;
		}

		// Health upgrade
		if (currentHealth < maxValue && currentHealth > minValue && currentHungry >= 90 && currentThirst >= 90) {
			currentHealth += Time.deltaTime;
		}

		// For gameOver 
		if (currentHealth <= 0 || transform.position.y < -4) {
			if (!gameOver) {
				gameOver = true;
				goPanel.SetActive (true);
				animator.Play ("gameOver");
				// send the score to leaderboard
				SendScore ();
				StartCoroutine (GameOver ());
			}
		}

		// For Hungry bar

		if (currentHungry > minValue) {
			timerH += Time.deltaTime;
			// The timer resets to 0 rather than subtracting time. With time = 1 and powerHungry =
			// 1.5, hunger empties from 100 in 67 ticks, about 67 s.
			if (timerH >= time)  {
				timerH = 0;
				currentHungry -= powerHungry;
			}
			hungryImage.fillAmount = currentHungry / maxValue;
		}       

		// For drink bar

		if (currentThirst > minValue) {
			timerT += Time.deltaTime;
			if (timerT >= time) {
				timerT = 0;
				// With time = 1 and powerThirst = 1.8, thirst empties in 56 ticks.
				currentThirst -= powerThirst;
			}
			thirstImage.fillAmount = currentThirst / maxValue;

		}

		// For brain bar

		if (currentBrain > minValue) {
			timerB += Time.deltaTime;
			if (timerB >= time) {
				timerB = 0;
				currentBrain -= powerBrain;
			}
			// Lerp with deltaTime moves the field of view a fraction of the remaining gap each
			// frame: toward 120 at brain 10 or below, and back toward 65 above it.
			if (currentBrain <= 10 && mCamera.fieldOfView<120) {
				mCamera.fieldOfView=Mathf.Lerp(mCamera.fieldOfView,120,Time.deltaTime);
			} else if (currentBrain>10 && mCamera.fieldOfView>65) {
				mCamera.fieldOfView=Mathf.Lerp(mCamera.fieldOfView,65,Time.deltaTime);
			}
			brainImage.fillAmount = currentBrain / maxValue;
		}

		// For health bar from Hungry And Thirst

		if (currentHealth > minValue) {  
			// Health drains when either hunger or thirst is at 5 or below, on half the timeframe.
			// With time = 1 that is 3.5 every 0.5 s, so 100 health lasts about 15 s.
			if (currentThirst <=5 || currentHungry <=5) { 
				timerL += Time.deltaTime;
				if (timerL >= time / 2){
					timerL = 0;   
					currentHealth-=powerHealth;
				}
			}
		}       

		// This is updated every frame because regeneration and clamping change health outside the
		// drain branch.
		healthImage.fillAmount = currentHealth / maxValue;           
	}  

	/// <summary>
	/// Games the over.
	/// </summary>
	IEnumerator GameOver ()
	{
		// The casts truncate playtime before dividing. For example, playtime 50 gives 2-D and 2-H.
		days =(int)skm.playtime / 24 % 365;
		hours = (int)skm.playtime % 24;
		minutes = skm.playtime / 0.0167f % 60;
		liveOnCraft.text =string.Format ("{0} {1} {2:0} {3:0} {4:00}", Localization.GetText ("Lived"),
			Mathf.FloorToInt (skm.playtime / 8760f) +"-Y",days+"-D", hours+"-H",(int) minutes +"-MIN");
		// For save data
		string lng = Localization.GetLanguage ();
		// AutoHook is normalised to 0 or 1 and kept across the wipe, like Score and sensitivity.
		if (ProtectedPrefs.GetInt ("AutoHook") > 0) {
			hookState = 1;
		} else {
			hookState = 0;
		}
		// For reload data
		ProtectedPrefs.DeleteAll();
		ProtectedPrefs.SetInt("Score",Mathf.Max(_score, (int)(skm.playtime / 0.0167f)));
		ProtectedPrefs.SetFloat("SensetivityValue",sensetiveSlider.value);
		ProtectedPrefs.SetInt("AutoHook",hookState);
		// Save data
		Localization.SetLanguage (lng);
		Localization.SaveLanguage ();
		// For open main menu in 7 second.
		yield return new WaitForSeconds (7f);
		SceneManager.LoadScene (0);
	}  

	/// <summary>
	/// Sensetive change.
	/// </summary>
	public void SensetiveChange()
	{
		MouseLook.Sensitivity = sensetiveSlider.value;
	}

	/// <summary>
	/// Send the score.
	/// </summary>
	public void SendScore()
	{
		// Reports whichever is higher, the stored score or this run's.
		if (_score >= skm.playtime / 0.0167f) {
			Leaderboard.ReportScore (_score);
		} else {
			Leaderboard.ReportScore ((int)(skm.playtime / 0.0167f));
		}
	}

}
