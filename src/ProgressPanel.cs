/*
 * Eases the bar's x scale toward a target each frame. SetScale with one argument jumps straight
 * there; with a time, it sets a speed that closes the current gap in that time.
 */
using UnityEngine;

/// <summary>
/// A bar shown by its x scale, 1 for full.
/// </summary>
public class ProgressPanel : MonoBehaviour {
	private float targetScale;
	private float speed;

	void Update() {
		Vector3 scale = transform.localScale;
		scale.x = Mathf.MoveTowards(scale.x, targetScale, speed * Time.deltaTime);
		transform.localScale = scale;
	}

	public void SetScale(float scale) {
		targetScale = scale;
		transform.localScale = new Vector3(scale, transform.localScale.y, transform.localScale.z);
	}

	public void SetScale(float scale, float time) {
		targetScale = scale;
		speed = Mathf.Abs(scale - transform.localScale.x) / time;
	}
}
