using UnityEngine;

/// <summary>
/// The sea. isWater is true while the player is below the water level y = 0 that Float uses;
/// going in starts swimming and sets the shark on the player, coming out ends both.
/// </summary>
public class Water : MonoBehaviour {

	public bool isWater;
	private Transform tPlayer;
	private AnimationManager animationManager;

	void Awake () {
		tPlayer = GameObject.FindGameObjectWithTag ("Player").transform;
		animationManager = tPlayer.GetComponent<AnimationManager> ();
	}

	void Update () {
		bool inWater = tPlayer.position.y < 0;
		if (inWater != isWater) {
			isWater = inWater;
			if (isWater) {
				animationManager.animationState = animationManager.Swimming;
			} else {
				animationManager.animationState = animationManager.Idle;
			}
			// The shark that swims now; a dead one is replaced by a new object.
			GameObject shark = GameObject.FindGameObjectWithTag ("Shark");
			if (shark != null) {
				shark.GetComponent<SharkAI> ().isAttackPlayer = isWater;
			}
		}
	}
}
