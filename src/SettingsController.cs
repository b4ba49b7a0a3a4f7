/*
 * Holds the vibrate setting in one object kept across scene loads and passes volume through to
 * AudioListener; a later copy destroys itself.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour {
	public static SettingsController settingsController;

	public bool Vibrate = true;

	public float Volume {
		get { return AudioListener.volume; }
		set { AudioListener.volume = value; }
	}

	void Awake() {
		if (settingsController == null) {
			DontDestroyOnLoad(gameObject);
			settingsController = this;
		} else if (settingsController != this) {
			Destroy(gameObject);
		}
	}
}
