// Stand-in for the Google Play Games plug-in and Unity's Social API, not the real ones: the sign-in service can't be had here. It keeps achievement steps in memory and prints one line for each call.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static PlayGamesPlatform Instance;
		Dictionary<string, int> achievements = new Dictionary<string, int>();

		public static void InitializeInstance(PlayGamesClientConfiguration config) { Instance = new PlayGamesPlatform(); }
		public static void Activate() { UnityEngine.Social.Active = Instance; }

		public void IncrementAchievement(string id, int steps, Action<bool> callback) {
			int done;
			achievements.TryGetValue(id, out done);
			achievements[id] = done + steps;
			Console.WriteLine("achievement " + id + " +" + steps + " = " + achievements[id]);
			callback(true);
		}

		public void SignOut() {
			UnityEngine.Social.localUser.authenticated = false;
			Console.WriteLine("signed out");
		}
	}
}

namespace UnityEngine {
	public static class Social {
		public class LocalUser {
			public bool authenticated;

			// Signs in once a platform is active.
			public void Authenticate(Action<bool> callback) {
				authenticated = Active != null;
				Console.WriteLine(authenticated ? "signed in" : "sign-in failed");
				callback(authenticated);
			}
		}

		public static object Active;
		public static LocalUser localUser = new LocalUser();

		public static void ReportProgress(string id, double progress, Action<bool> callback) {
			Console.WriteLine("achievement " + id + " reported " + progress + "%");
			callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Console.WriteLine("score " + score + " reported to " + board);
			callback(true);
		}

		public static void ShowAchievementsUI() { Console.WriteLine("achievements shown"); }
	}
}
