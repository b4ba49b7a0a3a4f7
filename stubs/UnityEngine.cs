// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI), not the real one: only the members that the game and example/ call, so that the game's own code runs here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class HideInInspector : Attribute {}
	public enum ForceMode { Force, Impulse }
	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Ended }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1), forward = new Vector3(0, 0, 1);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float sqrMagnitude => x * x + y * y + z * z;
		public void Normalize() { this = this * (1 / (float)Math.Sqrt(sqrMagnitude)); }
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a - b).sqrMagnitude);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
		public static Vector3 operator /(Vector3 a, float k) => a * (1 / k);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		static Quaternion Turn(float x, float y, float z, float degrees) {
			float s = (float)Math.Sin(degrees * Math.PI / 360);
			return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(degrees * Math.PI / 360));
		}
		public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public static Quaternion LookRotation(Vector3 f) => Euler((float)(-Math.Atan2(f.y, Math.Sqrt(f.x * f.x + f.z * f.z)) * 180 / Math.PI), (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), 0);
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color { public float r, g, b, a; }

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float MoveTowards(float from, float to, float step) => Math.Abs(to - from) <= step ? to : from + Math.Sign(to - from) * step;
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float value => (float)random.NextDouble();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + value * (max - min);
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public class Object {
		public string name;

		public static Object Instantiate(Object model) => Instantiate(model, ((GameObject)model).transform.position, ((GameObject)model).transform.rotation);

		// The copy is active, as a prefab's would be, whatever the model's state.
		public static Object Instantiate(Object model, Vector3 position, Quaternion rotation) {
			GameObject m = (GameObject)model, copy = new GameObject(m.name + "(Clone)");
			copy.tag = m.tag;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = m.transform.localScale;
			copy.components = m.components.Select(c => c.CopyTo(copy)).ToList();
			copy.SetActive(true);
			return copy;
		}

		/// <summary>
		/// Removes the object at once and calls no OnDestroy, unlike Unity, which destroys the
		/// object at the end of the frame and calls OnDestroy.
		/// </summary>
		public static void Destroy(GameObject o) { GameObject.all.Remove(o); }
		public static void DontDestroyOnLoad(GameObject o) { o.kept = true; }
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; }

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public bool activeInHierarchy => all.Contains(this) && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		// Awake runs the first time the object is active.
		public void SetActive(bool value) {
			activeSelf = value;
			if (activeInHierarchy) {
				components.ToList().ForEach(c => c.Wake());
			}
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) {
				c.Wake();
			}
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public void SendMessage(string method, object arg = null) => components.ToList().ForEach(c => c.Call(method, arg));

		internal static T[] Live<T>() => all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		/// <summary>
		/// Returns inactive objects too, unlike Unity's GameObject.Find, which returns only active
		/// ones.
		/// </summary>
		public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name);
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject;
		bool awoken, started;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject o) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = o;
			c.awoken = c.started = false;
			return c;
		}

		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Call("Awake", null);
			}
		}

		internal void Tick() {
			if (!started) {
				started = true;
				Call("Start", null);
			}
			Call("Update", null);
		}

		// As SendMessage: a public or private method of that name, with or without the argument.
		internal void Call(string method, object arg) {
			// A missing receiver is skipped silently, unlike Unity's SendMessage, which by default
			// logs an error.
			GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1))?.Invoke(this, arg == null ? null : new[] { arg });
		}
	}

	public class MonoBehaviour : Component {}

	// World position and rotation; children follow their parent's moves and turns.
	public class Transform {
		public GameObject gameObject;
		public Vector3 localScale = Vector3.one;
		Vector3 pos;
		Quaternion rot = Quaternion.identity;
		Transform par;
		List<Transform> children = new List<Transform>();

		public Vector3 position {
			get => pos;
			set {
				foreach (Transform c in children) {
					c.position += value - pos;
				}
				pos = value;
			}
		}

		public Quaternion rotation {
			get => rot;
			set {
				Quaternion turn = value * Quaternion.Inverse(rot);
				foreach (Transform c in children) {
					c.position = pos + turn * (c.pos - pos);
					c.rotation = turn * c.rot;
				}
				rot = value;
			}
		}

		public Transform parent {
			get => par;
			set {
				par?.children.Remove(this);
				par = value;
				par?.children.Add(this);
			}
		}

		public void Rotate(Vector3 euler) { rotation = rot * Quaternion.Euler(euler); }
		public void Translate(float x, float y, float z) { position += rot * new Vector3(x, y, z); }
	}

	// A perspective camera looking along +z with a 60 degree field of view on an 800 x 480 screen.
	public class Camera : Component {
		static readonly float unit = (float)Math.Tan(Math.PI / 6) / 240;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		/// <summary>
		/// The camera's rotation is ignored by all three conversions here, unlike Unity, whose
		/// projection follows the camera's transform.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 d = new Vector3((p.x - 400) * unit, (p.y - 240) * unit, 1);
			d.Normalize();
			return new Ray { origin = transform.position, direction = d };
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 400) * unit * p.z, (p.y - 240) * unit * p.z, p.z);

		public Vector3 WorldToScreenPoint(Vector3 w) {
			Vector3 d = w - transform.position;
			return new Vector3(d.x / d.z / unit + 400, d.y / d.z / unit + 240, d.z);
		}
	}

	public struct Ray { public Vector3 origin, direction; }
	public struct RaycastHit { public Collider collider; }

	// A sphere: radius times the object's largest scale.
	public class Collider : Component {
		/// <summary>
		/// Unity's Collider has no radius; only SphereCollider has one.
		/// </summary>
		public float radius = 0.5f;
		internal float size { get { Vector3 s = transform.localScale; return radius * Math.Max(s.x, Math.Max(s.y, s.z)); } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		// The default force mode: one 0.02 s physics step on a mass of 1.
		public void AddForce(Vector3 force) { velocity += force * 0.02f; }
		/// <summary>
		/// The force mode is ignored here, unlike Unity.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (Collider c in GameObject.Live<Collider>()) {
				Vector3 to = c.transform.position - ray.origin;
				float along = to.x * ray.direction.x + to.y * ray.direction.y + to.z * ray.direction.z;
				float miss = to.sqrMagnitude - along * along, r = c.size;
				float distance = along - (float)Math.Sqrt(r * r - miss);
				if (miss <= r * r && distance >= 0 && distance < nearest) {
					nearest = distance;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}

		// Moves the bodies, then sends OnTriggerEnter to both objects of each pair that starts to overlap.
		internal static void Step() {
			// No gravity is applied here, unlike Unity, where a Rigidbody uses gravity by default.
			foreach (Rigidbody b in GameObject.Live<Rigidbody>()) {
				b.transform.position += b.velocity * Time.deltaTime;
			}
			Collider[] colliders = GameObject.Live<Collider>();
			foreach (Collider a in colliders.Where(c => c.rigidbody != null)) {
				foreach (Collider b in colliders.Where(c => c != a)) {
					if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || Vector3.Distance(a.transform.position, b.transform.position) >= a.size + b.size) {
						touching.Remove((a, b));
						touching.Remove((b, a));
					} else if (touching.Add((a, b)) && touching.Add((b, a))) {
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					}
				}
			}
		}
	}

	public class Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// Set by the host; the one-frame states are cleared after each frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp, escapeDown;
		public static List<Touch> touches = new List<Touch>();
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// The button and key arguments are ignored: any button reads the one mouse flag, and any
		/// key reads the escape flag.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => mouseDown;
		public static bool GetMouseButtonUp(int button) => mouseUp;
		public static bool GetKeyDown(KeyCode key) => escapeDown;

		internal static void EndFrame() {
			mouseDown = mouseUp = escapeDown = false;
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
			touches.ForEach(t => t.phase = TouchPhase.Moved);
		}
	}

	public static class Application {
		public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

		public static void LoadLevel(int level) {
			GameObject.all.RemoveAll(o => !o.kept);
			Scenes[level]();
		}

		// One frame: time, Start and Update, physics, the mouse press, then the one-frame input is cleared.
		public static void Frame() {
			// Each frame lasts exactly 1/60 s scaled by timeScale, unlike Unity, which measures
			// deltaTime.
			Time.deltaTime = Time.timeScale / 60;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour m in GameObject.Live<MonoBehaviour>()) {
				if (m.gameObject.activeInHierarchy) {
					m.Tick();
				}
			}
			Physics.Step();
			RaycastHit hit;
			if (Input.mouseDown && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
				hit.collider.gameObject.SendMessage("OnMouseDown");
			}
			Input.EndFrame();
		}
	}

	public class AudioSource : Component {
		public float pitch = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public static class AudioListener {
		public static bool pause;
		public static float volume = 1;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Handheld {
		/// <summary>
		/// Prints a line instead of vibrating the device.
		/// </summary>
		public static void Vibrate() { Console.WriteLine("vibrate"); }
	}

	public static class Gizmos {
		public static void DrawLine(Vector3 from, Vector3 to) {}
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		public static T Load<T>(string path) where T : TextAsset, new() {
			string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new T { text = File.ReadAllText(files[0]) };
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
		public Color color;
	}

	public class Toggle : Component {
		public bool isOn;
	}
}
