using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One cell of the quick bar, the inventory grid or a station. It holds at most one item, its
/// first child, and takes an item dropped on it while it is enabled and empty.
/// </summary>
public class Slot : MonoBehaviour, IDropHandler {

	/// <summary>
	/// Null when the slot is empty or holds a station's locked item.
	/// </summary>
	public DragHandler item {
		get {
			if (transform.childCount > 0) {
				return transform.GetChild (0).GetComponent<DragHandler> ();
			}
			return null;
		}
	}

	/// <summary>
	/// The itemsPrefabs index of the item held, or -1.
	/// </summary>
	public int ID {
		get {
			if (item != null) {
				return item.id;
			}
			return -1;
		}
	}

	public void SetBackgroundState(bool state){
		GetComponent<Image> ().enabled = state;
	}

	public void OnDrop(PointerEventData eventData){
		if (!enabled || transform.childCount > 0 || eventData.pointerDrag == null) {
			return;
		}
		DragHandler dragged = eventData.pointerDrag.GetComponent<DragHandler> ();
		if (dragged != null && dragged.isDragging) {
			// The slot the item came from goes dark.
			dragged.home.GetComponent<Slot> ().SetBackgroundState (false);
			dragged.transform.SetParent (transform, false);
			dragged.transform.localPosition = Vector3.zero;
			SetBackgroundState (true);
		}
	}
}
