using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as example/ builds and runs it, and reads what the screen and the stand-ins show.
/// Times: a level 1 ball, fired every 1.5 s at 4 units/s from z = 10, meets the fan at 2.1 s,
/// cracks the screen at 3 s and passes the camera at 5 s; wave 1 ends at 9.55 s when none is stopped.
/// </summary>
public class GameTests {
	/// <summary>
	/// Console output is redirected only while the commands run and is restored even if one throws.
	/// </summary>
	static string Run(params string[] lines) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach (string line in lines) {
				Program.Run(line);
			}
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static string Fresh(int scene) {
		// The controllers outlive scene loads, so without this reset the new copies would destroy
		// themselves and state would carry over from earlier tests.
		GooglePlayController.googlePlayController = null;
		SettingsController.settingsController = null;
		LevelsController.levelsController = null;
		AdsController.adsController = null;
		Social.localUser.authenticated = false;
		AudioListener.volume = 1;
		Input.touches.Clear();
		return Run("load " + scene);
	}

	// Fires every ball at (x, y).
	static Gun Aim(float x, float y) {
		Gun gun = GameObject.FindGameObjectWithTag("Gun").GetComponent<Gun>();
		gun.BulletRange1 = gun.BulletRange2 = new Vector3(x, y, 10);
		return gun;
	}

	static GameObject[] Fans() {
		return GameObject.FindGameObjectsWithTag("Fan");
	}

	[Fact]
	public void LevelStartsWithItsFanFirstWaveFullHealthAndSettings() {
		Fresh(1);
		string shown = Run("wait 1", "show");
		Assert.Contains("Wave: 1 (alpha 1.00)", shown);
		Assert.Contains("health 1.00", shown);
		Assert.Contains("fan at (0.00, 0.00, 0.00)", shown);
		Assert.Single(Fans());
		Assert.Equal(6, GameObject.Find("Rail(Clone)").transform.localScale.z, 3);
		Assert.Contains("sound on, vibrate on", shown);
		Assert.Contains("Wave hidden", Run("wait 2.5", "show"));
	}

	[Fact]
	public void GunFiresAtItsPeriodAndPower() {
		Fresh(1);
		// The first ball leaves at 1.5 s, so none is out at 1.4 s and one is out at 1.6 s.
		Assert.Contains("balls in flight 0", Run("wait 1.4", "show"));
		string shown = Run("wait 0.2", "show");
		Assert.Contains("balls in flight 1", shown);
		Assert.Contains("wave progress 0.33", shown);
		Assert.Equal(-4, GameObject.FindGameObjectWithTag("Bullet").GetComponent<Rigidbody>().velocity.z, 3);
	}

	[Fact]
	public void MouseDragsAFanAlongItsDiagonalRailUpToItsEnd() {
		Fresh(1);
		// After moving on to the next level, the press at (0, -0.5) grabs a fan, and the drag
		// toward (5, 3) leaves it at the rail's end near x = 3, on the line y = (x - 1) / 2.
		Run("click GameController NextLevel", "mouse down 0 -0.5", "mouse move 5 3", "wait 2");
		Fan fan = Fans()[0].GetComponent<Fan>();
		Vector3 pos = fan.transform.position;
		Assert.InRange(pos.x, 2.7f, 3f);
		Assert.Equal((pos.x - 1) / 2, pos.y, 2);
		Assert.True(fan.audio.pitch > 0.9f);
		Run("mouse up", "wait 0.5");
		Assert.InRange(fan.audio.pitch, 0.4f, 0.6f);
	}

	[Fact]
	public void TouchesDragTwoFansAndLiftingOneHandsTheOtherOn() {
		Fresh(1);
		// Each finger drags the fan under it. After finger 0 lifts, finger 1 still steers its own
		// fan, and a new finger 0 picks up the first fan again.
		Run("click GameController NextLevel", "touch 0 0 -0.5", "touch 1 0 2.5", "touch 0 2 0.5", "touch 1 -2 2.5", "wait 1");
		Assert.InRange(Fans()[0].transform.position.x, 1.8f, 2.2f);
		Assert.InRange(Fans()[1].transform.position.x, -2.2f, -1.8f);
		Run("lift 0", "touch 1 2 2.5", "wait 1.5");
		Assert.InRange(Fans()[1].transform.position.x, 1.8f, 2.2f);
		Run("touch 0 2 0.5", "touch 0 -2 -1.5", "wait 1.5");
		Assert.InRange(Fans()[0].transform.position.x, -2.2f, -1.8f);
	}

	[Fact]
	public void BallHittingAFanExplodesAndGoesBackToTheGun() {
		Fresh(1);
		Gun gun = Aim(0, 0);
		// The ball fired at 1.5 s meets the fan about 2.1 s later, near 3.6 s, leaving one
		// explosion with the 3 s ball still in flight. 1.1 s later the explosion is gone, and that
		// ball has not yet arrived, which it does at 5.1 s.
		Assert.Contains("balls in flight 1, cracks 0, explosions 1", Run("wait 3.7", "show"));
		Assert.Equal(2, gun.CountBullets);
		Assert.Contains("explosions 0", Run("wait 1.1", "show"));
	}

	[Fact]
	public void BallReachingTheScreenCracksItAndVibratesWhileVibrationIsOn() {
		Fresh(1);
		Aim(0, 4);
		// The 1.5 s ball cracks the screen at 4.5 s while vibration is on. The 3 s ball cracks it
		// at 6 s, after vibration was turned off at 5.1 s, and by then the shake has ended.
		string shown = Run("wait 4.6", "show");
		Assert.Contains("vibrate", shown);
		Assert.Contains("health 0.67", shown);
		Assert.Contains("cracks 1", shown);
		Assert.Equal(Camera.main.transform, GameObject.FindGameObjectWithTag("Hole").transform.parent);
		Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
		Assert.DoesNotContain("vibrate", Run("wait 0.5", "toggle Vibrate", "wait 1.5"));
		Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
	}

	[Fact]
	public void TooMuchDamageLosesAndReplayPlaysTheWaveAgain() {
		Fresh(1);
		Aim(0, 4);
		string shown = Run("wait 14", "mouse down 0 0", "mouse up", "wait 1", "key escape", "show");
		Assert.Contains("interstitial shown", shown);
		Assert.Contains("shown: LoserPanel LoserNextLevel", shown);
		Assert.Contains("pitch 0.00", shown);
		Assert.Contains("time stands, sound paused", shown);
		// Replay shows wave 2 again, so it replays the lost wave rather than the whole level, and
		// it restarts time and sound.
		shown = Run("click GameController Replay", "show");
		Assert.Contains("Wave: 2", shown);
		Assert.Contains("shown: Health\n", shown);
		Assert.Contains("time runs, sound plays", shown);
	}

	[Fact]
	public void ClearedWavesStartTheNextOpenLevelTwoAndEndInVictory() {
		Fresh(1);
		Aim(0, 4);
		// Wave 1 ends at 9.55 s, so by 9.7 s wave 2 has begun and the passed wave has opened level
		// 2.
		string shown = Run("wait 9.7", "show");
		Assert.Contains("Wave: 2", shown);
		Assert.Contains("Level 2 available", shown);
		Aim(0, 0);
		shown = Run("wait 5", "show");
		Assert.Contains("shown: Health WinnerPanel WinnerNextLevel", shown);
		Assert.Contains("time stands", shown);
		Run("click GameController NextLevel");
		Aim(0, -0.5f);
		Assert.Contains("shown: Health WinnerPanel\n", Run("wait 11", "show"));
	}

	[Fact]
	public void EscapePausesAndResumes() {
		Fresh(1);
		string shown = Run("key escape", "show");
		Assert.Contains("shown: Health ExitPanel", shown);
		Assert.Contains("time stands, sound paused", shown);
		Assert.Contains("time runs, sound plays", Run("key escape", "show"));
		shown = Run("key escape", "click GameController BackToGame", "show");
		Assert.DoesNotContain("ExitPanel", shown);
		Assert.Contains("time runs, sound plays", shown);
	}

	[Fact]
	public void ButtonsRestartTheLevelLoadTheNextAndExitToTheMenu() {
		Fresh(1);
		Aim(0, 4);
		string shown = Run("wait 11.2", "click GameController Restart", "show");
		Assert.Contains("Wave: 1", shown);
		Assert.Contains("balls in flight 0", shown);
		Assert.Contains("NewLevel hidden", Run("wait 9.7", "show"));
		Run("click GameController NextLevel");
		Assert.Equal(2, Fans().Length);
		Assert.Contains("levels panel shown", Run("click GameController Exit", "show"));
	}

	[Fact]
	public void TogglesSetTheSettingsThatANewGameShows() {
		Fresh(1);
		Run("toggle Sound", "toggle Vibrate");
		Assert.Equal(0, AudioListener.volume);
		Assert.False(SettingsController.settingsController.Vibrate);
		Assert.Contains("sound off, vibrate off", Run("load 1", "show"));
		Run("toggle Sound");
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void PlayGamesSignsInCountsAchievementsAndDropsReportsWhenSignedOut() {
		Assert.Contains("signed in", Fresh(1));
		Aim(0, 0);
		Assert.Contains("achievement ACHIEVEMENT_ID_IDIOT +1 = 1", Run("wait 3.7"));
		string said = Run("click GooglePlay ReportAchievement WIN", "click GooglePlay ReportScore 12", "click GooglePlay ShowAchievements", "click GooglePlay SignOut");
		Assert.Equal("achievement WIN reported 100%\nscore 12 reported to LEADERBOARD_ID_COINS_COLLECTED\nachievements shown\nsigned out\n", said);
		Assert.Equal("", Run("click GooglePlay ReportScore 12", "click GooglePlay ShowAchievements", "wait 2"));
	}

	[Fact]
	public void MenuBackButtonOpensTheSpacesPanel() {
		Fresh(0);
		Assert.Contains("levels panel shown", Run("show"));
		Assert.Contains("spaces panel shown", Run("mouse down -7 4", "mouse up", "show"));
		// A bare "mouse" has no second word and comes back as Run's error line rather than as an
		// exception.
		Assert.StartsWith("cannot run 'mouse': ", Run("mouse"));
	}
}
