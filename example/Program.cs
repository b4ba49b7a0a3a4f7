/*
 * Runs the game without an engine. The static constructor registers a builder for the menu scene 0
 * and the game scene 1, and Main loads the menu and passes each input line to Run. The builders
 * create and wire the objects a scene would hold, and models are created hidden so that copies
 * made from them start active. Run turns each command either into input state followed by one
 * frame, or into a direct action such as loading, waiting, clicking or printing the state. An
 * error in any command is printed and the loop goes on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds what the two scenes hold, runs the frames and feeds input from typed commands.
/// </summary>
public static class Program {
	/// <summary>
	/// Runs before Main or the first Program.Run call from the tests, so LoadLevel finds both
	/// builders registered.
	/// </summary>
	static Program() {
		Application.Scenes[0] = BuildMenu;
		Application.Scenes[1] = BuildGame;
	}

	public static void Main(string[] args) {
		Application.LoadLevel(0);
		// Lines come from the file named by the first argument, otherwise from standard input, and
		// the loop runs until that reader is exhausted.
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		for (string line; (line = input.ReadLine()) != null; ) {
			Run(line);
		}
	}

	/// <summary>
	/// The object is deactivated before any component is added, so in the stub those components get
	/// no Awake here; it serves as a model whose Instantiate copies are made active.
	/// </summary>
	static GameObject Hidden(string name, string tag = "Untagged") {
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.SetActive(false);
		return o;
	}

	/// <summary>
	/// The object is active, so the stub runs the component's Awake inside AddComponent, before the
	/// caller sets any field on it.
	/// </summary>
	static T Add<T>(string name, string tag = "Untagged") where T : Component, new() {
		GameObject o = new GameObject(name);
		o.tag = tag;
		return o.AddComponent<T>();
	}

	/// <summary>
	/// Both scenes build the persistent controllers; where a controller's Awake finds its static
	/// instance already set, the new copy destroys itself. The camera at z = -10 is what ToScreen
	/// and the mouse raycast project through.
	/// </summary>
	static void BuildCommon() {
		Add<GooglePlayController>("GooglePlay");
		Add<SettingsController>("Settings");
		Add<LevelsController>("Levels");
		Add<AdsController>("Ads");
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<GameCamera>();
	}

	static void BuildMenu() {
		BuildCommon();
		MenuController menu = Add<MenuController>("Menu");
		menu.SpacesPanel = Hidden("SpacesPanel");
		menu.LevelsPanel = new GameObject("LevelsPanel");
		// Placed at (-7, 4) on the z = 0 plane with a collider, so a press at those world
		// coordinates raycasts onto this button.
		ButtonBack back = Add<ButtonBack>("Back");
		back.menuController = menu;
		back.transform.position = new Vector3(-7, 4, 0);
		back.gameObject.AddComponent<Collider>();
	}

	static void BuildGame() {
		BuildCommon();
		GameObject explosion = Hidden("Explosion", "Explosion");
		explosion.AddComponent<Explosion>();
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<AudioSource>();

		GameObject ball = Hidden("Ball", "Bullet");
		Ball b = ball.AddComponent<Ball>();
		b.ExplosionModel = explosion;
		b.Holes = new[] { Hidden("Hole", "Hole") };
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>().radius = 0.3f;

		GameObject prop = Hidden("Prop", "Prop");
		prop.AddComponent<Collider>();
		GameObject fan = Hidden("Fan", "Fan");
		Fan f = fan.AddComponent<Fan>();
		f.PropModel = prop;
		f.RailModel = Hidden("Rail");
		f.RotateSpeed = 200;
		fan.AddComponent<Collider>().radius = 1.2f;
		fan.AddComponent<AudioSource>();

		Gun gun = Add<Gun>("Gun", "Gun");
		gun.BulletModel = ball;
		gun.BulletRange1 = new Vector3(-4, -2, 10);
		gun.BulletRange2 = new Vector3(4, 3, 10);

		// Kept hidden until every field below is set, because activating it at the end is what
		// runs its Awake, which then sees all the fields.
		GameObject controller = Hidden("GameController", "GameController");
		GameController g = controller.AddComponent<GameController>();
		g.FanModel = fan;
		g.UIHealthPanel = Add<ProgressPanel>("Health").gameObject;
		g.UIWaveProgress = Add<ProgressPanel>("WaveProgress").gameObject;
		g.UILoserPanel = Hidden("LoserPanel");
		g.UIWinnerPanel = Hidden("WinnerPanel");
		g.UIExitPanel = Hidden("ExitPanel");
		g.UILoserNextLevelButton = Hidden("LoserNextLevel");
		// Parented under the panels so the buttons count as shown only while their panel is, which
		// Show's activeInHierarchy check relies on.
		g.UILoserNextLevelButton.transform.parent = g.UILoserPanel.transform;
		g.UIWinnerNextLevelButton = Hidden("WinnerNextLevel");
		g.UIWinnerNextLevelButton.transform.parent = g.UIWinnerPanel.transform;
		g.UIWave = Label("Wave", 2);
		g.UINewLevel = Label("NewLevel", 3);
		g.UISound = Add<Toggle>("Sound");
		g.UIVibrate = Add<Toggle>("Vibrate");
		controller.SetActive(true);
	}

	static Text Label(string name, float period) {
		GameObject o = Hidden(name);
		o.AddComponent<Transparentable>().Period = period;
		return o.AddComponent<Text>();
	}

	/// <summary>
	/// Runs one command; input commands set their input and run one frame.
	/// </summary>
	public static void Run(string line) {
		// An empty line leaves w empty, and w[0] then throws inside the try, so the line is
		// reported like any bad command.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			// Mouse and key commands are keyed by their first two words, so "mouse down 1 2" gives
			// "mouse down"; a bare "mouse" fails on w[1] and is reported.
			switch (w[0] + (w[0] == "mouse" || w[0] == "key" ? " " + w[1] : "")) {
			case "load":
				Application.LoadLevel(int.Parse(w[1]));
				return;
			case "wait":
				// Seconds become 60 Hz frames: "wait 1.4" runs 84 frames.
				for (int i = (int)Math.Round(float.Parse(w[1]) * 60); i > 0; i--) {
					Application.Frame();
				}
				return;
			case "mouse down":
				Input.mouseDown = true;
				Input.mousePosition = ToScreen(w[2], w[3]);
				break;
			case "mouse move":
				Input.mousePosition = ToScreen(w[2], w[3]);
				break;
			case "mouse up":
				Input.mouseUp = true;
				break;
			case "touch":
				// A finger not yet down is added with the default Began phase; a finger already
				// down moves instead.
				Touch touch = Input.touches.FirstOrDefault(t => t.fingerId == int.Parse(w[1]));
				if (touch == null) {
					touch = new Touch { fingerId = int.Parse(w[1]) };
					Input.touches.Add(touch);
				} else {
					touch.phase = TouchPhase.Moved;
				}
				touch.position = ToScreen(w[2], w[3]);
				break;
			case "lift":
				// First throws for an unknown finger, and that is reported rather than ignored.
				Input.touches.First(t => t.fingerId == int.Parse(w[1])).phase = TouchPhase.Ended;
				break;
			case "key escape":
				Input.escapeDown = true;
				break;
			case "click":
				int number;
				// An optional fourth word is sent as an int when it parses, otherwise as a string:
				// "click GooglePlay ReportScore 12" sends 12.
				GameObject.Find(w[1]).SendMessage(w[2], w.Length < 4 ? null : int.TryParse(w[3], out number) ? number : (object)w[3]);
				return;
			case "toggle":
				// Flips the toggle itself, then has the controller apply it; any name other than
				// Sound counts as Vibrate.
				GameObject.Find(w[1]).GetComponent<Toggle>().isOn ^= true;
				GameObject.Find("GameController").SendMessage(w[1] == "Sound" ? "ToggleVolume" : "ToggleVibrate");
				return;
			case "show":
				Show();
				return;
			default:
				throw new FormatException("unknown command");
			}
			// Only input commands reach this line; the frame consumes their state, and EndFrame
			// clears the one-frame flags.
			Application.Frame();
		} catch (Exception e) {
			Console.WriteLine("cannot run '" + line + "': " + e.GetBaseException().Message);
		}
	}

	/// <summary>
	/// Takes world x and y on the z = 0 plane; with the camera at (0, 0, -10), the point (0, 0)
	/// maps to screen (400, 240).
	/// </summary>
	static Vector3 ToScreen(string x, string y) {
		return Camera.main.WorldToScreenPoint(new Vector3(float.Parse(x), float.Parse(y), 0));
	}

	static void Show() {
		// A Menu object exists only in scene 0, so whether it is found tells which scene is
		// loaded.
		GameObject menu = GameObject.Find("Menu");
		if (menu != null) {
			Console.WriteLine((menu.GetComponent<MenuController>().SpacesPanel.activeSelf ? "spaces" : "levels") + " panel shown");
			return;
		}
		GameController g = GameObject.Find("GameController").GetComponent<GameController>();
		foreach (Text t in new[] { g.UIWave, g.UINewLevel }) {
			Console.WriteLine(t.gameObject.activeSelf ? $"{t.text} (alpha {t.color.a:F2})" : t.gameObject.name + " hidden");
		}
		Console.WriteLine($"health {g.UIHealthPanel.transform.localScale.x:F2}, wave progress {g.UIWaveProgress.transform.localScale.x:F2}");
		GameObject[] panels = { g.UIHealthPanel, g.UILoserPanel, g.UIWinnerPanel, g.UIExitPanel, g.UILoserNextLevelButton, g.UIWinnerNextLevelButton };
		Console.WriteLine("shown: " + string.Join(" ", panels.Where(o => o.activeInHierarchy).Select(o => o.name)));
		foreach (GameObject fan in GameObject.FindGameObjectsWithTag("Fan")) {
			Quaternion q = fan.transform.rotation;
			// The z turn in degrees is 2·atan2(z, w), written as ×360/π, then folded into 0..360.
			// For a 90 degree turn z = w ≈ 0.707, so atan2 gives π/4 and the result is 90.
			Console.WriteLine($"fan at {fan.transform.position}, turn {(Math.Atan2(q.z, q.w) * 360 / Math.PI + 360) % 360:F0}, pitch {fan.GetComponent<AudioSource>().pitch:F2}");
		}
		Console.WriteLine($"balls in flight {Count("Bullet")}, cracks {Count("Hole")}, explosions {Count("Explosion")}");
		Console.WriteLine($"camera at {Camera.main.transform.position}, time {(Time.timeScale == 0 ? "stands" : "runs")}, sound {(AudioListener.pause ? "paused" : "plays")}");
		Console.WriteLine($"sound {(g.UISound.isOn ? "on" : "off")}, vibrate {(g.UIVibrate.isOn ? "on" : "off")}");
	}

	static int Count(string tag) {
		return GameObject.FindGameObjectsWithTag(tag).Length;
	}
}
