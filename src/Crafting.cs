/*
 * Builds the crafting menu from the inspector-configured crafts list and carries out a craft when
 * a panel's button is pressed. Start creates one panel per entry under the components, tools or
 * upgrades container, fills in its icon and localized name, wires its button to Craft with that
 * entry's index, and adds a resource badge for each material it needs. Craft checks the saved
 * material counts, grants the item by raising its saved key or adding it to the inventory,
 * subtracts the costs and then refreshes every badge. The lock panel stays shown until a "Hammer"
 * key exists, and crafting the hammer for the first time unlocks it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Crafting : MonoBehaviour {

	[Header("CRAFT VIEW:")]
	public Transform componentsPanel;
	public Transform toolsPanel;
	public Transform upgradesPanel;
	public GameObject itemPanelPrefab;
	public GameObject resourcesPrefab;
	public GameObject lockPanel;

	/// <summary>
	/// Chooses which of the three containers a recipe's panel is placed under.
	/// </summary>
	[SerializeField]
	public enum CraftType{COMPONENTS, TOOLS, UPGRADES};

	[System.Serializable]
	public class CraftItem{
		public string name;
		public CraftType itemType;
		public Sprite itemSprite;
		public int inventoryID;
		public string prefsTag;
		[Header("NEED RESOURCES:")]
		public int leavesCount;
		public int ropesCount;
		public int scrapCount;
		public int woodCount;
		public int legCount;
		public int palmCount;
	}
	[Header("RESOURCES ICONS:")]
	public Sprite leavesSprite;
	public Sprite ropesSprite;
	public Sprite scrapSprite;
	public Sprite woodSprite;
	public Sprite legSprite;
	public Sprite palmSprite;
	[Header("CRAFTS LIST:")]
	public List<CraftItem> crafts = new List<CraftItem>();

	/// <summary>
	/// Every badge built in Start, kept so UpdateResourcesCount can refresh them all after a craft.
	/// </summary>
	private List<ResourceUpdate> resourcesUpdate = new List<ResourceUpdate>();
	private Inventory inventoryManager;
	private string itemName;

	void Awake(){
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
		// The lock panel shows until a "Hammer" key exists in the saved data.
		if(!ProtectedPrefs.HasKey("Hammer")){
			lockPanel.SetActive(true);
		}else{
			lockPanel.SetActive(false);
		}
	}

	void Start () {
		for(int i = 0; i < crafts.Count; i++){
			// Once a hammer has been crafted its recipe gets no panel at all, so it cannot be
			// crafted again after a reload.
			if(ProtectedPrefs.HasKey("Hammer") && crafts[i].prefsTag == "Hammer"){			
			}else{
				GameObject panel = Instantiate(itemPanelPrefab,Vector3.zero, Quaternion.identity);
				switch(crafts[i].itemType){
				case CraftType.COMPONENTS:
					panel.transform.SetParent(componentsPanel.transform,false);
					break;
				case CraftType.TOOLS:
					panel.transform.SetParent(toolsPanel.transform,false);
					break;
				case CraftType.UPGRADES:
					panel.transform.SetParent(upgradesPanel.transform,false);
					break;
				}
				panel.transform.localPosition = Vector3.zero;
				// The panel prefab's layout is used by position: child 0 is the icon, 1 the name
				// text, 2 the badge container and 3 the button with the EventTrigger.
				panel.transform.GetChild(0).GetComponent<Image>().sprite = crafts[i].itemSprite;
				// Names are matched exactly, including spaces and hyphens. Any unlisted name gets
				// an empty label.
				switch(crafts[i].name){
				case "ROPE":
					itemName = Localization.GetText("Rope");
					break;
				case "CUP":
					itemName = Localization.GetText("Cup");
					break;
				case "HAMMER":
					itemName = Localization.GetText("Hammer");
					break;
				case "AXE":
					itemName = Localization.GetText("Axe");
					break;
				case "SPEAR":
					itemName = Localization.GetText("Spear");
					break;
				case "FISH-ROD":
					itemName = Localization.GetText("FishRod");
					break;
				case "TORCH":
					itemName = Localization.GetText("Torch");
					break;
				case "FOUNDATION":
					itemName = Localization.GetText("Floor");
					break;
				case "SECOND-FLOOR":
					itemName = Localization.GetText("Roof");
					break;
				case "PILLAR":
					itemName = Localization.GetText("Pillar");
					break;
				case "TRAP":
					itemName = Localization.GetText("Trap");
					break;
				case "BRIDGE":
					itemName = Localization.GetText("Bridge");
					break;
				case "LADDER":
					itemName = Localization.GetText("Ladder");
					break;
				case "WALL":
					itemName = Localization.GetText("Wall");
					break;
				case "WALL WITH WINDOW":
					itemName = Localization.GetText("WallWindow");
					break;
				case "WALL WITH DOOR":
					itemName = Localization.GetText("WallDoor");
					break;
				case "WATER FILTER":
					itemName = Localization.GetText("WaterFilter");
					break;
				case "COOKING":
					itemName = Localization.GetText("Cooking");
					break;
				case "PALM":
					itemName = Localization.GetText("PalmStand");
					break;
				case "RAFT DEFENSE":
					itemName = Localization.GetText("Defense");
					break;
				case "FENCE":
					itemName = Localization.GetText("Fence");
					break;
				case "SHARK BELL":
					itemName = Localization.GetText("Bell");
					break;
				case "TOTEM":
					itemName = Localization.GetText("Totem");
					break;
				case "FISH TRAP":
					itemName = Localization.GetText("fTrap");
					break;
				case "HOIST AREA":
					itemName = Localization.GetText("HoistArea");
					break;
				case "HOIST":
					itemName = Localization.GetText("Hoist");
					break;
				case "PUMPKIN":
					itemName = Localization.GetText("Pumpkin");
					break;
				case "SPEARBOO":
					itemName = Localization.GetText("SpearBoo");
					break;
				case "CAULDRON":
					itemName = Localization.GetText("Cauldron");
					break;
				case "DEVILHOOK":
					itemName = Localization.GetText("DevilHook");
					break;
				default:
					itemName = string.Empty;
					break;
				}
				panel.transform.GetChild(1).GetComponent<Text>().text = itemName;

				//ADD EVENTS TO BUTTON:
				int buttonID = i;
				var craftBtn = new EventTrigger.Entry(){eventID = EventTriggerType.PointerDown};
				craftBtn.callback.AddListener((eventData) => {Craft(buttonID);} );
				panel.transform.GetChild(3).GetComponent<EventTrigger>().triggers.Add(craftBtn);

				//ADD NEED RESOURCES:
				if(crafts[i].leavesCount > 0){
					GameObject res01  = Instantiate(resourcesPrefab,Vector3.zero, Quaternion.identity);
					res01.transform.SetParent(panel.transform.GetChild(2),false);
					res01.transform.localPosition = Vector3.zero;
					res01.GetComponent<Image>().sprite = leavesSprite;
					res01.transform.GetChild(0).GetComponent<ResourceUpdate>().resourceType = ResourceUpdate.ResourceType.LEAVES;
					res01.transform.GetChild(0).GetComponent<ResourceUpdate>().count = crafts[i].leavesCount;
					resourcesUpdate.Add(res01.transform.GetChild(0).GetComponent<ResourceUpdate>());
				}
				if(crafts[i].ropesCount > 0){
					GameObject res02  = Instantiate(resourcesPrefab,Vector3.zero, Quaternion.identity);
					res02.transform.SetParent(panel.transform.GetChild(2),false);
					res02.transform.localPosition = Vector3.zero;
					res02.GetComponent<Image>().sprite = ropesSprite;
					res02.transform.GetChild(0).GetComponent<ResourceUpdate>().resourceType = ResourceUpdate.ResourceType.ROPE;
					res02.transform.GetChild(0).GetComponent<ResourceUpdate>().count = crafts[i].ropesCount;
					resourcesUpdate.Add(res02.transform.GetChild(0).GetComponent<ResourceUpdate>());
				}
				if(crafts[i].scrapCount > 0){
					GameObject res03  = Instantiate(resourcesPrefab,Vector3.zero, Quaternion.identity);
					res03.transform.SetParent(panel.transform.GetChild(2),false);
					res03.transform.localPosition = Vector3.zero;
					res03.GetComponent<Image>().sprite = scrapSprite;
					res03.transform.GetChild(0).GetComponent<ResourceUpdate>().resourceType = ResourceUpdate.ResourceType.SCRAP;
					res03.transform.GetChild(0).GetComponent<ResourceUpdate>().count = crafts[i].scrapCount;
					resourcesUpdate.Add(res03.transform.GetChild(0).GetComponent<ResourceUpdate>());
				}
				if(crafts[i].woodCount > 0){
					GameObject res04  = Instantiate(resourcesPrefab,Vector3.zero, Quaternion.identity);
					res04.transform.SetParent(panel.transform.GetChild(2),false);
					res04.transform.localPosition = Vector3.zero;
					res04.GetComponent<Image>().sprite = woodSprite;
					res04.transform.GetChild(0).GetComponent<ResourceUpdate>().resourceType = ResourceUpdate.ResourceType.WOOD;
					res04.transform.GetChild(0).GetComponent<ResourceUpdate>().count = crafts[i].woodCount;
					resourcesUpdate.Add(res04.transform.GetChild(0).GetComponent<ResourceUpdate>());
				}
				if(crafts[i].legCount > 0){
					GameObject res05  = Instantiate(resourcesPrefab,Vector3.zero, Quaternion.identity);
					res05.transform.SetParent(panel.transform.GetChild(2),false);
					res05.transform.localPosition = Vector3.zero;
					res05.GetComponent<Image>().sprite = legSprite;
					res05.transform.GetChild(0).GetComponent<ResourceUpdate>().resourceType = ResourceUpdate.ResourceType.LEG;
					res05.transform.GetChild(0).GetComponent<ResourceUpdate>().count = crafts[i].legCount;
					resourcesUpdate.Add(res05.transform.GetChild(0).GetComponent<ResourceUpdate>());
				}
				if(crafts[i].palmCount > 0){
					GameObject res06  = Instantiate(resourcesPrefab,Vector3.zero, Quaternion.identity);
					res06.transform.SetParent(panel.transform.GetChild(2),false);
					res06.transform.localPosition = Vector3.zero;
					res06.GetComponent<Image>().sprite = palmSprite;
					res06.transform.GetChild(0).GetComponent<ResourceUpdate>().resourceType = ResourceUpdate.ResourceType.PALM;
					res06.transform.GetChild(0).GetComponent<ResourceUpdate>().count = crafts[i].palmCount;
					resourcesUpdate.Add(res06.transform.GetChild(0).GetComponent<ResourceUpdate>());
				}
			}
		}
	}

	#region CRAFT ITEM

	private void Craft(int i){
		// Tools tagged "Axe", "Spear", "DevilHook", "SpearBoo" or "FishRog" are one per player. If
		// the key already exists, a message is queued and nothing is spent.
		if ((crafts[i].prefsTag == "Axe" && ProtectedPrefs.HasKey ("Axe")) || (crafts[i].prefsTag == "Spear" && ProtectedPrefs.HasKey ("Spear")) || (crafts[i].prefsTag == "DevilHook" && ProtectedPrefs.HasKey ("DevilHook")) 
			|| (crafts[i].prefsTag == "SpearBoo" && ProtectedPrefs.HasKey ("SpearBoo")) || crafts[i].prefsTag == "FishRog" && ProtectedPrefs.HasKey("FishRog")) {
			MessageArray.message.Add (Localization.GetText("HaveOne"));
			return;
		}
		// Scrap is checked against "Metal", leg against "BigWood" and palm against "PalmBob". If
		// any check falls short, Craft does nothing and shows no message.
		if (ProtectedPrefs.GetInt ("Leaves") >= crafts [i].leavesCount && ProtectedPrefs.GetInt ("Ropes") >= crafts [i].ropesCount && ProtectedPrefs.GetInt ("Metal") >= crafts [i].scrapCount 
			&& ProtectedPrefs.GetInt ("Wood") >= crafts [i].woodCount && ProtectedPrefs.GetInt ("BigWood") >= crafts [i].legCount && ProtectedPrefs.GetInt ("PalmBob") >= crafts [i].palmCount) {
			// A recipe already owned just raises its count. The first craft sets it to 1 and
			// either unlocks the menu for the hammer or adds the item to the inventory.
			if (ProtectedPrefs.GetInt (crafts [i].prefsTag) > 0) {
				ProtectedPrefs.SetInt (crafts [i].prefsTag, ProtectedPrefs.GetInt (crafts [i].prefsTag) + 1);
			} else {
				ProtectedPrefs.SetInt (crafts [i].prefsTag, 1);
				if(crafts[i].prefsTag == "Hammer"){
					lockPanel.SetActive(false);
					// The hammer's unlock also destroys the second child of the tools container,
					// so its badges become destroyed objects.
					Destroy(toolsPanel.GetChild(1).gameObject);
				}else{
					inventoryManager.AddNewItemInInventory (crafts [i].inventoryID,1);
				}
			}

			// Costs are subtracted only after the grant. For example, 5 wood with a cost of 2
			// leaves 3, and zero-cost materials are unchanged.
			ProtectedPrefs.SetInt ("Leaves", ProtectedPrefs.GetInt ("Leaves") - crafts [i].leavesCount);
			ProtectedPrefs.SetInt ("Ropes", ProtectedPrefs.GetInt ("Ropes") - crafts [i].ropesCount);
			ProtectedPrefs.SetInt ("Metal", ProtectedPrefs.GetInt ("Metal") - crafts [i].scrapCount);
			ProtectedPrefs.SetInt ("Wood", ProtectedPrefs.GetInt ("Wood") - crafts [i].woodCount);
			ProtectedPrefs.SetInt ("BigWood", ProtectedPrefs.GetInt ("BigWood") - crafts [i].legCount);
			ProtectedPrefs.SetInt ("PalmBob", ProtectedPrefs.GetInt ("PalmBob") - crafts [i].palmCount);
			
			UpdateResourcesCount();
			inventoryManager.dHandlerUpdate();
		}
	}

	#endregion

	#region CRAFT HELPERS

	public void UpdateResourcesCount(){
		for(int i = 0; i < resourcesUpdate.Count; i++){
			// Entries whose badges were destroyed, such as those under the removed hammer panel,
			// compare equal to null and are skipped.
			if(resourcesUpdate[i] != null){
				resourcesUpdate[i].NeedUpdate();
			}
		}
	}
	#endregion

}
