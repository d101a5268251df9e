/*
 * Lets the player place buildable pieces. While the static isBuilding flag is on, Update keeps a
 * preview of the selected element under the camera's raycast and snaps it to a grid. When the flag
 * goes off, the preview and the rotate button are removed. ChangeCurrentBuilding picks the element
 * and spawns its preview, and ChangeRotation turns it in 90-degree steps. Build spends one unit of
 * the element's count stored in ProtectedPrefs under its name, spawns the real prefab, registers
 * it with SaveManager, starts the hammer animation and ends building mode.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class buildingObjects
{
	public string name;
	public GameObject prefab;
	public GameObject preview;
	public ObjectSorts sort;
}
	
public class Building : MonoBehaviour
{
	public List<buildingObjects> buildingElements = new List<buildingObjects>();
	private buildingObjects currentObject;
	private float gridSize = 2f;
	private Vector3 currentPosition;
	private Vector3 currentRotation;
	private Transform currentPreview;
	private Transform cam;
	private Face direction;
	public static bool isBuilding;
	public RaycastHit hit;
	private Vector3 offset;
	private int currentIndex;
	public GameObject rotateButton;
	public LayerMask layer;
	private SaveManager sm;
	private Inventory inventoryManager;
	private AnimationManager animationManager;

	void Awake () {
		animationManager = GetComponent<AnimationManager> ();
		cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		sm = GameObject.FindGameObjectWithTag ("GameController").GetComponent<SaveManager>();
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
	}

	void Start(){
		rotateButton.SetActive (false);
		currentIndex = 0;
		// Requires at least one entry in buildingElements; index 0 is the default selection.
		currentObject = buildingElements[0];
		ChangeCurrentBuilding(0);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	void Update(){
		if (isBuilding) {
			if (currentPreview == null) {
				// If the preview is missing, for example after it was destroyed when building last
				// ended, it is recreated for the first element. Each new building session
				// therefore starts at index 0.
				ChangeCurrentBuilding(0);
			} else {
				StartPreview ();
			}
		} else {
			if (currentPreview != null) {
				Destroy (currentPreview.gameObject);
			}
			if (rotateButton.activeSelf) {
				rotateButton.SetActive(false);
			}
		}
	}

	public void ChangeCurrentBuilding(int _current){
		currentIndex = _current;
		currentObject = buildingElements [_current];
		if (currentPreview != null) {
			Destroy (currentPreview.gameObject);
		}
		GameObject g = Instantiate(currentObject.preview, currentPosition, Quaternion.Euler(currentRotation));
		currentPreview = g.transform;
	}

	public void StartPreview(){
		rotateButton.SetActive (true);	
		// Only hits within 10 units on the given layers, other than this object itself, move the
		// preview; otherwise it stays where it was.
		if (Physics.Raycast (cam.position, cam.forward, out hit, 10f, layer) && hit.transform != transform) {
			ShowPreview (hit);
		}
	}

	public void ChangeRotation(){
		currentRotation  += new Vector3 (0f, 90f, 0f);
		// Cycles through 0, 90, 180 and 270 and back to 0, which keeps the exact angle tests for
		// walls valid.
		if (currentRotation.y > 270f) {
			currentRotation.y = 0f;
		}
	}

	public void ShowPreview(RaycastHit _hit){
		rotateButton.SetActive (true);

		switch (currentObject.sort) {
		case ObjectSorts.column:
			offset = new Vector3 (1, 0, 1);
			gridSize = 2f;
			break;
		case ObjectSorts.wall:
			gridSize = 2f;
			// At 0 or 180 degrees the wall's offset shifts along x; at 90 or 270 it shifts along
			// z.
			if (currentRotation.y == 0 || currentRotation.y == 180f) {
				offset = new Vector3 (1, 0, 0);
			} else {
				offset = new Vector3 (0, 0, 1);
			}
			break;
		case ObjectSorts.ladder:
			offset = new Vector3 (2, 2.3f, 2);
			gridSize = 2f;
			break;
		default:
			offset = new Vector3 (2, 2f, 2);
			gridSize = 2f;
			break;
		}	
	
		RaycastHit hit = _hit;
		if (currentObject.sort == ObjectSorts.foundation) {
			direction = GetHitFace (hit);

			if (direction == Face.Up || direction == Face.Down) {
				currentPosition = hit.point;
			} else 
			{
				// On a side face the point is pushed one unit outward, so snapping lands on the
				// neighbouring cell rather than the one that was hit.
				if (direction == Face.North) currentPosition = hit.point + new Vector3 (0, 0, 1);
				if (direction == Face.South) currentPosition  = hit.point + new Vector3 (0, 0, -1);
				if (direction == Face.East) currentPosition  = hit.point + new Vector3 (1, 0, 0);
				if (direction == Face.West) currentPosition  = hit.point + new Vector3 (-1, 0, 0);
			}
		} else {
			currentPosition = hit.point;
		}

		// Snaps in the offset's frame: subtract the offset, divide by gridSize, round, scale back
		// and add the offset. For a wall at 0 degrees with offset (1,0,0), hit (4.6,1.2,3.1)
		// becomes (3.6,1.2,3.1), then (1.8,0.6,1.55), rounds to (2,1,2), scales to (4,2,4) and
		// ends at (5,2,4).
		currentPosition -= offset;
		currentPosition /= gridSize;
		currentPosition = new Vector3 (Mathf.Round (
			currentPosition.x), 
			Mathf.Round (currentPosition.y),
			Mathf.Round (currentPosition.z)
		);
		currentPosition *= gridSize;
		currentPosition += offset;

		currentPreview.position = currentPosition;
		currentPreview.localEulerAngles = currentRotation;
	}



	public void Build(){
		PreviewObject preview = currentPreview.GetComponent<PreviewObject>();
		if (preview.isBuildable) {
			// The remaining count is read and written under the element's name, so a count of 0
			// quietly blocks placement.
			if (ProtectedPrefs.GetInt(buildingElements[currentIndex].name) >= 1){
				PlaceBuilding(); 
				ProtectedPrefs.SetInt(buildingElements[currentIndex].name,ProtectedPrefs.GetInt(buildingElements[currentIndex].name)-1);
				inventoryManager.dHandlerUpdate ();
			}
		}
	}

	private void PlaceBuilding(){
		rotateButton.SetActive (false);
		animationManager.animationState = animationManager.HammerBuild;
		Instantiate (currentObject.prefab, currentPosition, Quaternion.Euler (currentRotation));
		sm.CreateNew (currentObject.name, currentPosition, currentRotation);
		// Clearing the flag makes the next Update destroy the preview and hide the rotate button.
		isBuilding = false;
	}

	public static Face GetHitFace(RaycastHit facehit){

		// Subtracting up gives each axis-aligned normal a distinct vector; for example, normal
		// (0,0,-1) becomes (0,-1,-1), which is South. Unity's Vector3 equality tolerates only tiny
		// float error, so slanted normals return None.
		Vector3 d = facehit.normal - Vector3.up; 
		if (d == new Vector3 (0, -1, -1)) return Face.South;
		if (d == new Vector3 (0, -1, 1)) return Face.North;
		if (d == new Vector3 (0f, 0f, 0f)) return Face.Up;
		if (d == new Vector3 (0f, -2f, 0f)) return Face.Down;
		if (d == new Vector3 (-1, -1, 0)) return Face.West;
		if (d == new Vector3 (1, -1, 0)) return Face.East;
		return Face.None;
	} 
}
