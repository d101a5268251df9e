using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On a building piece's preview, with a trigger collider. The preview can be built while it
/// overlaps no placed piece (layer 9); pieces side by side on the grid touch without overlapping.
/// </summary>
public class PreviewObject : MonoBehaviour {

	public bool isBuildable = true;
	private List<Collider> pieces = new List<Collider> ();

	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == 9) {
			pieces.Add (other);
		}
	}

	void OnTriggerExit(Collider other){
		pieces.Remove (other);
	}

	void Update () {
		// A piece deleted while overlapping sends no exit, so it is dropped here.
		pieces.RemoveAll (piece => piece == null);
		isBuildable = pieces.Count == 0;
	}
}
