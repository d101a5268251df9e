/*
 * Activates Google Play Games as the social platform, signs the local user in, and offers showing
 * the leaderboard and reporting scores against android_ID.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class Leaderboard : MonoBehaviour {

	public static string ios_ID = string.Empty;
	public static string android_ID = "YOUR_LEADERBOARD_ID";
	
	void Awake(){
		// Activation comes in Awake so the platform is active before Start authenticates.
		GooglePlayGames.PlayGamesPlatform.Activate ();
	}

	void Start () {
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				Debug.Log ("Login Sucess");
			} else {
				Debug.Log ("Login failed");
			}
		});
	}

	public void LeaderboardShow(){
		((GooglePlayGames.PlayGamesPlatform) Social.Active).ShowLeaderboardUI (android_ID);
	}

	public static void ReportScore(int score)
	{
		// Scores are sent only after a successful sign-in; failed reports are just logged.
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(score, android_ID, success => {
				if (success)
				{
				}
				else
				{
					Debug.Log("Update Score Fail");
				}
			});
		}
	}
}
