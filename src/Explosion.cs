/*
 * A reusable effect: Play restarts its particles and sound, and Update hides it after LifeTime
 * seconds of scaled time.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public float LifeTime = 1f;

	private float bornTime;

	void Update() {
		if (Time.time - bornTime > LifeTime) {
			gameObject.SetActive(false);

			if (particleSystem.isPlaying) {
				particleSystem.Stop();
			}
		}
	}	

	public void Play() {
		bornTime = Time.time;

		gameObject.SetActive(true);

		particleSystem.Play();

		audio.Play();
	}

}
