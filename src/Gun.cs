/*
 * Shoots pooled balls on a timer: Start fills the pool, Update fires every PeriodShooting seconds
 * until the wave's MaxBullets shots are used, and balls come back through GetBullet. Init sets a
 * wave's count, power and period, and restarts the count and timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gun : MonoBehaviour {
	public delegate void FireAction();
	public event FireAction OnFire;

	public GameObject BulletModel;

	public Vector3 BulletRange1, BulletRange2;

	public int BulletBuffCount = 10;

	public float PeriodShooting = 1f;
	public float PowerShooting = 200f;

	public int MaxBullets;
	[HideInInspector]
	public int CountBullets;

	public Vector3 BulletDirection = new Vector3(0, 0, -1);

	private float lastShotTime;

	private List<GameObject> bullets = new List<GameObject>();

	void Start() {
		for (int i = 0; i < BulletBuffCount; i++) {
			GameObject bullet = Instantiate(BulletModel) as GameObject;
			bullet.transform.parent = transform.parent;
			bullet.GetComponent<Ball>().MyGun = this;
			GetBullet(bullet);
		}
	}

	void Update() {
		// A MaxBullets below 1 means firing never stops.
		if (CountBullets < MaxBullets || MaxBullets < 1) {
			if (Time.time - lastShotTime > PeriodShooting) {
				lastShotTime = Time.time;
				Fire();
			}
		}
	}

	public void Fire() {
		// When the pool is empty, no shot is made and CountBullets stays the same, though Update
		// has already reset the timer.
		if (bullets.Count > 0) {
			GameObject bullet = bullets[0];
			bullets.RemoveAt(0);
			bullet.transform.position = new Vector3(Random.Range(BulletRange1.x, BulletRange2.x), Random.Range(BulletRange1.y, BulletRange2.y), Random.Range(BulletRange1.z, BulletRange2.z));
			bullet.GetComponent<Ball>().Init(BulletDirection * PowerShooting);
			CountBullets++;

			if (OnFire != null) {
				OnFire();
			}
		}
	}

	public void Init(int count, float power, float period) {
		MaxBullets = count;
		PowerShooting = power;
		PeriodShooting = period;

		lastShotTime = Time.time;
		CountBullets = 0;
	}

	/// <summary>
	/// True once all of the wave's shots are fired, whether or not balls are still in flight.
	/// </summary>
	public bool IsEmpty() {
		return CountBullets >= MaxBullets;
	}

	public void GetBullet(GameObject bullet) {
		bullet.SetActive(false);
		bullets.Add(bullet);
	}
}
