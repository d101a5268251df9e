/*
 * Drives the hand's legacy Animation as a small state machine. animationState holds one handler,
 * which Update calls every frame, and other scripts change the action by assigning a new handler.
 * Each handler sets its clip's speed from the matching AnimationSet and calls Play. Legacy
 * Animation.Play does not rewind a clip that is already playing, so repeating the call each frame
 * just keeps the clip running. One-shot handlers check normalizedTime and hand control to Idle,
 * Swimming or null; looping ones run until replaced, and several handlers also set the static
 * ItemAbserb.canAbserb flag.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour {

	[System.Serializable]
	public class AnimationSet
	{
		public AnimationClip animation; 
		public float speedAnimation = 1f;
	}
	public AnimationSet idleAnimation;
	public AnimationSet hammerAnimation;	
	public AnimationSet swimmAnimation;	
	public AnimationSet spearAnimation;	
	public AnimationSet fishingAnimation;	
	public AnimationSet getfishAnimation;	
	public AnimationSet fishAnimation;	
	public AnimationSet takeitemAnimation;	
	public AnimationSet getwaterAnimation;	
	public AnimationSet torchAnimation;	
	public AnimationSet hookdropAnimation;	
	public AnimationSet hookhideAnimation;	

	private Animation animationComponent;		
	private Inventory inventoryManager;
	private Water waterScript;
	/// <summary>
	/// The current per-frame action. Null stops Update from calling anything, and the hand stays on
	/// whatever clip last played.
	/// </summary>
	public AnimationHandle animationState;
	public delegate void AnimationHandle();

	/// <summary>
	/// Looks up the Water-tagged, Hand-tagged and GameController objects, so all three must exist
	/// in the scene when this component wakes.
	/// </summary>
	void Awake () {
		waterScript = GameObject.FindGameObjectWithTag ("Water").GetComponent<Water>();
		animationComponent = GameObject.FindGameObjectWithTag("Hand").GetComponent<Animation>();
		inventoryManager = GameObject.Find ("GameController").GetComponent<Inventory> ();
	}

	void Start(){
		// Every session starts in the idle state, so the first frames play the idle clip.
		animationState = new AnimationHandle (Idle);
	}

	void Update () {
		if (animationState != null) {
			animationState ();
		}
	}

	public void Idle(){
		animationComponent [idleAnimation.animation.name].speed = idleAnimation.speedAnimation;
		animationComponent.Play (idleAnimation.animation.name);
		ItemAbserb.canAbserb = true;
	}

	public void HammerBuild() {
		ItemAbserb.canAbserb = false;
		animationComponent [hammerAnimation.animation.name].speed = hammerAnimation.speedAnimation;
		animationComponent.Play (hammerAnimation.animation.name);
		// At 0.7 the swing is 70% through one playback, so control returns to Idle before the
		// hammer clip finishes.
		if (animationComponent [hammerAnimation.animation.name].normalizedTime > 0.7f) {
			animationState = new AnimationHandle (Idle);
		}
	}

	public void Swimming() {
		animationComponent [swimmAnimation.animation.name].speed = swimmAnimation.speedAnimation;
		animationComponent.Play (swimmAnimation.animation.name);
	}

	public void Spear() {
		ItemAbserb.canAbserb = false;
		animationComponent [spearAnimation.animation.name].speed = spearAnimation.speedAnimation;
		animationComponent.Play (spearAnimation.animation.name);
		if (animationComponent [spearAnimation.animation.name].normalizedTime > 0.9f) {
			// Clearing the state stops Update from calling any handler, so nothing follows the
			// spear clip until another script assigns a handler.
			animationState = null;
		}
	}
		
	public void FishGet() {
		ItemAbserb.canAbserb = false;
		animationComponent [getfishAnimation.animation.name].speed = getfishAnimation.speedAnimation;
		animationComponent.Play (getfishAnimation.animation.name);
		if (animationComponent [getfishAnimation.animation.name].normalizedTime > 0.9f) {
			animationState = new AnimationHandle (Idle);
			// Once the catch clip is 90% through, slot 0 of the item panel is selected along with
			// the return to Idle.
			inventoryManager.ItemPanelSelect(0);
		}
	}

	public void Fishing() {
		ItemAbserb.canAbserb = false;
		animationComponent [fishingAnimation.animation.name].speed = fishingAnimation.speedAnimation;
		animationComponent.Play (fishingAnimation.animation.name);
	}

	public void TakeFish() {
		animationComponent [fishAnimation.animation.name].speed = fishAnimation.speedAnimation;
		animationComponent.Play (fishAnimation.animation.name);
		if (animationComponent [fishAnimation.animation.name].normalizedTime > 0.9f) {
			animationState = new AnimationHandle (Idle);
		}
	}

	public void TakeItem() {
		animationComponent [takeitemAnimation.animation.name].speed = takeitemAnimation.speedAnimation;
		animationComponent.Play (takeitemAnimation.animation.name);
		if (animationComponent [takeitemAnimation.animation.name].normalizedTime > 0.9f) {
			// The follow-up state depends on the water check, so picking something up while in
			// water resumes swimming instead of idling.
			if (waterScript.isWater) {
				animationState = new AnimationHandle (Swimming);
			} else {
				animationState = new AnimationHandle (Idle);
			}
		}
	}

	public void GetWater() {
		ItemAbserb.canAbserb = false;
		animationComponent [getwaterAnimation.animation.name].speed = getwaterAnimation.speedAnimation;
		animationComponent.Play (getwaterAnimation.animation.name);
		if (animationComponent [getwaterAnimation.animation.name].normalizedTime > 0.6f) {
			animationState = new AnimationHandle (Idle);
		}
	}

	public void HookDrop() {
		ItemAbserb.canAbserb = false;
		animationComponent [hookdropAnimation.animation.name].speed = hookdropAnimation.speedAnimation;
		animationComponent.Play (hookdropAnimation.animation.name);
		if (animationComponent [hookdropAnimation.animation.name].normalizedTime > 0.6f) {
			animationState = new AnimationHandle (Idle);
		}
	}

	public void HookHide() {
		animationComponent [hookhideAnimation.animation.name].speed = hookhideAnimation.speedAnimation;
		animationComponent.Play (hookhideAnimation.animation.name);
	}

	public void Torch() {
		animationComponent [torchAnimation.animation.name].speed = torchAnimation.speedAnimation;
		animationComponent.Play (torchAnimation.animation.name);
	}

	/// <summary>
	/// Plays the torch clip in reverse: speed -1 with time set to the clip's length starts on the
	/// last frame and runs back toward the first. Torch restores the configured speed, so switching
	/// back to it plays the clip forward again.
	/// </summary>
	public void TorchHide() {
		animationComponent [torchAnimation.animation.name].speed = -1f;
		animationComponent [torchAnimation.animation.name].time = animationComponent [torchAnimation.animation.name].length;
		animationComponent.Play (torchAnimation.animation.name);
	}
}
