/*
 * Runs one cast of a fishing rod. The first Update after fishing turns true throws a float
 * forward, and a timer then drives the bite sequence. A LineRenderer draws the line from rodPoint
 * to the float while it exists. The float is removed on timeout, when it strays too far, on
 * CatchFish, or when the component is disabled or destroyed. Timeout, straying and CatchFish also
 * switch the player's AnimationManager to FishGet.
 */
using UnityEngine;

public class FishingRod : MonoBehaviour {

	public Transform floatPrefab;
	public Transform rodPoint;
	/// <summary>
	/// Static, so setting it true from any code makes the next Update cast a new float.
	/// </summary>
	public static bool fishing = false;
	public GameObject fishButton;
	private Transform fl;
	private float timer;
	private LineRenderer linerenderer;
	private Transform tPlayer;
	private AnimationManager animationManager;
	private Inventory inventoryManager;

	void Awake(){
		animationManager = GameObject.FindGameObjectWithTag ("Player").GetComponent<AnimationManager> ();
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
		linerenderer = GetComponent<LineRenderer> ();
		tPlayer = GameObject.FindGameObjectWithTag ("Player").transform;
	}

	void Start () {	
		fishing = true;
		timer = 0f;
		fishButton.SetActive (false);
	}

	void Update () {
		if (fishing) {			
			fl = Instantiate (floatPrefab, transform.position, tPlayer.rotation);
			fl.GetComponent<Rigidbody> ().AddForce (tPlayer.forward *7f, ForceMode.Impulse);
			fishing = false;	
		} else {			
			timer += Time.deltaTime;
			// From 20 s the fish button shows. Until 21 s the float is pushed toward the world
			// origin in proportion to its position, and after that it is pulled along its own down
			// axis. At 23 s the bite ends unanswered.
			if (timer >= 20f && fl != null) {
				fishButton.SetActive (true);
				if (timer < 21f) {
					fl.GetComponent<Rigidbody> ().AddForce (-fl.position *0.005f, ForceMode.Impulse);			
				} else {
					fl.GetComponent<Rigidbody> ().AddForce (-fl.up*0.06f, ForceMode.Impulse);
				}
				if (timer >= 23f) {
					timer = 0f;
					fishButton.SetActive (false);
					animationManager.animationState = animationManager.FishGet;
					MessageArray.message.Add(Localization.GetText("FishButton"));
					Destroy (fl.gameObject);
				}
			}
		}
			
		if (fl != null) {
			linerenderer.enabled = true;
			linerenderer.SetPosition (0, rodPoint.position);
			linerenderer.SetPosition (1, fl.position);
		} else {
			linerenderer.enabled = false;
		}
		// A float 8 or more units from the player is dropped and the cast ends.
		if (fl != null && Vector3.Distance (tPlayer.position, fl.position) >= 8f) {
			timer = 0f;
			fishButton.SetActive (false);
			Destroy (fl.gameObject);
			animationManager.animationState = animationManager.FishGet;
		}
	}

	void OnDisable(){
		timer = 0f;
		if (fl != null) {
			if(fishButton.activeSelf){
				fishButton.SetActive (false);
			}
			Destroy (fl.gameObject);
		}
	}

	void OnDestroy(){
		if (fl != null) {
			if(fishButton.activeSelf){
				fishButton.SetActive (false);
			}
			Destroy (fl.gameObject);
		}
	}

	public void CatchFish(){
		fishButton.SetActive (false);
		// Only the first fish, when the stored count is 0 or less, adds item 27, to the item panel
		// or, if that fails, to the inventory; later fish only raise the count.
		if (ProtectedPrefs.GetInt ("FishCatched") > 0) {
			ProtectedPrefs.SetInt ("FishCatched", ProtectedPrefs.GetInt ("FishCatched") + 1);
		} else {
			ProtectedPrefs.SetInt ("FishCatched", 1);
			if (!inventoryManager.AddNewToItemsPanel (27, 1)) {
				inventoryManager.AddNewItemInInventory (27, 1);
			}
		}
		inventoryManager.dHandlerUpdate ();
		timer = 0f;
		animationManager.animationState = animationManager.FishGet;
		MessageArray.message.Add("+1 " + Localization.GetText("Fish"));
		Destroy (fl.gameObject);
	}
}
