using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filters one unit of sea water at a time in filterSlot and hands clean water back through the
/// same slot, as Cooking does with food. Progress is saved per station, keyed by its world
/// position.
/// </summary>
public class WaterFilter : MonoBehaviour {

	public Transform filterSlot;
	public Image progressUi;
	/// <summary>
	/// The locked sea water shown while filtering: named and tagged like the item, no DragHandler.
	/// </summary>
	public GameObject waterSlot;
	public GameObject clearWater;
	private float progressValue;
	private bool isCompleted;
	private GameObject item;
	private Inventory inventoryManager;
	private GameMenu gm;
	private bool isSaved;

	void Awake () {
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
		gm = GameObject.FindGameObjectWithTag ("UI").GetComponent<GameMenu> ();
	}

	void Start () {
		isSaved = false;
		progressValue = ProtectedPrefs.GetFloat ("WaterFilt" + transform.position);
		progressUi.fillAmount = progressValue;
		if (progressValue >= 1) {
			isCompleted = true;
		} else if (progressValue > 0) {
			// A run stopped midway gets its locked water back without taking stock again.
			LockSlot ();
		}
		if (progressValue > 0) {
			filterSlot.GetComponent<Slot> ().SetBackgroundState (true);
		}
	}

	/// <summary>
	/// Drops the sea water key once its count has reached zero or below, as Cooking.CleanSlot does.
	/// </summary>
	public void CleanSlot(){
		if (filterSlot.childCount > 0 && filterSlot.GetChild (0).transform.tag == "WaterOb") {
			if (ProtectedPrefs.GetInt ("WaterSea") <= 0) {
				ProtectedPrefs.DeleteKey ("WaterSea");
			}
		}
	}

	void OnApplicationQuit(){
		ProtectedPrefs.SetFloat ("WaterFilt" + transform.position, progressValue);
	}

	void OnApplicationPause(bool pauseStatus){
		ProtectedPrefs.SetFloat ("WaterFilt" + transform.position, progressValue);
	}

	void LockSlot(){
		item = Instantiate (waterSlot, Vector2.zero, Quaternion.identity);
		item.transform.parent = filterSlot;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		filterSlot.GetComponent<Slot> ().enabled = false;
	}

	void Update () {
		if (!gm.pause && isSaved) {
			isSaved = false;
		}
		if (gm.pause && !isSaved) {
			ProtectedPrefs.SetFloat ("WaterFilt" + transform.position, progressValue);
			isSaved = true;
		}
		if (filterSlot.childCount > 0 && filterSlot.GetChild (0).transform.tag == "WaterOb" && !isCompleted) {
			if (item == null) {
				// One unit is taken. At 1 the key and the item go; otherwise the rest goes back to the
				// quick bar or the inventory.
				if (ProtectedPrefs.GetInt ("WaterSea") == 1) {
					ProtectedPrefs.DeleteKey ("WaterSea");
					inventoryManager.RemoveItem (25);
				} else {
					ProtectedPrefs.SetInt ("WaterSea", ProtectedPrefs.GetInt ("WaterSea") - 1);
					if (!inventoryManager.AddNewToItemsPanel (25, ProtectedPrefs.GetInt ("WaterSea"))) {
						inventoryManager.AddNewItemInInventory (25, ProtectedPrefs.GetInt ("WaterSea"));
					}
				}
				Destroy (filterSlot.GetChild (0).gameObject);
				LockSlot ();
				inventoryManager.dHandlerUpdate ();
			}
			progressValue += Time.deltaTime / 20;
			progressUi.fillAmount = progressValue;
			if (progressValue >= 0.99f) {
				progressValue = 1;
				Destroy (item);
				ProtectedPrefs.SetFloat ("WaterFilt" + transform.position, 1);
				isCompleted = true;
			}
		}
		// Delivery runs only while the station's panel is shown, as in Cooking.
		if (isCompleted && filterSlot.parent.gameObject.activeSelf) {
			if (ProtectedPrefs.GetInt ("WaterClear") > 0) {
				ProtectedPrefs.SetInt ("WaterClear", ProtectedPrefs.GetInt ("WaterClear") + 1);
			} else {
				ProtectedPrefs.SetInt ("WaterClear", 1);
				GameObject newitem = Instantiate (clearWater, Vector3.zero, Quaternion.identity);
				newitem.transform.parent = filterSlot;
				newitem.transform.localPosition = Vector3.zero;
				newitem.transform.localScale = Vector3.one;
			}
			progressValue = 0;
			progressUi.fillAmount = 0;
			ProtectedPrefs.SetFloat ("WaterFilt" + transform.position, 0);
			isCompleted = false;
			filterSlot.GetComponent<Slot> ().enabled = true;
			filterSlot.GetComponent<Slot> ().SetBackgroundState (true);
			inventoryManager.dHandlerUpdate ();
		}
	}
}
