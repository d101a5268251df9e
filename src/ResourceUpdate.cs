using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resource update.
/// </summary>
public class ResourceUpdate : MonoBehaviour
{
	/// <summary>
	/// What resource.
	/// </summary>
	public enum ResourceType
	{
		/// <summary>
		/// Each value reads its own stored counter in NeedUpdate. A new value needs a case there,
		/// or current keeps its last value.
		/// </summary>
		LEAVES   = 0,
		ROPE  = 1,
		SCRAP   = 2,
		WOOD   = 3,
		LEG  = 4,
		PALM  = 5
	}

	/// <summary>
	/// The text field.
	/// </summary>
	Text info;

	/// <summary>
	/// For update current count of needed materials.
	/// </summary>
	int current;

	/// <summary>
	/// count of needed materials.
	/// </summary>
	public int count;
	/// <summary>
	/// The type of the resource.
	/// </summary>
	public ResourceType resourceType;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		// Needs a Text component on the same object.
		info = GetComponent<Text> ();
	}

	/// <summary>
	/// To update the current state of materials.
	/// </summary>
	public void NeedUpdate ()
	{
		switch (resourceType) {
		case ResourceType.LEAVES:
			current = ProtectedPrefs.GetInt ("Leaves");
			break;
		case ResourceType.ROPE:
			current = ProtectedPrefs.GetInt ("Ropes");
			break;
		case ResourceType.SCRAP:
			current = ProtectedPrefs.GetInt ("Metal");
			break;
		case ResourceType.WOOD:
			current = ProtectedPrefs.GetInt ("Wood");
			break;
		case ResourceType.LEG:
			current = ProtectedPrefs.GetInt ("BigWood");
			break;
		case ResourceType.PALM:
			current = ProtectedPrefs.GetInt ("PalmBob");
			break;
		}
		// A stored count of 3 with count = 5 shows "3 / 5".
		info.text = string.Format ("{0} / {1}", current, count);
	}
}
