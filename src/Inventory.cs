/*
 * Keeps the player's item bar and inventory grid in sync with saved preferences, and turns a tap
 * on an item-bar slot into equipping, eating, drinking or building. Each item is a prefab from
 * itemsPrefabs, and its slot stores the item's index as its ID. The save methods write those IDs
 * per slot under "ItemsPanelSlot"+i and "Inventory"+i, and the load methods rebuild the slots from
 * them. Awake must run first: it resolves the scene references and grants the starting kit once,
 * before loading. Update hides held items on entering water and saves once per game-menu pause.
 * The dHandler entries are refreshed after every change to slot contents.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
	public GameObject inventoryPanel;
	public GameObject buttonsPanel;
	public GameObject craftsPanel;
	[SerializeField]
	private Transform itemPanel;
	[SerializeField]
	private Transform slotsPanel;
	[Header("UI BUTTONS:")]
	public GameObject hookButton;
	public GameObject hammerButton;
	public GameObject axeButton;
	public GameObject spearButton;
	[Header("GO IN HANDS:")]
	public GameObject hammerObject;
	public GameObject axeObject;
	public GameObject spearObject;
	public GameObject spearBooObject;
	public GameObject glassObject;
	public GameObject fishObject;
	public GameObject fishRodObject;
	public GameObject torchObject;
	public Sprite spearDefault;
	public Sprite spearHalloween;
	public Sprite hookDefault;
	public Sprite hookHalloween;
	/// <summary>
	/// ItemPanelSelect sets hookType on this controller: 0 for item ID 0 with the default sprite, 1
	/// for item ID 44 with the Halloween sprite.
	/// </summary>
	public Hook hookController;
	[Header("INVENTORY ITEMS:")]
	public GameObject[] itemsPrefabs;
	/// <summary>
	/// Guard for AddNewItemInInventory. It is set on entry and cleared after the first placement,
	/// so that a call places at most one item.
	/// </summary>
	bool added = false;
	/// <summary>
	/// Remembers whether the water-entry cleanup in Update has already run, so that it runs once
	/// per entry into water rather than every frame.
	/// </summary>
	bool checkWater = false;
	/// <summary>
	/// Set once a pause has been saved and cleared when the pause ends, so that each pause writes
	/// the prefs only once.
	/// </summary>
	bool isSaved = false;
	/// <summary>
	/// Selects which spear attack fires: 1 is set by item 11, 2 is set by item 42, and 0 is set by
	/// the default branch. SpearAttack reads it.
	/// </summary>
	int spearIndex = 0;
	Building buildManager;
    /// <summary>
    /// Sized to itemsPrefabs.Length in Awake and indexed by item ID, as RemoveItem clears the entry
    /// for the removed ID. Null entries are skipped by dHandlerUpdate.
    /// </summary>
    [HideInInspector]
    public DragHandler[] dHandler;

	Transform cam;
	AnimationManager animationManager;
	PlayerStats playerStats;
	Water waterScript;
	GameMenu gm;
	SharkAI sAI;
	Crafting craftingManager;

	void Awake(){
        // Allocated here so that dHandlerUpdate, which is called from the add methods below,
        // already has an array to walk during the first-run setup.
        dHandler = new DragHandler[itemsPrefabs.Length];

		// Each of these lookups needs one object with the given tag. If none exists,
		// FindGameObjectWithTag returns null, and the chained GetComponent call throws.
		gm = GameObject.FindGameObjectWithTag ("UI").GetComponent<GameMenu> ();
		sAI = GameObject.FindGameObjectWithTag ("Shark").GetComponent<SharkAI> ();
		waterScript = GameObject.FindGameObjectWithTag ("Water").GetComponent<Water> ();
		cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		animationManager = GameObject.FindGameObjectWithTag("Player").GetComponent<AnimationManager>();
		buildManager = GameObject.FindGameObjectWithTag("Player").GetComponent<Building>();
		playerStats = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStats>();
		craftingManager = GetComponent<Crafting> ();

		// First-run check. It fires when the "Hook" flag is missing or 0, and sets the flag to 1
		// so that the starting kit is granted only once.
		if (!ProtectedPrefs.HasKey ("Hook") || ProtectedPrefs.GetInt("Hook") == 0) {
			ProtectedPrefs.SetInt ("Hook", 1);
			// The hook (item 0) goes onto the item bar because ItemPanelSelect only acts on
			// item-bar slots, so the hook can be equipped at once.
			AddNewToItemsPanel (0, 1);
			// The starting resource counts are plain pref values. Only the items added with
			// AddNewItemInInventory, IDs 3, 4, 5 and 7, get slot objects.
			ProtectedPrefs.SetInt ("Leaves", 15);
			ProtectedPrefs.SetInt ("Wood", 20);
			ProtectedPrefs.SetInt ("BigWood", 5);
			ProtectedPrefs.SetInt ("Metal", 5);
			AddNewItemInInventory (3, 1);
			AddNewItemInInventory (4, 1);
			AddNewItemInInventory (5, 1);
			AddNewItemInInventory (7, 1);
		}
		// Loading runs after the starting kit is placed. LoadInventory fills only empty slots, so
		// the starting inventory items are not duplicated. LoadItemsPanel places its saved items
		// without checking whether the slot is already occupied.
		LoadItemsPanel ();
		LoadInventory ();
		checkWater = false;
	}

	/// <summary>
	/// Places one instance of itemsPrefabs[_id] in the first empty inventory slot. For example,
	/// with slots 0 and 1 filled and slot 2 empty, the item goes to slot 2 and the log shows "Slot:
	/// 2". If no slot is empty, nothing happens and nothing tells the caller, unlike
	/// AddNewToItemsPanel.
	/// </summary>
	public void AddNewItemInInventory(int _id, int _count)
	{
		if (!added) {
			added = true;
			// The loop keeps running after a placement. Because the flag was cleared, the inner
			// check is false for the remaining empty slots.
			for (int a = 0; a < slotsPanel.childCount; a++) {
				if (slotsPanel.GetChild (a).childCount == 0) {
					if (added) { // что бы в 1 слот не попали 2 айтема
                        GameObject item = Instantiate (itemsPrefabs [_id], Vector2.zero, Quaternion.identity);
                        // Parenting the item to the slot is what marks the slot as used: every
                        // emptiness test in this class checks the slot's childCount.
                        item.transform.parent = slotsPanel.GetChild(a);
                        // Scale is reset to one, so that the new item is not left at a scale other
                        // than its slot's.
                        item.transform.localScale = Vector3.one;
						slotsPanel.GetChild (a).GetComponent<Slot> ().SetBackgroundState (true);
                        dHandlerUpdate();
						print ("Add to inventory: " + itemsPrefabs[_id].name + " id: " + _id + " count: " + _count + " Slot: " + a);
                        added = false;
					}
				}

			}
			// Clears the guard even when no empty slot was found, so that later calls are not
			// blocked.
			added = false;
		}
	}

	/// <summary>
	/// Places itemsPrefabs[_id] in the first empty item-bar slot and returns true. It returns false
	/// when every slot is full, and callers such as the water and bottle branches then fall back to
	/// AddNewItemInInventory.
	/// </summary>
	public bool AddNewToItemsPanel(int _id, int _count)
	{
			for (int a = 0; a < itemPanel.childCount; a++) {
				if (itemPanel.GetChild (a).childCount == 0) {
						GameObject item = Instantiate (itemsPrefabs [_id], Vector2.zero, Quaternion.identity);
					item.transform.parent = itemPanel.GetChild(a);
					item.transform.localScale = Vector3.one;
						itemPanel.GetChild (a).GetComponent<Slot> ().SetBackgroundState (true);
                    dHandlerUpdate();
						return true;

				}

			}
		return false;
	}

	/// <summary>
	/// Removes every copy of item _id from both panels, not just the first one found. For each
	/// match it deletes the slot's saved key, switches off the slot background and destroys the
	/// item object. The slot then counts as empty once Unity finishes the destroy.
	/// </summary>
	public void RemoveItem(int _id)
	{
		for (int a = 0; a < slotsPanel.childCount; a++) {
			if (slotsPanel.GetChild (a).childCount > 0 && slotsPanel.GetChild (a).GetComponent<Slot> ().ID == _id) {
				// The key is deleted at once, so the removal holds even if the game quits before
				// the next SaveInventory.
				ProtectedPrefs.DeleteKey ("Inventory" + a);
				slotsPanel.GetChild (a).GetComponent<Slot> ().SetBackgroundState (false);
				Destroy (slotsPanel.GetChild (a).GetComponent<Slot> ().item.gameObject);
                // Clears the handler stored under this item ID before refreshing the rest, so that
                // dHandlerUpdate skips it instead of updating an item being destroyed.
                dHandler[_id] = null;
                dHandlerUpdate();
			}

		}
		for (int a = 0; a < itemPanel.childCount; a++)
		{
			if (itemPanel.GetChild(a).childCount > 0 && itemPanel.GetChild(a).GetComponent<Slot>().ID == _id)
			{
				ProtectedPrefs.DeleteKey("ItemsPanelSlot" + a);
                itemPanel.GetChild(a).GetComponent<Slot>().SetBackgroundState(false);
				Destroy(itemPanel.GetChild(a).GetComponent<Slot>().item.gameObject);
                dHandler[_id] = null;
                dHandlerUpdate();
			}
		}
	}

	/// <summary>
	/// Writes one key per inventory slot: "Inventory"+index holds the item ID, and an empty slot
	/// has its key deleted. For example, ID 7 in slot 3 is saved as "Inventory3" = 7, and an empty
	/// slot 4 removes "Inventory4".
	/// </summary>
	public void SaveInventory()
	{
		for (int a = 0; a < slotsPanel.childCount; a++)
		{
			if (slotsPanel.GetChild(a).childCount > 0)
			{
				ProtectedPrefs.SetInt("Inventory" + a, slotsPanel.GetChild(a).GetComponent<Slot>().ID);
			}
			else
			{
				ProtectedPrefs.DeleteKey("Inventory" + a);
			}
		}
	}

	/// <summary>
	/// Rebuilds inventory items from the "Inventory" keys. Slots that already have a child are
	/// skipped. A stored ID outside itemsPrefabs would throw an index error here.
	/// </summary>
	public void LoadInventory()
	{
		for (int a = 0; a < slotsPanel.childCount; a++)
		{
			if (ProtectedPrefs.HasKey("Inventory" + a) && slotsPanel.GetChild(a).childCount == 0)
			{
				GameObject item = Instantiate(itemsPrefabs[ProtectedPrefs.GetInt("Inventory" + a)], Vector2.zero, Quaternion.identity);
				item.transform.parent = slotsPanel.GetChild(a);
			}
		}
	}

	/// <summary>
	/// Shows the spear object for the current variant and applies its damage: 15 for variant 1 and
	/// 35 for variant 2. When spearIndex is 0, no damage is dealt, but the spear animation is still
	/// set.
	/// </summary>
	public void SpearAttack()
	{
		if (spearIndex == 1) {
			if (!spearObject.activeSelf) {
				spearObject.SetActive (true);
			}
			WeaponAttack (15);
		} else if (spearIndex == 2) {
			if (!spearBooObject.activeSelf) {
				spearBooObject.SetActive (true);
			}
			WeaponAttack (35);
		}
		animationManager.animationState = animationManager.Spear;
	}

	/// <summary>
	/// The axe reuses the hammer-build animation state and deals 10 damage through the same ray as
	/// the spear.
	/// </summary>
	public void AxeAttack()
	{
		animationManager.animationState = animationManager.HammerBuild;
		WeaponAttack (10);
	}

	/// <summary>
	/// Casts a ray up to 5 units from the spear object's position along the camera's forward
	/// direction. The last argument is a layer mask, so only colliders on its layers count. The
	/// object that is hit replaces the cached sAI reference, loses dmg health and has its
	/// spearCount raised by one.
	/// </summary>
	private void WeaponAttack(int dmg)
	{
		RaycastHit hit;

		Vector3 fwd = Camera.main.transform.TransformDirection(Vector3.forward);

		if (Physics.Raycast(spearObject.transform.position, fwd, out hit, 5, 4096))
		{
			sAI = hit.transform.GetComponent<SharkAI> ();
			sAI.health -= dmg;
			sAI.spearCount += 1;
		}
	}

	/// <summary>
	/// Acts on the item in the tapped item-bar slot by its ID, and only when the slot is filled and
	/// the player is not in water. In water, a filled slot only posts the "CantUse" message, and an
	/// empty slot does nothing either way. Most branches first switch off every held object and
	/// action button, then switch on the one they need.
	/// </summary>
	public void ItemPanelSelect(int slotID)
	{
		// The switch below reads the Slot component's ID, not the child item, so the Slot must
		// report the ID of the item it holds.
		if (itemPanel.GetChild (slotID).childCount > 0 && !waterScript.isWater) {
			switch(itemPanel.GetChild (slotID).GetComponent<Slot> ().ID)
			{
			case 0:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (true);
				hookButton.transform.GetChild (0).GetComponent<Image> ().sprite = hookDefault;
				hookController.hookType = 0;
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				// Any non-building choice clears the shared static building flag, which also hides
				// the hammer button on the next Update.
				Building.isBuilding = false;
				break;
			case 2:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (true);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (true);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				break;
			case 8:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				// Raw item: with at least one held and hunger below 90, eating uses one and adds 5
				// hunger, then posts "NeedCook". At 90 or more, it only posts "Hungry". With none
				// held, the branch only clears the hands.
				if(ProtectedPrefs.GetInt ("Potato") >= 1)
				{
					if (playerStats.currentHungry < 90) {
						ProtectedPrefs.SetInt ("Potato", ProtectedPrefs.GetInt ("Potato") - 1);
						playerStats.currentHungry += 5;
						MessageArray.message.Add(Localization.GetText("NeedCook"));
					} else {
						MessageArray.message.Add(Localization.GetText("Hungry"));
					}
				}
				break;
			// Filling from the sea requires the camera ray to hit a collider tagged "Water" and at
			// least one "WaterBob". Each fill moves one unit from "WaterBob" to "WaterSea". The
			// item-25 slot object is created only when "WaterSea" was 0, so the player holds one
			// slot object per resource, not one per unit.
			case 10://WaterBob
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (true);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;

				RaycastHit hit;
				if (Physics.Raycast (cam.position, cam.forward, out hit)) {
					if (hit.collider.tag == "Water" && ProtectedPrefs.GetInt ("WaterBob") >= 1) {
						animationManager.animationState = animationManager.GetWater;
						ProtectedPrefs.SetInt ("WaterBob", ProtectedPrefs.GetInt ("WaterBob") - 1);
						if (ProtectedPrefs.GetInt ("WaterSea") > 0) {
							ProtectedPrefs.SetInt ("WaterSea", ProtectedPrefs.GetInt ("WaterSea") + 1);
						} else {
							ProtectedPrefs.SetInt ("WaterSea", 1);
							if (!AddNewToItemsPanel (25, 1)) {
								AddNewItemInInventory (25, 1);
							}
						}
					}
				} else
					MessageArray.message.Add(Localization.GetText ("WaterLook"));
				break;
			case 11:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				// Items 11 and 42 share the spear button, so selecting either one sets the variant
				// and the sprite first, then toggles the button. A second tap on the same item
				// hides the button and both spear objects.
				spearIndex = 1;
				spearButton.transform.GetChild (0).GetComponent<Image> ().sprite = spearDefault;
				if (spearButton.activeSelf) {
					spearButton.SetActive (false);
					spearObject.SetActive (false);
					spearBooObject.SetActive (false);
					animationManager.animationState = animationManager.Idle;
				} else {
					spearButton.SetActive (true);
				}
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				break;
			case 12://FishBob
				// Only acts while the rod is not already out. Casting requires the camera to look
				// at a collider tagged "Water", and it sets the static FishingRod.fishing flag.
				if (!fishRodObject.activeSelf) {
					animationManager.animationState = animationManager.Idle;
					hookButton.SetActive (false);
					axeButton.SetActive (false);
					spearButton.SetActive (false);
					hammerObject.SetActive (false);
					axeObject.SetActive (false);
					glassObject.SetActive (false);
					fishObject.SetActive (false);
					spearObject.SetActive (false);
					spearBooObject.SetActive (false);
					torchObject.SetActive (false);
					Building.isBuilding = false;

					RaycastHit fishHit;
					if (Physics.Raycast (cam.position, cam.forward, out fishHit)) {
						if (fishHit.collider.tag == "Water") {
							fishRodObject.SetActive (true);
							FishingRod.fishing = true;
							animationManager.animationState = animationManager.Fishing;
						}
					} else {
						MessageArray.message.Add(Localization.GetText ("WaterLook"));
					}
				}
				break;
			// Building pieces share one pattern: show the hammer, set the static isBuilding flag
			// and pass a building index to the build manager. The index does not follow the item
			// ID: item 13 uses 0, 16 uses 7 and 18 uses 10.
			case 13://planks
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (0);
				break;
			case 14://wall
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (1);
				break;
			case 15://big plank
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (2);
				break;
			case 16://floor
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (7);
				break;
			case 17://nail
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (3);
				break;

			case 18://roof
			animationManager.animationState = animationManager.Idle;
			hookButton.SetActive (false);
			axeButton.SetActive (false);
			spearButton.SetActive (false);
			hammerObject.SetActive (true);
			axeObject.SetActive (false);
			glassObject.SetActive (false);
			fishObject.SetActive (false);
			fishRodObject.SetActive (false);
			spearObject.SetActive (false);
			spearBooObject.SetActive (false);
			torchObject.SetActive (false);
			Building.isBuilding = true;
			buildManager.ChangeCurrentBuilding (10);
				break;

			case 19://triangle
			animationManager.animationState = animationManager.Idle;
			hookButton.SetActive (false);
			axeButton.SetActive (false);
			spearButton.SetActive (false);
			hammerObject.SetActive (true);
			axeObject.SetActive (false);
			glassObject.SetActive (false);
			fishObject.SetActive (false);
			fishRodObject.SetActive (false);
			spearObject.SetActive (false);
			spearBooObject.SetActive (false);
			torchObject.SetActive (false);
			Building.isBuilding = true;
			buildManager.ChangeCurrentBuilding (4);
				break;

			case 20://stairs
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (6);
				break;

			case 21://ramp
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (5);
				break;

			case 22://roof two
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (9);
				break;

			case 23://roof libra
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (8);
				break;
			case 24://Coconut
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				// Uses OR, so the coconut can be eaten if either stat is below 90, and both stats
				// are raised with no cap in this method. For example, hunger 80 and thirst 95
				// become 95 and 140.
				if (ProtectedPrefs.GetInt ("Coconut") >= 1) {
					if (playerStats.currentHungry < 90 || playerStats.currentThirst < 90) {
						ProtectedPrefs.SetInt ("Coconut", ProtectedPrefs.GetInt ("Coconut") - 1);
						playerStats.currentHungry += 15;
						playerStats.currentThirst += 45;
					} else {
						MessageArray.message.Add(Localization.GetText("Hungry"));
					}
				}
				break;
			case 26:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				// Drinking clean water returns the container: "WaterBob" goes up by one, and an
				// item-10 slot object is created only if the count was 0. Thirst rises by 60 when
				// it was below 90.
				if(ProtectedPrefs.GetInt ("WaterClear") >= 1)
				{
					if (playerStats.currentThirst < 90) {
						ProtectedPrefs.SetInt("WaterClear", ProtectedPrefs.GetInt("WaterClear") - 1);
						if(ProtectedPrefs.GetInt("WaterBob") > 0)
						{
							ProtectedPrefs.SetInt("WaterBob", ProtectedPrefs.GetInt("WaterBob") + 1);
						}
						else{
							ProtectedPrefs.SetInt("WaterBob", 1);
							if(!AddNewToItemsPanel(10,1)){
								AddNewItemInInventory(10,1);
							}
						}
						playerStats.currentThirst += 60;
					} else {
						MessageArray.message.Add(Localization.GetText("Thirst"));
					}
				}
				break;
			case 28:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				// The fish object is shown even when no fish is held. Eating one costs 5 thirst as
				// well as adding 25 hunger, and it plays the TakeFish animation.
				fishObject.SetActive (true);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				if(ProtectedPrefs.GetInt ("Fish") >= 1)
				{
					if (playerStats.currentHungry < 90) {
						ProtectedPrefs.SetInt ("Fish", ProtectedPrefs.GetInt ("Fish") - 1);
						playerStats.currentHungry += 25;
						playerStats.currentThirst -= 5;
						animationManager.animationState = animationManager.TakeFish;
					} else {
						MessageArray.message.Add(Localization.GetText("Hungry"));
					}
				}
				break;
			case 29:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				// Cooked version: it adds 20 hunger and posts no cooking reminder.
				if(ProtectedPrefs.GetInt ("PotatoCooked") >= 1)
				{
					if (playerStats.currentHungry < 90) {
						ProtectedPrefs.SetInt ("PotatoCooked", ProtectedPrefs.GetInt ("PotatoCooked") - 1);
						playerStats.currentHungry += 20;
					} else {
						MessageArray.message.Add(Localization.GetText("Hungry"));
					}
				}
				break;

			case 30:
			animationManager.animationState = animationManager.Idle;
			hookButton.SetActive (false);
			axeButton.SetActive (false);
			spearButton.SetActive (false);
			hammerObject.SetActive (false);
			axeObject.SetActive (false);
			glassObject.SetActive (false);
			fishObject.SetActive (false);
			fishRodObject.SetActive (false);
			spearObject.SetActive (false);
			spearBooObject.SetActive (false);
			torchObject.SetActive (false);
			Building.isBuilding = false;
				// Raw meat: it adds 40 hunger but also posts "NeedCook", like the raw item in
				// branch 8.
				if(ProtectedPrefs.GetInt ("SharkMeat") >= 1)
				{
					if (playerStats.currentHungry < 90) {
						ProtectedPrefs.SetInt ("SharkMeat", ProtectedPrefs.GetInt ("SharkMeat") - 1);
						playerStats.currentHungry += 40;
						MessageArray.message.Add(Localization.GetText("NeedCook"));
					} else {
						MessageArray.message.Add(Localization.GetText("Hungry"));
					}
				}
				break;
			case 31:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				if(ProtectedPrefs.GetInt ("SharkCooked") >= 1)
				{
					// Like the coconut, it passes if either stat is below 90. It adds 70 hunger
					// and 10 thirst.
					if (playerStats.currentHungry < 90 || playerStats.currentThirst < 90) {
						ProtectedPrefs.SetInt ("SharkCooked", ProtectedPrefs.GetInt ("SharkCooked") - 1);
						playerStats.currentHungry += 70;
						playerStats.currentThirst += 10;
					} else {
						MessageArray.message.Add(Localization.GetText("Hungry"));
					}
				}
				break;

			// The torch object is left out of the switch-off list here, so that tapping the torch
			// again toggles it off. At least one "Torch" must be held to change its state.
			case 32:
			animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
			Building.isBuilding = false;
			if(ProtectedPrefs.GetInt("Torch") >= 1)
			{
				if(torchObject.activeSelf)
					torchObject.SetActive(false);
				else{
					animationManager.animationState = animationManager.Torch;
					torchObject.SetActive(true);
				}
			}
				break;
			case 33:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (11);
				break;
			case 34:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (12);
				break;
			case 35:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (13);
				break;
			case 36:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (14);
				break;
			case 37:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (15);
				break;
			case 38:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				torchObject.SetActive (false);
				spearBooObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (16);
				break;
			case 39:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (17);
			break;
			case 40:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (18);
				break;
			case 41://triangle2
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (19);
				break;
			case 42:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				// The second spear variant: the same toggle as item 11, but spearIndex 2 selects
				// the 35-damage attack and the Halloween sprite.
				spearIndex = 2;
				spearButton.transform.GetChild (0).GetComponent<Image> ().sprite = spearHalloween;
				if (spearButton.activeSelf) {
					spearButton.SetActive (false);
					spearObject.SetActive (false);
					spearBooObject.SetActive (false);
					animationManager.animationState = animationManager.Idle;
				} else {
					spearButton.SetActive (true);
				}
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				break;
			case 43:
				animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (true);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = true;
				buildManager.ChangeCurrentBuilding (20);
				break;
			case 44:
				animationManager.animationState = animationManager.Idle;
				// Shows the hook button like item 0, but with hook type 1 and the Halloween
				// sprite.
				hookButton.SetActive (true);
				hookController.hookType = 1;
				hookButton.transform.GetChild (0).GetComponent<Image> ().sprite = hookHalloween;
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				Building.isBuilding = false;
				break;
			// Any other ID, including the resources given at start, empties the hands and resets
			// spearIndex, so that SpearAttack then deals no damage.
			default:
                animationManager.animationState = animationManager.Idle;
				hookButton.SetActive (false);
				axeButton.SetActive (false);
				spearButton.SetActive (false);
				hammerObject.SetActive (false);
				axeObject.SetActive (false);
				glassObject.SetActive (false);
				fishObject.SetActive (false);
				fishRodObject.SetActive (false);
				spearObject.SetActive (false);
				spearBooObject.SetActive (false);
				torchObject.SetActive (false);
				spearIndex = 0;
				Building.isBuilding = false;
				break;
			}
		} else if (waterScript.isWater && itemPanel.GetChild (slotID).childCount > 0) {
			MessageArray.message.Add(Localization.GetText("CantUse"));
		}
        // Runs after every tap, including taps in water and on empty slots.
        dHandlerUpdate();
	}

	/// <summary>
	/// Runs every frame. While the hook button is visible, building mode is forced off and the
	/// hammer button is hidden. Otherwise, the hammer button follows isBuilding.
	/// </summary>
	void Update()
	{
		if (!hookButton.activeSelf && Building.isBuilding) {
			hammerButton.SetActive (true);
		} else {
			hammerButton.SetActive (false);
			Building.isBuilding = false;
		}
		// Edge detection on the water flag: the first frame in water hides every held object and
		// button once. Leaving water only re-arms the check, so the player must reselect an item.
		if (waterScript.isWater && !checkWater) {
			hookButton.SetActive (false);
			axeButton.SetActive (false);
			spearButton.SetActive (false);
			hammerObject.SetActive (false);
			axeObject.SetActive (false);
			glassObject.SetActive (false);
			fishObject.SetActive (false);
			fishRodObject.SetActive (false);
			spearObject.SetActive (false);
			spearBooObject.SetActive (false);
			torchObject.SetActive (false);
			Building.isBuilding = false;
			checkWater = true;
		} else if(!waterScript.isWater && checkWater)
		{
			checkWater = false;
		}
		// Saves when the game menu enters pause, once per pause, and skips writing after game
		// over. The flag clears when the pause ends, so that the next pause saves again.
		if (!gm.pause && isSaved)
			isSaved = false;
		if (gm.pause && !isSaved) {
			if (!playerStats.gameOver) {
				SaveItemsPanel ();
				SaveInventory ();
			}
			isSaved = true;
		}
	}

	/// <summary>
	/// The item-bar twin of SaveInventory: "ItemsPanelSlot"+index holds the slot's item ID, and an
	/// empty slot deletes its key.
	/// </summary>
	public void SaveItemsPanel()
	{
		for (int a = 0; a < itemPanel.childCount; a++)
		{
			if (itemPanel.GetChild(a).childCount > 0)
			{
				ProtectedPrefs.SetInt("ItemsPanelSlot" + a, 
				                      itemPanel.GetChild(a).GetComponent<Slot>().ID);
			}
			else
			{
				ProtectedPrefs.DeleteKey("ItemsPanelSlot" + a);
			}
		}
	}

	/// <summary>
	/// Rebuilds item-bar items from the saved keys. A stored ID must be a valid index into
	/// itemsPrefabs.
	/// </summary>
	public void LoadItemsPanel()
	{
		for (int a = 0; a < itemPanel.childCount; a++)
		{
			if (ProtectedPrefs.HasKey("ItemsPanelSlot" + a))
			{
				GameObject item = Instantiate(itemsPrefabs[ProtectedPrefs.GetInt("ItemsPanelSlot" + a)], Vector2.zero, Quaternion.identity);
				item.transform.parent = itemPanel.GetChild(a);
			}
		}
	}

	/// <summary>
	/// Refreshes the drag handlers when the inventory opens, so that they show the current slot
	/// contents.
	/// </summary>
	public void OpenInventory()
	{
		buttonsPanel.SetActive(false);
		craftsPanel.SetActive(false);
		inventoryPanel.SetActive(true);
        dHandlerUpdate();
	}

	public void CloseInventory()
	{
		inventoryPanel.SetActive(false);
		craftsPanel.SetActive(false);
		buttonsPanel.SetActive(true);
    }

	/// <summary>
	/// The item bar is hidden only while crafting, and CloseCrafts shows it again. Crafting counts
	/// are refreshed each time the panel opens.
	/// </summary>
	public void OpenCrafts()
	{
		itemPanel.gameObject.SetActive (false);
		buttonsPanel.SetActive(false);
		craftsPanel.SetActive(true);
		inventoryPanel.SetActive(false);
		craftingManager.UpdateResourcesCount ();
	}
	public void CloseCrafts()
	{
		itemPanel.gameObject.SetActive (true);
		inventoryPanel.SetActive(false);
		craftsPanel.SetActive (false);
		buttonsPanel.SetActive(true);
        dHandlerUpdate();
	}
	/// <summary>
	/// Both exit paths save unless the game is over, so that a finished run does not overwrite the
	/// saved items.
	/// </summary>
	void OnApplicationQuit()
	{
		if (!playerStats.gameOver) {
			SaveItemsPanel ();
			SaveInventory ();
		}
	}
	/// <summary>
	/// Mobile platforms may suspend the app without calling quit, so the save is also done when the
	/// app is paused (pauseStatus true).
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus) {
			if(!playerStats.gameOver)
			{
				SaveItemsPanel ();
				SaveInventory ();
			}
		}
	}

    // временное исправление бага, перед возвращением в инвентарь нужно обновить все кнопки - выключить их и включить по свежей
    public void dHandlerUpdate()
    {
        // Walks every item ID slot of the array, and null entries, such as those cleared in
        // RemoveItem, are skipped.
        for (int i = 0; i < dHandler.Length; i++)
        {
            if (dHandler[i] != null)
            {
                dHandler[i].UpdateInfo();
            }
        }
    }
}
