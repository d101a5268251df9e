/*
 * Runs one cooking station: a raw fish, potato or shark item dropped into the cook slot is
 * consumed from the saved counts and cooked over about twenty seconds, then a cooked item is
 * offered and credited. Progress and the chosen food are saved under keys that include this
 * object's world position, so each station restores its own state in Start. Update drives the
 * cycle each frame in a fixed order: save on pause, advance any raw item in the slot, then run the
 * completion and collect steps. CleanSlot is a public helper that deletes a raw-food count key
 * once it has dropped to zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cooking : MonoBehaviour {

	public GameObject fish;
	public GameObject shark;
	public GameObject potato;
	public GameObject fireFx;
	public Transform cookSlot;
	public Image progressUi;
	/// <summary>
	/// Cooking progress from 0 to 1. It is also the value saved under "CookState" plus the
	/// position, where 1 means finished.
	/// </summary>
	private float progressValue;
	/// <summary>
	/// Set once progress reaches the threshold. While it is true the per-food branches in Update
	/// stop advancing.
	/// </summary>
	private bool isCompleted;
	public GameObject fishSlot;
	public GameObject cookedFish;
	public GameObject potatoSlot;
	public GameObject cookedPotato;
	public GameObject sharkSlot;
	public GameObject cookedShark;
	/// <summary>
	/// Placeholder shown in the slot while cooking. A null value tells Update that a raw item has
	/// just been dropped in and must be consumed.
	/// </summary>
	private GameObject item;
	/// <summary>
	/// Cooked item spawned into the slot. It is only created when the matching cooked count is
	/// below 1.
	/// </summary>
	private GameObject newitem;
	private Inventory inventoryManager;
	/// <summary>
	/// 0 means no food chosen, 1 is fish, 2 is potato and 3 is shark. It is saved under
	/// "CurrentItem" plus the position.
	/// </summary>
	private int currentId;
	private GameMenu gm;
	/// <summary>
	/// Latch that makes the pause save happen once per pause rather than on every paused frame.
	/// </summary>
	private bool isSaved;
	void Awake () {
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
		gm = GameObject.FindGameObjectWithTag ("UI").GetComponent<GameMenu> ();
	}
	void Start () {
		isSaved = false;
		// Any stored value of zero or less falls back to 0, so no food-specific branch matches.
		if (ProtectedPrefs.GetInt ("CurrentItem" + transform.position) > 0) {
			currentId = ProtectedPrefs.GetInt ("CurrentItem" + transform.position);
		} else {
			currentId = 0;
		}
		if (ProtectedPrefs.GetFloat("CookState" + transform.position) > 0) {
			// A saved 1 restores a finished station: the slot is re-enabled and the food's model
			// shown, with no placeholder needed.
			if (ProtectedPrefs.GetFloat ("CookState" + transform.position) == 1) {
				cookSlot.GetComponent<Slot>().enabled = true;
				progressUi.fillAmount = 1;
				progressValue = 1;
				if (currentId == 1) {
					fish.SetActive (true);
				} else if (currentId == 2) {
					potato.SetActive (true);
				} else if (currentId == 3) {
					shark.SetActive (true);
				}
				isCompleted = true;
			} else {
				// A partial value resumes cooking. The placeholder is recreated and assigned to
				// item, so Update treats the food as already consumed and does not take another.
				progressValue = ProtectedPrefs.GetFloat ("CookState" + transform.position);
				progressUi.fillAmount = progressValue;
				isCompleted = false;
				if (progressValue > 0 && progressValue < 1.0f) {
					if (currentId == 1) {
						item = Instantiate (fishSlot, Vector2.zero, Quaternion.identity);
					} else if (currentId == 2) {
						item = Instantiate (potatoSlot, Vector2.zero, Quaternion.identity);
					} else if (currentId == 3) {
						item = Instantiate (sharkSlot, Vector2.zero, Quaternion.identity);
					}
					item.transform.parent = cookSlot;
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = Vector3.one;
					cookSlot.GetComponent<Slot>().enabled = false;
				}
			}
			cookSlot.GetComponent<Slot>().SetBackgroundState(true);
		}else{
			fish.SetActive(false);
			potato.SetActive(false);
			shark.SetActive(false);
			progressValue = 0.0f;
		}
	}
	public void CleanSlot(){
		// Only the first child of the slot is checked, and only its tag chooses which count key
		// may be removed.
		if(cookSlot.childCount > 0 && cookSlot.GetChild(0).transform.tag == "FishOb"){
			if(ProtectedPrefs.GetInt ("FishCatched") <= 0){
				ProtectedPrefs.DeleteKey("FishCatched");
			}
		}else if(cookSlot.childCount > 0 && cookSlot.GetChild(0).transform.tag == "PotatoOb"){
			if(ProtectedPrefs.GetInt ("Potato") <= 0){
				ProtectedPrefs.DeleteKey("Potato");
			}
		}else if(cookSlot.childCount > 0 && cookSlot.GetChild(0).transform.tag == "SharkOb"){
			if(ProtectedPrefs.GetInt ("SharkMeat") <= 0){
				ProtectedPrefs.DeleteKey("SharkMeat");
			}
		}
	}
	void OnApplicationQuit(){
		ProtectedPrefs.SetFloat ("CookState" + this.transform.position, progressValue);
	}
	void OnApplicationPause(bool pauseStatus){
		ProtectedPrefs.SetFloat ("CookState" + this.transform.position, progressValue);
	}
	void Update () {
		// The latch resets when the game is unpaused, so the next pause saves progress again.
		if(!gm.pause && isSaved){
			isSaved = false;
		}
		if(gm.pause && !isSaved){
			ProtectedPrefs.SetFloat ("CookState" + this.transform.position, progressValue);
			isSaved = true;
		}
		// Fish branch. The potato and shark branches below repeat it with their own keys,
		// inventory ids and currentId values.
		if (cookSlot.childCount > 0 && cookSlot.GetChild(0).transform.tag == "FishOb" && isCompleted == false) {
			// Progress stops at 0.99 rather than 1 because it rises in frame-sized steps. The
			// value is then pinned to exactly 1 so the saved state reads as finished.
			if (progressValue >= 0.99f) {
				progressValue = 1;
				Destroy (item);
				ProtectedPrefs.SetFloat ("CookState" + this.transform.position, 1);
				isCompleted = true;
			} else {
				if(item == null){
					// With one fish left, the key is deleted and inventory entry 27 is removed.
					// Otherwise the count drops by one: for example 3 becomes 2, and the entry is
					// refreshed with 2, or re-added if refreshing fails.
					if(ProtectedPrefs.GetInt ("FishCatched") == 1){
						ProtectedPrefs.DeleteKey("FishCatched");
						inventoryManager.RemoveItem (27);
					}else{
						ProtectedPrefs.SetInt ("FishCatched",ProtectedPrefs.GetInt ("FishCatched") - 1);
						if(!inventoryManager.AddNewToItemsPanel(27,ProtectedPrefs.GetInt ("FishCatched"))){
							inventoryManager.AddNewItemInInventory (27,ProtectedPrefs.GetInt ("FishCatched"));
						}
					}
					// The dropped raw item is swapped for a placeholder, and the slot is disabled
					// so no other item can be dropped in until cooking ends.
					Destroy (cookSlot.GetChild (0).gameObject);
					item = Instantiate (fishSlot, Vector2.zero, Quaternion.identity);
					item.transform.parent = cookSlot;
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = Vector3.one;
					cookSlot.GetComponent<Slot>().enabled = false;
					ProtectedPrefs.SetInt ("CurrentItem" + transform.position,1);
					currentId = 1;
					inventoryManager.dHandlerUpdate ();
				}
				// Dividing deltaTime by 20 means about 19.8 seconds of frames to reach 0.99. At 60
				// fps each frame adds about 0.00083.
				progressValue += Time.deltaTime / 20;
				progressUi.fillAmount = progressValue;
			}
			// Fire and the food model are switched on once, on the first frame the fire is found
			// off.
			if (fireFx.activeSelf == false) {
				fireFx.SetActive (true);
				fish.SetActive (true);
			}
		}
		if (cookSlot.childCount > 0 && cookSlot.GetChild(0).transform.tag == "PotatoOb" && isCompleted == false) {
			if (progressValue >= 0.99f) {
				progressValue = 1;
				Destroy (item);
				ProtectedPrefs.SetFloat ("CookState" + this.transform.position, 1);
				isCompleted = true;
			} else {
				if(item == null){
					if(ProtectedPrefs.GetInt ("Potato") == 1){
						ProtectedPrefs.DeleteKey("Potato");
						inventoryManager.RemoveItem (8);
					}else{
						ProtectedPrefs.SetInt ("Potato",ProtectedPrefs.GetInt ("Potato") - 1);
						if(!inventoryManager.AddNewToItemsPanel(8,ProtectedPrefs.GetInt ("Potato"))){
							inventoryManager.AddNewItemInInventory (8,ProtectedPrefs.GetInt ("Potato"));
						}
					}
					Destroy (cookSlot.GetChild (0).gameObject);
					item = Instantiate (potatoSlot, Vector2.zero, Quaternion.identity);
					item.transform.parent = cookSlot;
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = Vector3.one;
					cookSlot.GetComponent<Slot>().enabled = false;
					ProtectedPrefs.SetInt ("CurrentItem" + transform.position,2);
					currentId = 2;
					inventoryManager.dHandlerUpdate ();
				}
				progressValue += Time.deltaTime / 20;
				progressUi.fillAmount = progressValue;
			}
			if(fireFx.activeSelf == false){
				fireFx.SetActive (true);
				potato.SetActive(true);
			}
		}
		if (cookSlot.childCount > 0 && cookSlot.GetChild(0).transform.tag == "SharkOb" && isCompleted == false) {
			if (progressValue >= 0.99f) {
				progressValue = 1;
				Destroy (item);
				ProtectedPrefs.SetFloat ("CookState" + this.transform.position, 1);
				isCompleted = true;
			} else {
				if(item == null){
					if(ProtectedPrefs.GetInt ("SharkMeat") == 1){
						ProtectedPrefs.DeleteKey("SharkMeat");
						inventoryManager.RemoveItem (30);
					}else{
						ProtectedPrefs.SetInt ("SharkMeat",ProtectedPrefs.GetInt ("SharkMeat") - 1);
						if(!inventoryManager.AddNewToItemsPanel(30,ProtectedPrefs.GetInt ("SharkMeat"))){
							inventoryManager.AddNewItemInInventory (30,ProtectedPrefs.GetInt ("SharkMeat"));
						}
					}
					Destroy (cookSlot.GetChild (0).gameObject);
					item = Instantiate (sharkSlot, Vector2.zero, Quaternion.identity);
					item.transform.parent = cookSlot;
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = Vector3.one;
					cookSlot.GetComponent<Slot>().enabled = false;
					ProtectedPrefs.SetInt ("CurrentItem" + transform.position,3);
					currentId = 3;
					inventoryManager.dHandlerUpdate ();
				}
				progressValue += Time.deltaTime / 20;
				progressUi.fillAmount = progressValue;
			}
			if(fireFx.activeSelf == false){
				fireFx.SetActive (true);
				shark.SetActive (true);
			}
		}
		// Completion work only runs while the slot's parent panel is active.
		if (isCompleted == true && cookSlot.transform.parent.gameObject.activeSelf == true) {
			if (isCompleted == true && fireFx.activeSelf == true) {
				fireFx.SetActive (false);
				cookSlot.GetComponent<Slot>().enabled = true;
				cookSlot.GetComponent<Slot>().SetBackgroundState(true);
			}
			// A cooked item is offered only when the saved cooked count is below 1. Otherwise
			// newitem stays null and the collect step just increments the count.
			if (newitem == null) {
					if (currentId == 1) {
						if (ProtectedPrefs.GetInt ("Fish") < 1) {
							newitem = Instantiate (cookedFish, Vector3.zero, Quaternion.identity);
							// The cooked item's first child stays hidden until the item is
							// credited below.
							newitem.transform.GetChild(0).gameObject.SetActive(false);
							newitem.transform.parent = cookSlot;
							newitem.transform.localPosition = Vector3.zero;
							newitem.transform.localScale = Vector3.one;
						}
					} else if (currentId == 2) {
						if (ProtectedPrefs.GetInt ("PotatoCooked") < 1) {
							newitem = Instantiate (cookedPotato, Vector3.zero, Quaternion.identity);
							newitem.transform.GetChild(0).gameObject.SetActive(false);
							newitem.transform.parent = cookSlot;
							newitem.transform.localPosition = Vector3.zero;
							newitem.transform.localScale = Vector3.one;
						}
					} else if (currentId == 3) {
						if (ProtectedPrefs.GetInt ("SharkCooked") < 1) {
							newitem = Instantiate (cookedShark, Vector3.zero, Quaternion.identity);
							newitem.transform.GetChild(0).gameObject.SetActive(false);
							newitem.transform.parent= cookSlot;
							newitem.transform.localPosition = Vector3.zero;
							newitem.transform.localScale = Vector3.one;
						}
					}
			}
			// The collect step runs when the slot is empty or its first child is still named as a
			// raw-food clone.
			if (cookSlot.childCount == 0 || cookSlot.GetChild (0).gameObject.name == "FishCatched(Clone)" 
				|| cookSlot.GetChild (0).gameObject.name == "Potato(Clone)" || cookSlot.GetChild (0).gameObject.name == "SharkMeat(Clone)") {
				if(currentId == 1){
					// The first cooked item sets the count to 1, shows the item, registers its
					// DragHandler in inventory slot 28 and releases newitem. If some are already
					// held, the count just goes up by one.
					if (ProtectedPrefs.GetInt ("Fish") <= 0) {
						ProtectedPrefs.SetInt ("Fish", 1);
						newitem.transform.GetChild(0).gameObject.SetActive(true);
						inventoryManager.dHandler[28] = newitem.gameObject.GetComponent<DragHandler> ();
						newitem = null;
					} else {
						ProtectedPrefs.SetInt ("Fish", ProtectedPrefs.GetInt ("Fish") + 1);
					}
					fish.SetActive(false);
				}else if(currentId == 2){
					if (ProtectedPrefs.GetInt ("PotatoCooked") <= 0) {
						ProtectedPrefs.SetInt ("PotatoCooked", 1);
						newitem.transform.GetChild(0).gameObject.SetActive(true);
						inventoryManager.dHandler[29] = newitem.gameObject.GetComponent<DragHandler> ();
						newitem = null;
					} else {
						ProtectedPrefs.SetInt ("PotatoCooked", ProtectedPrefs.GetInt ("PotatoCooked") + 1);
					}
					potato.SetActive(false);
				}else if(currentId == 3){
					if (ProtectedPrefs.GetInt ("SharkCooked") <= 0) {
						ProtectedPrefs.SetInt ("SharkCooked", 1);
						newitem.transform.GetChild(0).gameObject.SetActive(true);
						inventoryManager.dHandler[31] = newitem.gameObject.GetComponent<DragHandler> ();
						newitem = null;
					} else {
						ProtectedPrefs.SetInt ("SharkCooked", ProtectedPrefs.GetInt ("SharkCooked") + 1);
					}
					shark.SetActive(false);
				}
				// Resetting progress and the saved state to 0 and clearing isCompleted readies the
				// station for another raw item.
				progressValue = 0;
				progressUi.fillAmount = 0;
				ProtectedPrefs.SetFloat ("CookState" + this.transform.position, 0);
				isCompleted = false;
				inventoryManager.dHandlerUpdate ();
			}
		}
		
		// This repeats the fire shut-off outside the panel-active check, so the fire still turns
		// off when the panel is hidden.
		if(isCompleted == true && fireFx.activeSelf == true){
			fireFx.SetActive (false);
			cookSlot.GetComponent<Slot>().enabled = true;
			cookSlot.GetComponent<Slot>().SetBackgroundState(true);
		}
	}

}
