/*
 * Charges and throws the hook while the shared hooking flag is held, then draws the line to it.
 * Holding raises hookPower; releasing spawns the hook prefab, or hookDevil for hookType 1, and
 * throws it along the camera forward plus up. cantHook blocks a second throw until the hook is
 * gone and the button is released. While a hook exists and the button is held, Float.hookSpeed is
 * set so the hook reels in.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hook : MonoBehaviour {

	/// <summary>
	/// Written by HookHandler on pointer down and up.
	/// </summary>
	public static bool hooking;
	public int hookType;
	public Transform hookPrefab;
	public Transform hookDevil;
	private Transform hookInstance;
	private float hookPower;
	private LineRenderer linerenderer;
	private AnimationManager animationManager;
	public Image powerImage;
	private Transform cam;
	public Transform pass;
	private bool cantHook;

	void Awake () {
		linerenderer = GetComponent<LineRenderer>();
		animationManager = GameObject.FindGameObjectWithTag("Player").GetComponent<AnimationManager> ();
		cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		cantHook = false;
	}
	
	void Update () {
		if(hooking && hookInstance == null && !cantHook){
			if(hookType == 0){
				// Charge grows 7 per second, capped near HookLevel.distance for hookType 0 or 10 for
				// hookType 1. Any nonzero charge is raised to at least 2 on release.
				if(hookPower<HookLevel.distance)
					hookPower+=Time.deltaTime*7;
				powerImage.fillAmount = hookPower/HookLevel.distance;
			}
			else if(hookType == 1){
				if(hookPower<10)
					hookPower+=Time.deltaTime*7;
				powerImage.fillAmount = hookPower/10;
			}
		}
		else{
			if(hookPower>0 && hookInstance == null){
				if(hookPower < 2){
					hookPower = 2;
				}
				// Euler angles wrap to 0–360, so the second test also admits camera pitches above
				// the horizon.
				if(cam.localEulerAngles.x < 25 || cam.localEulerAngles.x >= 65){
					if(hookType==0){
						hookInstance = Instantiate (hookPrefab, transform.position, transform.rotation);
					}
					else if(hookType==1){
						hookInstance = Instantiate (hookDevil, transform.position, transform.rotation);
					}
					// An impulse applies the whole charge at once, so a charge of 2 gives a
					// velocity change of 2 divided by the hook's mass.
					hookInstance.GetComponent <Rigidbody> ().AddForce((cam.forward+transform.up)*hookPower,ForceMode.Impulse);
					animationManager.animationState = animationManager.HookDrop;
					cantHook=true;
				}
				else{
					// When the camera angle is outside the allowed range, a hint is shown and the
					// charge is discarded below.
					MessageArray.message.Add(Localization.GetText("HookInfo"));
				}
			}
			powerImage.fillAmount = 0;
			hookPower = 0;
		}
		if(hookInstance != null){
			if(hooking)
				Float.hookSpeed = 5;
			linerenderer.enabled = true;
			linerenderer.SetPosition (0,transform.position);
			linerenderer.SetPosition (1,hookInstance.position);
		}
		else{
			// The rope is hidden and throwing re-armed only after the hook is destroyed and the
			// button is up.
			if(cantHook && !hooking){
				linerenderer.enabled = false;
				cantHook = false;
			}
		}
	}
}
