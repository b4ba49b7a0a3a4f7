/*
 * Launches a pooled ball, and the first time it passes the Border depth it charges damage, leaves
 * a hole decal, shakes the camera and may vibrate. It goes back to its gun on hitting a Fan or
 * Prop, or once it is behind the camera. Every return notifies the game controller, which may then
 * end the wave.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	public GameObject ExplosionModel;
	public GameObject[] Holes;
	
	public float Border = -2f;
	public int DamageCount = 1;

	[HideInInspector]
	public Gun MyGun;

	private bool holed;
	private GameController gameController;
	private GameObject explosion;

	void Awake() {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		// One explosion per ball is made here and reused; OnTriggerEnter moves it to the ball and
		// replays it.
		explosion = Instantiate(ExplosionModel) as GameObject;
		explosion.SetActive(false);
	}
	
	public void Init(Vector3 shootDirection) {
		gameObject.SetActive(true);
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(shootDirection);


		// Each axis lies in [-1, 1], so after normalizing, the impulse has magnitude 1 in a random
		// direction.
		Vector3 ang = new Vector3(Random.value * 2f - 1f, Random.value * 2f - 1f, Random.value * 2f - 1f);
		ang.Normalize();
		rigidbody.AddTorque(ang, ForceMode.Impulse); 

		holed = false;
	}

	void Update() {
		// The holed flag makes each pass beyond Border cost damage once; the ball flies on and goes
		// back to its gun once past the camera.
		if (transform.position.z < Border && !holed) {
			GameObject hole = (GameObject)Instantiate(Holes[Random.Range(0, Holes.Length)], transform.position, Quaternion.Euler(
				0,
				0,
				Random.value * 360
				));
			hole.transform.parent = Camera.main.transform;
			holed = true;
		
			GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().GetDamage(DamageCount);

			Camera.main.GetComponent<GameCamera>().Shake();

			if (SettingsController.settingsController.Vibrate) {
				Handheld.Vibrate();
			}
		}

		if (transform.position.z < Camera.main.transform.position.z) {
			ReturnToGun();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Fan" || other.tag == "Prop") {
			explosion.transform.position = transform.position;
			explosion.GetComponent<Explosion>().Play();
			ReturnToGun();
		}
	
	}

	public void ReturnToGun() {
		// This deactivates and repools the ball first, so the controller's Bullet-tag search no
		// longer finds it.
		MyGun.GetBullet(gameObject);

		if (gameController != null) {
			gameController.BulletDestroyed();
		}
	}
}
