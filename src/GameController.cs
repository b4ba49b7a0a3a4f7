/*
 * Runs a level: it builds the fans from the level data, then steps through the waves, and each
 * wave sets the gun's shot count, power and period. A wave ends when the gun has fired all its
 * shots and no active Bullet remains, which BulletDestroyed checks on every returned ball; after
 * the last wave comes Victory. Balls passing the border add damage, and going above MaxDamage
 * loses. Pausing, losing and winning stop play by setting timeScale to 0 and pausing audio, and
 * the resume paths restore both.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	public GameObject FanModel;

	[HideInInspector]
	public List<LevelClasses.TWave> Waves = new List<LevelClasses.TWave>();
	public int Damage;
	public int MaxDamage = 3;

	public GameObject UIHealthPanel;
	public GameObject UIWaveProgress;

	public GameObject UILoserPanel, UIWinnerPanel, UIExitPanel;
	public GameObject UILoserNextLevelButton, UIWinnerNextLevelButton;

	public Text UIWave;
	public Text UINewLevel;

	public Toggle UISound, UIVibrate;

	private List<GameObject> Fans;
	private Gun gun;
	private int waveIndex;
	private bool newLevelAvailable = false;

	
	private void LoadLevel(){
		LevelClasses.TLevel level = LevelsController.levelsController.GetLevel();

		Waves = level.Waves;
		List<LevelClasses.TFan> fans = level.Fans;

		Fans = new List<GameObject>();



		for (int i = 0; i < fans.Count; i++) {
			Fan fan = (Instantiate(FanModel) as GameObject).GetComponent<Fan>();
			fan.CountProps = fans[i].CountProps;
			fan.SizeProp = fans[i].SizeProp;

			fan.StartPos = fans[i].StartPos;
			fan.EndPos = fans[i].EndPos;
			fan.Init();
			
	
			Fans.Add(fan.gameObject);
		}

		MaxDamage = level.MaxDamage;

		newLevelAvailable = false;
	}

	void Awake() {
		gun = GameObject.FindGameObjectWithTag("Gun").GetComponent<Gun>();
		gun.OnFire += new Gun.FireAction(GunShoot);

		LoadLevel();

		StartWave();

		UISound.isOn = (SettingsController.settingsController.Volume) > 0;
		UIVibrate.isOn = SettingsController.settingsController.Vibrate;
	}

	void Update() {
		//mobile touch
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit)) {
					for (int j = 0; j < Fans.Count; j++) {
						if (hit.collider.gameObject == Fans[j]) {
							Fans[j].GetComponent<Fan>().GetTouch(i);
							break;
						}
					}
				}
			}

			if (touch.phase == TouchPhase.Ended) {
				for (int j = 0; j < Fans.Count; j++) {
					Fans[j].GetComponent<Fan>().DecFinger(i);
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape closes the exit panel if it is open; otherwise it pauses only when no win or
			// lose panel is showing.
			if (UIExitPanel.activeSelf) {
				BackToGame();
			} else if (!UILoserPanel.activeSelf && !UIWinnerPanel.activeSelf) {
				Time.timeScale = 0;
				AudioListener.pause = true;
				UIExitPanel.SetActive(true);
			}
		}
	}

	public void GetDamage(int damage) {
		Damage += damage;
		// Losing needs Damage above MaxDamage: with MaxDamage 3 the fourth hit loses, and after
		// one hit the bar reads (3-1)/3 = 0.67.
		if (Damage > MaxDamage) {
			Lose();
		}	

		UIHealthPanel.GetComponent<ProgressPanel>().SetScale(1f * (MaxDamage - Damage) / MaxDamage);

		GooglePlayController.googlePlayController.IncrementAchievement("ACHIEVEMENT_ID_FOR_SCIENCE");
	}

	public void RepairAll() {
		// Removes every object tagged Hole and refills the health bar; StartWave calls this, so
		// each wave begins undamaged.
		GameObject[] holes = GameObject.FindGameObjectsWithTag("Hole");

		foreach (GameObject hole in holes) {
			Destroy(hole);
		}

		Damage = 0;

		UIHealthPanel.GetComponent<ProgressPanel>().SetScale(1f);
	}

	/// <summary>
	/// Restart replays from the first wave, while Replay restarts the current one.
	/// </summary>
	public void Restart() {
		waveIndex = 0;
		Replay();
	}

	public void Replay() {
		// Returns in-flight balls to the pool; ReturnToGun also calls BulletDestroyed, so the shot
		// count is cleared first lest a spent gun end the wave here. StartWave then resets the gun.
		gun.CountBullets = 0;
		GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
		
		foreach (GameObject bullet in bullets) {
			bullet.GetComponent<Ball>().ReturnToGun();
		}
		
		foreach (GameObject fan in Fans) {
			fan.GetComponent<Fan>().Restart();
		}

		Camera.main.GetComponent<GameCamera>().Restart();

		UIHealthPanel.SetActive(true);

		UILoserPanel.SetActive(false);
		UIWinnerPanel.SetActive(false);
		UIExitPanel.SetActive(false);

		StartWave();
		Time.timeScale = 1;
		AudioListener.pause = false;
	}

	public void BulletDestroyed() {
		GooglePlayController.googlePlayController.IncrementAchievement("ACHIEVEMENT_ID_IDIOT");


		// Only active objects are found, and Ball.ReturnToGun deactivates its ball before calling
		// here, so the last returning ball does not hold back the wave's end.
		if (gun.IsEmpty() && GameObject.FindGameObjectsWithTag("Bullet").Length == 0) {
			NextWave();
		}
	}

	void StartWave() {
		Time.timeScale = 1;
		AudioListener.pause = false;

		// This throws if waveIndex is outside Waves, so a level needs at least one wave.
		gun.Init(Waves[waveIndex].Count, Waves[waveIndex].Power, Waves[waveIndex].Period);

		UIWave.text = "Wave: " + (waveIndex + 1);
		UIWave.GetComponent<Transparentable>().Show();
		UIWaveProgress.GetComponent<ProgressPanel>().SetScale(0f, 1.5f);

		RepairAll();		
	}

	void Victory() {
		UIWinnerPanel.SetActive(true);
		UIWinnerNextLevelButton.SetActive(!LevelsController.levelsController.IsLastLevel());
		Time.timeScale = 0;
		AudioListener.pause = true;
	}

	void Lose() {
		UIHealthPanel.SetActive(false);
		UILoserPanel.SetActive(true);
		// The next-level button appears only if a wave passed in this session unlocked a level.
		UILoserNextLevelButton.SetActive(newLevelAvailable);
		Time.timeScale = 0;
		AudioListener.pause = true;

		foreach (GameObject fan in Fans) {
			fan.GetComponent<Fan>().Stop();
		}

		AdsController.adsController.UpdateInterstitial();
	}

	public void NextWave() {
		// A positive result is shown one higher, so 2 reads as Level 3.
		int newLevel = LevelsController.levelsController.WavePassed(waveIndex);

		if(newLevel > 0) {
			UINewLevel.text = "Level " + (newLevel + 1) + " available";
			UINewLevel.GetComponent<Transparentable>().Show();
			newLevelAvailable = true;
		}

		waveIndex++;
		if (waveIndex < Waves.Count) {
			StartWave();
		}
		else {
			Victory();
		}
	}

	public void NextLevel() {
		// timeScale and the audio pause are global and outlive a scene load, so both are reset
		// before leaving.
		Time.timeScale = 1;
		AudioListener.pause = false;
		LevelsController.levelsController.NextLevel();
	}

	public void Exit() {
		Time.timeScale = 1;
		AudioListener.pause = false;
		Application.LoadLevel(0);
	}

	public void BackToGame() {
		UIExitPanel.SetActive(false);
		Time.timeScale = 1;
		AudioListener.pause = false;
	}

	void GunShoot() {
		// Shows the fraction of the wave's shots fired; for example, 3 of 10 gives 0.3.
		UIWaveProgress.GetComponent<ProgressPanel>().SetScale(1f * gun.CountBullets / gun.MaxBullets);
	}

	public void ToggleVolume() {
		if (UISound.isOn) {
			SettingsController.settingsController.Volume = 1f;
		}
		else {
			SettingsController.settingsController.Volume = 0f;
		}
	}

	public void ToggleVibrate() {
		SettingsController.settingsController.Vibrate = UIVibrate.isOn;
	}
}
