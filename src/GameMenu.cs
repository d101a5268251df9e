/*
 * Drives the in-game pause menu: Awake localizes its labels and sets the auto-hook toggle from
 * ProtectedPrefs, and Start fades the screen in. The button handlers switch between the pause
 * panel and the gameplay buttons while setting the time scale. The toggle handler writes its state
 * back as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameMenu : MonoBehaviour {

   public GameObject imageEffect;
   public GameObject pausePanel;
   public GameObject buttonsPanel;
   public Toggle hookAutoToggle;
   Animator animator;
   public bool pause;
   public Text inventoryHeader, continueButton, mainmenuButton, scoresButton, sensetivity, craftsHeader, detailsButton, toolsButton, raftupButton, hookHeader, autoHookText;
   private void Awake()
	{
		pausePanel.SetActive(false);
		buttonsPanel.SetActive(true);
		imageEffect.GetComponent<Image>().enabled = true;

		animator = imageEffect.GetComponent<Animator>();
        inventoryHeader.text = Localization.GetText("Inventory");
        continueButton.text = Localization.GetText("Continue");
        mainmenuButton.text = Localization.GetText("MainMenu");
        scoresButton.text = Localization.GetText("Score");
        sensetivity.text = Localization.GetText("SensCamera");
        craftsHeader.text = Localization.GetText("Crafts");
        detailsButton.text = Localization.GetText("Details");
        toolsButton.text = Localization.GetText("Tools");
        raftupButton.text = Localization.GetText("RaftUp");
        hookHeader.text = Localization.GetText("Hook");
        autoHookText.text = Localization.GetText("AutoHook");

        // Any positive stored value turns the toggle on; zero or less turns it off.
        if (ProtectedPrefs.GetInt("AutoHook") > 0)
        {
            hookAutoToggle.isOn = true;
        }
        else
        {
            hookAutoToggle.isOn = false;
        }
    }
    // Use this for initialization
    void Start () {
		// Direction 1 plays screenFade forward; MainMenuGo reuses the clip with -1.
		animator.SetFloat("Direction", 1.0f);
		animator.Play("screenFade");
		pause = false;
		
    }
	
	public void ContinueGame()
	{
		Time.timeScale = 1.0f;
		pausePanel.SetActive(false);
		buttonsPanel.SetActive(true);
		pause = false;
	}
	
	public void PauseGame()
    {
		pausePanel.SetActive(true);
		pause = true;
		buttonsPanel.SetActive(false);
		// Slows the game almost to a halt while paused; ContinueGame and MainMenuGo restore 1.
		Time.timeScale = 0.001f;
	} 
	
	public void MainMenuGo()
	{
		Time.timeScale = 1.0f;
		pausePanel.SetActive(false);
		// A direction of -1 plays the fade in reverse; scene 0 is loaded in the same call.
		animator.SetFloat("Direction", -1.0f);
		animator.Play("screenFade");
		pause = false;
		SceneManager.LoadScene(0);
	}


    public void OnValueChanged()
    {
        if (hookAutoToggle.isOn)
        {
            ProtectedPrefs.SetInt("AutoHook", 1);
        }
        else
        {
            ProtectedPrefs.SetInt("AutoHook", 0);
        }
    }

}
