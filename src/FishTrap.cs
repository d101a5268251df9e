/*
 * Fills a trap's progress bar over time, saving it in ProtectedPrefs under a key built from the
 * trap's position. Update advances the fill and, near full, shows the fish and the pick button.
 * PickFish then collects 3 or 4 fish, or, while no fish shows, plays a rewarded ad whose callback
 * grants 2. Each catch adds to the FishCatched counter, posts a message and refreshes the
 * inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class FishTrap : MonoBehaviour
{
    float progressValue;
    public GameObject fish;
    public GameObject buttonObject;
    public Image progressUi;
    public Text getButton;
    public Text nameTrap;
    private Inventory inventoryManager;
    /// <summary>
    /// True only after a finished ad, until the next full fill; while true, a visible button with
    /// an unfinished fill makes Update restart the fill from zero and hide the button.
    /// </summary>
    private bool isCompleted;
    public FoundationHP foundationHealth;
    private void Awake()
    {
        inventoryManager = GameObject.Find("GameController").GetComponent<Inventory>();
        nameTrap.text = Localization.GetText("fTrap");
    }
    void Start()
    {
        // The key text follows transform.position, so the fill reloads only for a trap at the same
        // position; a zero or missing value leaves it at 0.
        if (ProtectedPrefs.GetFloat("TrapFish"+ transform.position)  > 0)
        {
            progressValue = ProtectedPrefs.GetFloat("TrapFish" + transform.position);
            progressUi.fillAmount = progressValue;
        }
        isCompleted = false;
        fish.SetActive(false);
        getButton.text = Localization.GetText("FishTrap");
    }

    void OnApplicationQuit()
    {
        ProtectedPrefs.SetFloat("TrapFish" + transform.position, progressValue);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        ProtectedPrefs.SetFloat("TrapFish" + transform.position, progressValue);
    }

    void OnDestroy()
    {
        // When the linked foundation's hp is at or below zero the saved fill is deleted; otherwise
        // it is stored as on quit or pause.
        if (foundationHealth.hp <= 0)
        {
            ProtectedPrefs.DeleteKey("TrapFish" + transform.position);
        }
        else
        {
            ProtectedPrefs.SetFloat("TrapFish" + transform.position, progressValue);
        }
    }
    void Update()
    {
        if (progressValue < 0.98f)
        {
            if (isCompleted && buttonObject.activeSelf)
            {
                progressValue = 0;
                progressUi.fillAmount = progressValue;
                buttonObject.SetActive(false);
            }
            // Adds 1/225 per scaled second, so an empty trap passes 0.98 after about 220.5
            // seconds.
            progressValue += Time.deltaTime / 225f;
            progressUi.fillAmount = progressValue;

        }
        else
        {
            // Runs once per fill: activating fish stops this block from repeating until PickFish
            // hides it again.
            if (fish.activeSelf == false)
            {
                buttonObject.SetActive(true);
                progressValue = 1;
                progressUi.fillAmount = 1;
                fish.SetActive(true);
                getButton.text = Localization.GetText("Pick");
                isCompleted = false;
            }
        }
    }
    public void PickFish()
    {
        if (fish.activeSelf == false)
        {
            if (Advertisement.IsReady("rewardedVideo") && !isCompleted)
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                // Time nearly stops during the ad; every HandleShowResult branch restores it to 1.
                Time.timeScale = 0.0001f;
                Advertisement.Show("rewardedVideo", options);
                
            }
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so the catch is 3 or 4.
            int fishCount = Random.Range(3, 5);//random count 
            if (ProtectedPrefs.GetInt("FishCatched") > 0)
            {
                ProtectedPrefs.SetInt("FishCatched", ProtectedPrefs.GetInt("FishCatched") + fishCount);

            }
            else //create new 
            {
                // Only the first catch, when the counter is not yet positive, creates the item 27
                // entry. It tries the items panel and falls back to the inventory when that
                // returns false; later catches raise only the counter.
                ProtectedPrefs.SetInt("FishCatched", fishCount);
                if (inventoryManager.AddNewToItemsPanel(27, fishCount) == false)
                {
                    inventoryManager.AddNewItemInInventory(27, fishCount);
                }

            }
            MessageArray.message.Add("+"+fishCount+" "+ Localization.GetText("Fish"));
            progressValue = 0;
            progressUi.fillAmount = progressValue;
            getButton.text = Localization.GetText("FishTrap");
            fish.SetActive(false);
            inventoryManager.dHandlerUpdate();
        }
    }


    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Time.timeScale = 1;
                if (ProtectedPrefs.GetInt("FishCatched") > 0)
                {
                    ProtectedPrefs.SetInt("FishCatched", ProtectedPrefs.GetInt("FishCatched") + 2);
                    
                }
                else //create new 
                {
                    ProtectedPrefs.SetInt("FishCatched",2);
                    if (inventoryManager.AddNewToItemsPanel(27, 2) == false)
                    {
                        inventoryManager.AddNewItemInInventory(27, 2);
                    }

                }
                MessageArray.message.Add("+2"+ " " + Localization.GetText("Fish"));
                inventoryManager.dHandlerUpdate();
                isCompleted = true;
                
                break;
            case ShowResult.Skipped:
                Time.timeScale = 1;
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Time.timeScale = 1;
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
