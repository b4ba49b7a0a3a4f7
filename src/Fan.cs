/*
 * Slides a fan along a straight rail between StartPos and EndPos while a finger or the mouse drags
 * it, and spins it with a sound whose pitch follows the spin. GameController assigns touch indices
 * through GetTouch and DecFinger. Mouse clicks are read here only when there are no touches. Init
 * builds the props and rail and stores the rail direction before calling Restart, so it must run
 * before any dragging.
 */
using UnityEngine;

public class Fan : MonoBehaviour {
	public GameObject PropModel;
	public GameObject RailModel;

	public int CountProps = 2;
	public float SizeProp = 1f;

	public Vector3 StartPos, EndPos;

	public float Speed = 5f;
	public float RotateSpeed = 1f;
	
	public float BrakeSpeed = 1f;
	public float RotateFactor = 1f;

	private bool isDragging;
	private float rotateFactor = 0f;

	private int touchIndex = -1;

	private Vector2 mainDelta;

	void OnDrawGizmos() {
		Gizmos.DrawLine(StartPos, EndPos);
	}

	/// <summary>
	/// Returns the world point under the tracked finger, or the mouse when touchIndex is -1; the z
	/// offset projects onto the z = 0 plane.
	/// </summary>
	private Vector3 GetMousePos() {
		if (touchIndex > -1) {
			if (Input.touchCount > touchIndex) {
				Touch touch = Input.GetTouch(touchIndex);
				return Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, -Camera.main.transform.position.z));
			} 
			else {
				LostTouch();
				return transform.position;
			}
		}

		return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
	}

	/// <summary>
	/// Accepts a point when its distances to both ends sum to the rail length within 0.1, comparing
	/// x and y only. For example, with a rail from (0,0) to (4,0), the point (2,0.1) gives 2.0025 +
	/// 2.0025 - 4 = 0.005, so it is accepted.
	/// </summary>
	private bool CheckNewPos(Vector2 pos) {
		return (Mathf.Abs(Vector2.Distance(pos, StartPos) + Vector2.Distance(pos, EndPos) - Vector2.Distance(StartPos, EndPos)) < 0.1);
	}

	void Update() {
		if (Input.touchCount == 0) {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit)) {
					if (hit.collider.gameObject == gameObject) {
						GetTouch(-1);
					}
				}
			} 
			else if (Input.GetMouseButtonUp(0)) {
				LostTouch();
			}
		}

		if (rotateFactor > 0f) {
			transform.Rotate(Vector3.forward * RotateSpeed * rotateFactor * Time.deltaTime);

			// After release the spin decays by BrakeSpeed per second, and pitch falls from 1 at
			// full spin to 0.
			rotateFactor -= Time.deltaTime * BrakeSpeed;
			audio.pitch = rotateFactor / RotateFactor;

			if (rotateFactor < 0f) {
				rotateFactor = 0f;
				audio.pitch = 0f;
			}
		}
		
		if (isDragging) {
			rotateFactor = RotateFactor;

			Vector3 deltaMousePos = (GetMousePos() - transform.position);
			Vector3 delta;

			// Projects the pointer offset onto the rail: it keeps the offset's component on the
			// rail's dominant axis and derives the other component from the rail slope. For
			// example, rail (4,2) with offset (1,5) gives (1, 0.5).
			if (Mathf.Abs(mainDelta.x) > Mathf.Abs(mainDelta.y)) {
				delta = new Vector3(deltaMousePos.x, deltaMousePos.x * mainDelta.y / mainDelta.x, 0f);
			} else {
				delta = new Vector3(deltaMousePos.y * mainDelta.x / mainDelta.y, deltaMousePos.y, 0f);
			}

			// Offsets under 0.1 units are ignored, and any step that would leave the rail is
			// dropped, so the fan halts near the ends.
			if (delta.sqrMagnitude > 0.01) {
				delta.Normalize();
				Vector3 nextPos = transform.position + delta * Time.deltaTime * Speed;
				if (CheckNewPos(nextPos)) {
					transform.position = nextPos;
				}
			}
		}
	}

	public void Init() {
		for (int i = 0; i < CountProps; i++) {
			// Props are spaced evenly by integer angles; for example, 3 props sit at 0, 120 and
			// 240 degrees.
			Transform trans = (Instantiate(PropModel, transform.position, Quaternion.Euler(0f, 0f, i * 360 / CountProps)) as GameObject).transform;
			trans.parent = transform;
			trans.Translate(0f, 0f, 0.1f);
			trans.localScale = Vector3.one * SizeProp;
		}

		GameObject rail = (Instantiate(RailModel, StartPos + (EndPos - StartPos) / 2, Quaternion.LookRotation((EndPos - StartPos))) as GameObject);
		rail.transform.localScale = new Vector3(rail.transform.localScale.x, rail.transform.localScale.y, Vector3.Distance(StartPos, EndPos));

		mainDelta = (EndPos - StartPos);
		Restart();
	}

	public void Restart() {
		transform.position = StartPos + (EndPos - StartPos) / 2;
		transform.Rotate(new Vector3(0, 0, 360) * Random.value);

		isDragging = false;
		rotateFactor = 0f;
		touchIndex = -1;

		audio.pitch = 0f;
	}

	public void GetTouch(int index) {
		touchIndex = index;
		if (!isDragging) {
			isDragging = true;
		}
	}

	public void LostTouch() {
		touchIndex = -1;
		if (isDragging) {
			isDragging = false;
		}
	}

	/// <summary>
	/// Called when a touch index ends; later touches are treated as shifting down by one, so a
	/// tracked index of 2 becomes 1 when touch 0 ends.
	/// </summary>
	public void DecFinger(int index) {
		if (index == touchIndex) {
			LostTouch();
		}
		else if (index < touchIndex) {
			touchIndex--;
		}
	}

	public void Stop() {
		rotateFactor = 0f;
		audio.pitch = 0f;
	}
}
