using UnityEngine;

/// <summary>
/// On the main camera: the mouse's X axis turns the player left and right, its Y axis tilts the
/// camera up and down, both scaled by Sensitivity. The tilt stops at straight up and straight down.
/// </summary>
public class MouseLook : MonoBehaviour {

	/// <summary>
	/// Set from the pause menu's slider through PlayerStats.SensetiveChange.
	/// </summary>
	public static float Sensitivity = 0.35f;
	private Transform tPlayer;
	private float pitch;

	void Awake () {
		tPlayer = GameObject.FindGameObjectWithTag ("Player").transform;
	}

	void Update () {
		tPlayer.rotation = tPlayer.rotation * Quaternion.Euler (0f, Input.GetAxis ("Mouse X") * Sensitivity, 0f);
		pitch = Mathf.Clamp (pitch - Input.GetAxis ("Mouse Y") * Sensitivity, -90f, 90f);
		transform.localEulerAngles = new Vector3 (pitch, 0f, 0f);
	}
}
