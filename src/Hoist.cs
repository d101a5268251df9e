/*
 * Moves a platform vertically between trigger points found by raycasts and shows or hides the up
 * and down buttons. Each arrow button starts the animation, raycasts to set the target height in
 * pointPosition and flags movement. Update then slides the platform there, and on arrival stops
 * the animation and rechecks every direction to refresh the buttons.
 */
using UnityEngine;

public class Hoist : MonoBehaviour {
	private Animation animation;
	public Rigidbody platform;
	public GameObject upButton;
	public GameObject downButton;
	public Transform raycast;
	private Vector3 pointPosition;
	private bool isMove;

	void Awake(){
		animation = GetComponent<Animation>();
	}

	void Start () {
		animation[animation.clip.name].speed = 0.2f;
		animation.Stop();
		// The down check runs first, so a trigger found above overwrites the starting target.
		CheckPlatformDown();
		CheckPlatformUp();
		GroundCheck();
		isMove = false;
	}
	
	void Update () {
		if(isMove){
			// Only y changes, at 1.2 units per second.
			platform.position = Vector3.MoveTowards(platform.position,new Vector3(platform.position.x,pointPosition.y,platform.position.z),1.2f*Time.deltaTime);
			// Exact equality works because MoveTowards lands on the target exactly once within
			// reach.
			if(platform.position.y == pointPosition.y){
				isMove = false;
				animation.Stop();
				CheckPlatformDown();
				CheckPlatformUp();
				GroundCheck();
			}
		}
	}

	public void arrowUp(){
		// A press is ignored while the move animation is still playing.
		if(!animation.IsPlaying("HoistMove")){
			animation[animation.clip.name].speed = 0.1f;
			animation.Play("HoistMove");
			CheckPlatformUp();
			isMove = true;
		}
	}

	public void arrowDown(){
		if(!animation.IsPlaying("HoistMove")){
			// A negative speed plays the same clip backwards for descent.
			animation[animation.clip.name].speed = -0.1f;
			animation.Play("HoistMove");
			CheckPlatformDown();
			isMove = true;
		}
	}

	void CheckPlatformUp(){
		RaycastHit hit;
		// The mask selects layers 9 and 16; only a HoistTrigger within 3 units above enables the
		// up button and sets the target.
		if(Physics.Raycast(raycast.position,transform.up,out hit,3,65536|512)){
			if(hit.transform.tag == "HoistTrigger"){
				upButton.SetActive(true);
				pointPosition.y = hit.transform.position.y;
			}
			else if(hit.transform.tag != "HoistTrigger")
				upButton.SetActive(false);
		}
		else
		upButton.SetActive(false);
	}

	void CheckPlatformDown(){
		RaycastHit hit;
		// If nothing is hit, pointPosition keeps its previous height.
		if(Physics.Raycast(raycast.position,-transform.up,out hit,3,512)){
			if(hit.transform.tag == "HoistTrigger" || hit.transform.tag == "Foundation" || hit.transform.tag == "Roof"){
				pointPosition.y = hit.transform.position.y;
			}
		}
	}

	void GroundCheck(){
		RaycastHit hit;
		if(Physics.Raycast(raycast.position,-transform.up,out hit)){
			if(hit.transform.tag == "Foundation" || hit.transform.tag == "Roof"){
				// The down button appears only when the platform is more than 1 unit above the
				// foundation or roof below it.
				if(Vector3.Distance(platform.position,hit.point)>1)
					downButton.SetActive(true);
				else
					downButton.SetActive(false);
			}
		}
	}

}
