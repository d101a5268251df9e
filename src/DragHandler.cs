using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// On every item. id is the item's index in Inventory.itemsPrefabs, whose prefab name is the
/// prefs key of the item's count. It drags only out of an enabled Slot and goes back there when no
/// slot takes it.
/// </summary>
public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public int id;
	[HideInInspector]
	public bool isDragging;
	[HideInInspector]
	public Transform home;
	private Inventory inventoryManager;

	void Awake () {
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
	}

	void Start () {
		inventoryManager.dHandler [id] = this;
		UpdateInfo ();
	}

	/// <summary>
	/// Shows the stored count; at 0 or below the item leaves its slot, so the next pick-up makes a
	/// new one. An item whose count is hidden (a station's cooked food waiting to be taken) stays.
	/// </summary>
	public void UpdateInfo(){
		int count = ProtectedPrefs.GetInt (inventoryManager.itemsPrefabs [id].name);
		if (count <= 0 && transform.GetChild (0).gameObject.activeSelf) {
			Slot slot = transform.parent.GetComponent<Slot> ();
			if (slot != null) {
				slot.SetBackgroundState (false);
			}
			if (inventoryManager.dHandler [id] == this) {
				inventoryManager.dHandler [id] = null;
			}
			Destroy (gameObject);
		} else {
			transform.GetChild (0).GetComponent<Text> ().text = count.ToString ();
		}
	}

	public void OnBeginDrag(PointerEventData eventData){
		Slot slot = transform.parent.GetComponent<Slot> ();
		if (slot != null && slot.enabled) {
			home = transform.parent;
			isDragging = true;
			transform.SetParent (transform.root, true);
		}
	}

	public void OnDrag(PointerEventData eventData){
		if (isDragging) {
			transform.position = eventData.position;
		}
	}

	public void OnEndDrag(PointerEventData eventData){
		if (isDragging) {
			isDragging = false;
			if (transform.parent.GetComponent<Slot> () == null) {
				transform.SetParent (home, false);
				transform.localPosition = Vector3.zero;
			}
		}
	}
}
