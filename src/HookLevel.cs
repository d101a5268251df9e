/*
 * Tracks the hook upgrade level in ProtectedPrefs and publishes the matching reach through the
 * static distance field. A rewarded ad raises the level by one. The ad button appears only through
 * VideoPreload when an ad is ready, and is hidden after any ad result or once the level reaches 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class HookLevel : MonoBehaviour
{
    public GameObject videoButton;
    public Text levelText,infoText;
    
    /// <summary>
    /// Public and static, so it can be read without a reference to this component; only GetDistance
    /// sets it here.
    /// </summary>
    public static int distance;
    int currentLevel;
    void Start()
    {
        // A missing or non-positive saved level starts the hook at 1 and stores it.
        if (ProtectedPrefs.GetInt("HookLevel") <= 0)
        {
            currentLevel = 1;
            ProtectedPrefs.SetInt("HookLevel", 1);
        }
        else
        {
            currentLevel = ProtectedPrefs.GetInt("HookLevel");
        }
        GetDistance();
        videoButton.SetActive(false);
        if(currentLevel < 3){ infoText.text = Localization.GetText("HookDes"); }
        else { infoText.text = Localization.GetText("HookDesFinish"); }
    }

    private void Update()
    {
        if(currentLevel >= 3 && videoButton.activeSelf)
        {
            videoButton.SetActive(false);
        }
    }

    public void VideoUp()
    {
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Time.timeScale = 0.0001f;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Time.timeScale = 1;
                // The stored level and currentLevel rise together, so the next Start reads the
                // same value.
                ProtectedPrefs.SetInt("HookLevel", ProtectedPrefs.GetInt("HookLevel") + 1);
                currentLevel = currentLevel + 1;//<=3
                GetDistance();
                videoButton.SetActive(false);
                break;
            case ShowResult.Skipped:
                Time.timeScale = 1;
                Debug.Log("The ad was skipped before reaching the end.");
                videoButton.SetActive(false);
                break;
            case ShowResult.Failed:
                Time.timeScale = 1;
                Debug.LogError("The ad failed to be shown.");
                videoButton.SetActive(false);
                break;
        }
    }

    void GetDistance()
    {
        // Levels 1, 2 and 3 give 8, 9 and 10; any other level gives 8.
        switch (currentLevel)
        {
            case 1: { distance = 8; break; }
            case 2: { distance = 9; break; }
            case 3: { distance = 10; break; }
            default: { distance = 8; break; }
        }
        levelText.text = currentLevel.ToString();
        if (currentLevel < 3) { infoText.text = Localization.GetText("HookDes"); }
        else { infoText.text = Localization.GetText("HookDesFinish"); }
    }

    public void VideoPreload()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            videoButton.SetActive(true);
        }
    }


}
