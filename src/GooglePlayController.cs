/*
 * Keeps one instance alive across scenes; it activates the Play Games platform and signs in at
 * start, and later copies destroy themselves. Achievement and score calls are made only while the
 * local user is authenticated, and their results are ignored. OnSignIn fires only on a successful
 * sign-in, while OnSignOut fires after every SignOut call.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayController : MonoBehaviour {
	public delegate void SignEvent();

	public event SignEvent OnSignIn;
	public event SignEvent OnSignOut;
	
	public static GooglePlayController googlePlayController;
	
	
	void Awake() {
		if (googlePlayController == null) {
			DontDestroyOnLoad(gameObject);
			googlePlayController = this;
			
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			
			SignIn();
		} else if (googlePlayController != this) {
			Destroy(gameObject);
		}
	}

	public void ReportAchievement(string id) {
		if (Social.localUser.authenticated) {
			// A progress of 100 marks the achievement fully unlocked.
			Social.ReportProgress(id, 100.0f, (bool success) => {});
		}
	}

	public void IncrementAchievement(string id) {
		IncrementAchievement(id, 1);
	}
	/// <summary>
	/// Adds steps to an incremental achievement; the one-argument overload adds 1.
	/// </summary>
	public void IncrementAchievement(string id, int steps) {
		if (Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) => {});
		}
	}

	public void ReportScore(int score) {
		if (Social.localUser.authenticated) {
			Social.ReportScore(score, "LEADERBOARD_ID_COINS_COLLECTED", (bool success) => {});
		}
	}

	public void ShowAchievements() {
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		}
	}

	public void SignIn() {
		if (Social.localUser.authenticated) {
			return;
		}
		Social.localUser.Authenticate((bool success) => {
			if (success && OnSignIn != null) {
				OnSignIn();
			}
		});
	}
	
	public void SignOut() {
		PlayGamesPlatform.Instance.SignOut();
		if (OnSignOut != null) {
			OnSignOut();
		}
	}
}
