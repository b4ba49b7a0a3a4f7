/*
 * Shakes the camera about its Awake position each frame for ShakeTime seconds after Shake, by up
 * to half of ShakeSize on x and y, then Restart puts it back.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	public float ShakeTime = 0.3f;
	public float ShakeSize = 0.5f;

	private Vector3 startPos;
	private float shakeTimeLeft;

	void Awake() {
		startPos = transform.position;
	}

	void Update() {
		if (shakeTimeLeft > 0f) {
			transform.position = startPos + new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0f) * ShakeSize;

			shakeTimeLeft -= Time.deltaTime;
			if (shakeTimeLeft <= 0f) {
				Restart();
			}
		}
	}

	public void Shake() {
		shakeTimeLeft = ShakeTime;
	}

	public void Restart() {
		shakeTimeLeft = 0f;
		transform.position = startPos;
	}
}
