using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queue of messages for the player. The component in the game's UI takes them in order, one per
/// frame, and shows each as a MessageBlock made from messagePrefab under its transform.
/// </summary>
public class MessageArray : MonoBehaviour {

	public static List<string> message = new List<string>();
	public GameObject messagePrefab;

	void Update () {
		if (message.Count > 0) {
			GameObject block = Instantiate (messagePrefab);
			block.transform.SetParent (transform, false);
			block.GetComponent<MessageBlock> ().message = message [0];
			message.RemoveAt (0);
		}
	}
}
