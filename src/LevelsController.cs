/*
 * Keeps the level list read from the Levels XML resource, the current level index and the count of
 * open levels in one object that survives scene loads; a later copy destroys itself. NextLevel
 * advances the index and reloads scene 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class LevelsController : MonoBehaviour {
	public static LevelsController levelsController;

	private List<LevelClasses.TLevel> levels;
	private int currentLevel = 0;
	private int openLevels = 1;

	void Awake() {
		if (levelsController == null) {
			DontDestroyOnLoad(gameObject);
			levelsController = this;

			TextAsset levelsXml = Resources.Load<TextAsset>("Levels");
			levels = (List<LevelClasses.TLevel>)new XmlSerializer(typeof(List<LevelClasses.TLevel>)).Deserialize(new StringReader(levelsXml.text));
		} else if (levelsController != this) {
			Destroy(gameObject);
		}
	}

	public LevelClasses.TLevel GetLevel() {
		return levels[currentLevel];
	}

	public bool IsLastLevel() {
		return currentLevel == levels.Count - 1;
	}

	/// <summary>
	/// Returns the index of the level that passing this wave opens, or 0 when none opens.
	/// </summary>
	public int WavePassed(int wave) {
		// Opens a level only once: at index 0 with openLevels 1, passing OpenWave sets openLevels
		// to 2 and returns 1, and a repeat returns 0.
		if (wave == GetLevel().OpenWave && !IsLastLevel() && openLevels <= currentLevel + 1) {
			openLevels = currentLevel + 2;
			return currentLevel + 1;
		}
		return 0;
	}

	public void NextLevel() {
		currentLevel++;
		Application.LoadLevel(1);
	}
}
