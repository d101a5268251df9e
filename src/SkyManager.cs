using UnityEngine;

/// <summary>
/// Counts the time on the raft in game hours and sets the ambient light for the time of day from
/// SkyAmbient's gradients. playtime is saved like the player's stats, and not after game over.
/// </summary>
public class SkyManager : MonoBehaviour {

	public float playtime;
	/// <summary>
	/// Game hours per second of game time; 0.0167 makes one game minute a second.
	/// </summary>
	public float timeSpeed = 0.0167f;
	public SkyAmbient ambient = new SkyAmbient ();
	private PlayerStats playerStats;

	void Awake () {
		playerStats = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerStats> ();
	}

	void Start () {
		if (ProtectedPrefs.GetFloat ("PlayTime") > 0) {
			playtime = ProtectedPrefs.GetFloat ("PlayTime");
		}
	}

	void Update () {
		playtime += Time.deltaTime * timeSpeed;
		float dayTime = playtime % 24 / 24;
		RenderSettings.ambientSkyColor = ambient.SkyColor.Evaluate (dayTime);
		RenderSettings.ambientEquatorColor = ambient.EquatorColor.Evaluate (dayTime);
		RenderSettings.ambientGroundColor = ambient.GroundColor.Evaluate (dayTime);
	}

	void OnDestroy () {
		SavePlaytime ();
	}

	void OnApplicationQuit () {
		SavePlaytime ();
	}

	void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			SavePlaytime ();
		}
	}

	void SavePlaytime () {
		if (!playerStats.gameOver) {
			ProtectedPrefs.SetFloat ("PlayTime", playtime);
		}
	}
}
