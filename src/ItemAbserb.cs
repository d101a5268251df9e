/*
 * Collects items the player's trigger touches, stores counts in ProtectedPrefs and adds an
 * inventory entry the first time each resource is gained. Boxes sometimes open a panel offering a
 * rewarded ad that doubles the loot. The script also shows the prompt under station objects and
 * the jump button while the player is in those triggers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ItemAbserb : MonoBehaviour {

	public static bool canAbserb;
	AnimationManager animationManager;
	Inventory inventoryManager;
	Crafting craftingManager;

	public GameObject barrelPanel;
	public GameObject craftsPanel;
	public GameObject jumpButton;

	void Awake () {
		canAbserb = true;
		barrelPanel.SetActive(false);
		jumpButton.SetActive(false);
		animationManager = GameObject.FindGameObjectWithTag("Player").GetComponent<AnimationManager> ();
		inventoryManager = GameObject.Find("GameController").GetComponent<Inventory>();
		craftingManager = GameObject.Find("GameController").GetComponent<Crafting>();

		barrelPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = Localization.GetText("Yes");
		barrelPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Localization.GetText("No");
	}

	void OnTriggerEnter(Collider other){
		if(canAbserb){
			if(other.gameObject.tag == "Hook"){
				// Destroying the returned hook also destroys anything parented to it.
				Destroy(other.gameObject);
			}
			if(other.gameObject.tag == "Wood"){
				animationManager.animationState = animationManager.TakeItem;
				// A positive stored count means the item already has an inventory slot, so only
				// the count rises; otherwise the slot is created with the given id.
				if(ProtectedPrefs.GetInt ("Wood") > 0)
					ProtectedPrefs.SetInt ("Wood", ProtectedPrefs.GetInt ("Wood")+1);
				else{
					ProtectedPrefs.SetInt("Wood", 1);
					inventoryManager.AddNewItemInInventory (3, 1);
				}
				Destroy(other.gameObject);
				MessageArray.message.Add("+1 "+Localization.GetText("Wood"));
			}
			else if(other.gameObject.tag == "BigWood"){
				animationManager.animationState = animationManager.TakeItem;
				if(ProtectedPrefs.GetInt ("BigWood") > 0)
					ProtectedPrefs.SetInt ("BigWood", ProtectedPrefs.GetInt ("BigWood")+1);
				else{
					ProtectedPrefs.SetInt ("BigWood", 1);
					inventoryManager.AddNewItemInInventory (4, 1);
				}
				Destroy(other.gameObject);
				MessageArray.message.Add ("+1 "+Localization.GetText ("Log"));
			}
			else if(other.gameObject.tag == "Box"){
				animationManager.animationState = animationManager.TakeItem;
				// Range(0,8) yields 0–7, so one box in eight offers the ad panel instead of
				// granting loot directly.
				int random_grab_meter = Random.Range(0,8);
				if(random_grab_meter==1){
					MessageArray.message.Add(Localization.GetText("Barrel"));
					barrelPanel.SetActive(true);
				}
				else{
					GetBarrelItems(1);
				}
				Destroy(other.gameObject);
			}
			else if(other.gameObject.tag == "Leaves"){
				animationManager.animationState = animationManager.TakeItem;
				if(ProtectedPrefs.GetInt ("Leaves") > 0)
					ProtectedPrefs.SetInt ("Leaves", ProtectedPrefs.GetInt ("Leaves")+1);
				else{
					ProtectedPrefs.SetInt ("Leaves", 1);
					inventoryManager.AddNewItemInInventory (5, 1);
				}
				Destroy(other.gameObject);
				MessageArray.message.Add ("+1 "+Localization.GetText ("Leaves"));
			}
			else if(other.gameObject.tag == "Coconut"){
				animationManager.animationState = animationManager.TakeItem;
				if(ProtectedPrefs.GetInt ("Coconut") > 0)
					ProtectedPrefs.SetInt ("Coconut", ProtectedPrefs.GetInt ("Coconut")+2);
				else{
					ProtectedPrefs.SetInt ("Coconut", 2);
					inventoryManager.AddNewItemInInventory (24, 2);
				}
				Destroy(other.gameObject);
				MessageArray.message.Add ("+2 "+Localization.GetText ("Coconut"));
			}
			// Counts shown in the crafting panel are refreshed only while it is open.
			if (craftsPanel.activeSelf)
				craftingManager.UpdateResourcesCount ();
			inventoryManager.dHandlerUpdate ();
		}
		if(other.gameObject.tag == "WaterFilter" || other.gameObject.tag == "Cooking" || other.gameObject.tag == "FishTrap" || other.gameObject.tag == "Hoist"){
			// Each station has a prompt at child 1, then child 0, that is shown while the player
			// is near.
			other.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
		}
		if(other.gameObject.layer == 9 && !jumpButton.activeSelf){
			jumpButton.SetActive(true);
		}
	}

	void OnTriggerExit(Collider other){
		if(other.gameObject.tag == "WaterFilter" || other.gameObject.tag == "Cooking" || other.gameObject.tag == "FishTrap" || other.gameObject.tag == "Hoist"){
			other.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
		}
		if(other.gameObject.layer == 9){
			// The jump button stays visible if the player leaves the layer 9 trigger while at or
			// above height 0.
			if(transform.position.y < 0)
				jumpButton.SetActive(false);
		}
	}

	public void ShowVideoAd(){
		barrelPanel.SetActive(false);
		StartCoroutine(ShowAdWhenReady());
	}

	IEnumerator ShowAdWhenReady() {
		// Polls every frame until the rewarded video is ready.
		while (!Advertisement.IsReady("rewardedVideo")) {
			yield return null;
		}
		var options = new ShowOptions { resultCallback = HandleShowResult };
		// Time is nearly frozen during the ad; every result case restores it to 1.
		Time.timeScale=0.0001f;
		Advertisement.Show("rewardedVideo", options);
	}

	void HandleShowResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Time.timeScale=1;
			// A finished ad grants loot with the multiplier 2.
			GetBarrelItems(2);
			break;
		case ShowResult.Skipped:
			Time.timeScale=1;
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Time.timeScale=1;
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	public void DropBarrel(){
		barrelPanel.SetActive(false);
	}

	/// <summary>
	/// index multiplies each roll, e.g. a wood roll of 3 gives 3 with index 1 and 6 with index 2.
	/// </summary>
	void GetBarrelItems(int index){
		int wood_q =  Random.Range(0,4)*index;
		int scrap_q =  Random.Range(0,5)*index;
		int leaves_q =  Random.Range(0,5)*index;
		int potato_q =  Random.Range(0,3)*index;
		if(wood_q>0){
			MessageArray.message.Add("+"+wood_q+" "+Localization.GetText("Wood"));
			// The same wood amount goes to both Wood and BigWood.
			MessageArray.message.Add("+"+wood_q+" "+Localization.GetText ("Log"));
		}
		if(scrap_q>0){
			MessageArray.message.Add("+"+scrap_q+" "+Localization.GetText("Scrap"));
			if(scrap_q>2)
				MessageArray.message.Add("+1 "+Localization.GetText("Palm"));
		}
		if(leaves_q>0){
			MessageArray.message.Add("+"+leaves_q+" "+Localization.GetText ("Leaves"));
		}
		if(potato_q>0){
			MessageArray.message.Add("+"+potato_q+" "+Localization.GetText("Potato"));
		}
		
		// With an existing slot the amount is added even when zero; a new slot is created only for
		// a positive amount.
		if(ProtectedPrefs.GetInt ("Wood") > 0)
			ProtectedPrefs.SetInt ("Wood", ProtectedPrefs.GetInt ("Wood")+wood_q);
		else if(wood_q>0){
			ProtectedPrefs.SetInt("Wood", wood_q);
			inventoryManager.AddNewItemInInventory (3, wood_q);
		}
		
		if(ProtectedPrefs.GetInt ("BigWood") > 0)
			ProtectedPrefs.SetInt ("BigWood", ProtectedPrefs.GetInt ("BigWood")+wood_q);
		else if(wood_q>0){
			ProtectedPrefs.SetInt ("BigWood", wood_q);
			inventoryManager.AddNewItemInInventory (4, wood_q);
		}
		
		if(ProtectedPrefs.GetInt ("Leaves") > 0)
			ProtectedPrefs.SetInt ("Leaves", ProtectedPrefs.GetInt ("Leaves")+leaves_q);
		else if(leaves_q>0){
			ProtectedPrefs.SetInt ("Leaves", leaves_q);
			inventoryManager.AddNewItemInInventory (5, leaves_q);
		}
		// More than 2 scrap also grants one PalmBob.
		if(scrap_q>2){
			if(ProtectedPrefs.GetInt ("PalmBob") > 0)
				ProtectedPrefs.SetInt ("PalmBob", ProtectedPrefs.GetInt ("PalmBob")+1);
			else{
				ProtectedPrefs.SetInt("PalmBob", 1);
				inventoryManager.AddNewItemInInventory (6, 1);
			}
		}
		
		if(ProtectedPrefs.GetInt ("Metal") > 0)
			ProtectedPrefs.SetInt ("Metal", ProtectedPrefs.GetInt ("Metal")+scrap_q);
		else if(scrap_q>0){
			ProtectedPrefs.SetInt("Metal", scrap_q);
			inventoryManager.AddNewItemInInventory (7, scrap_q);
		}

		if(ProtectedPrefs.GetInt ("Potato") > 0)
			ProtectedPrefs.SetInt ("Potato", ProtectedPrefs.GetInt ("Potato")+potato_q);
		else if(potato_q>0){
			ProtectedPrefs.SetInt("Potato", potato_q);
			inventoryManager.AddNewItemInInventory (8, potato_q);
		}
	}
}
