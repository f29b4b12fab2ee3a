// The start, doing Unity's part: builds the scenes in code as the Inspector wires them, turns each
// word into a click, a car contact or a level choice, runs 12 s of frames and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using MadLevelManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the current scene's objects in static fields so that Do, Screen and the tests can reach
/// them. The build actions in the build list fill these fields. They keep their values across scene
/// loads, so car, hurdle, gate, finish and box still point at the last level's objects while the
/// menu is open.
/// </summary>
public static class Host
{
	public static GameObject manager, car, hurdle, gate, finish;
	public static MainMenu menu;
	public static GamePlay level;
	public static Rigidbody box;
	/// <summary>
	/// Parallel arrays: Name looks up a colour's index in colors and returns the name at that
	/// index. A colour outside these three gives IndexOf -1, and the lookup throws. MenuScene
	/// offers the choices in this order, so a saved index 2 means (0, 0, 1).
	/// </summary>
	static string[] colorNames = { "white", "red", "blue" };
	static Color[] colors = { new Color (1, 1, 1), Color.red, new Color (0, 0, 1) };

	/// <summary>
	/// Each argument is echoed, acted on, given 12 s (600 frames) to play out, and then shown as
	/// one screen line.
	/// </summary>
	public static void Main (string[] words)
	{
		Open ();
		Console.WriteLine (Screen ());
		foreach (string word in words) {
			Console.WriteLine ("> " + word);
			Do (word);
			Run (12);
			Console.WriteLine (Screen ());
		}
	}

	// Loads the first scene of the build list, with Mad Level's current level "1".
	public static void Open ()
	{
		// The tests call Open before every test and one test replaces entry 1, so clearing the
		// list restores exactly three scenes at build indexes 0, 1 and 2.
		SceneManager.buildList.Clear ();
		SceneManager.buildList.Add (("MainMenu", MenuScene));
		SceneManager.buildList.Add (("GamePlay", LevelScene));
		// The level-select scene builds no script and only clears manager, so on that screen every
		// word other than a level number reaches nothing.
		SceneManager.buildList.Add (("LevelSelection", () => manager = null));
		MadLevel.currentLevelName = "1";
		SceneManager.LoadScene (0);
		// One frame step: SwitchIfDue builds the menu and wakes it, and Start and the first
		// updates run, so the menu's script has started when Open returns.
		Run (0.02f);
	}

	// Frames of 0.02 s, 50 a second.
	public static void Run (float seconds)
	{
		// Rounding, rather than truncating, keeps float quotients such as 0.2f / 0.02f from losing
		// a frame. 12 s gives 600 steps, 1.9 s gives 95 and 0.02 s gives 1.
		for (int i = 0; i < Math.Round (seconds / 0.02f); i++) PlayerLoop.Step (0.02f);
	}

	public static void Do (string word)
	{
		string scene = SceneManager.GetActiveScene ().name;
		// Every word first sets the button. "drag" holds it with Mouse X at 1 for all the frames
		// that follow, and any other word releases it, so a drag lasts until the next word.
		Input.leftButton = word == "drag";
		Input.mouseX = Input.leftButton ? 1 : 0;
		if (Input.leftButton) {
			// "drag" is never sent on as a message.
			return;
		}
		// The level-select screen offers the level scene's two levels.
		if (scene == "LevelSelection" && (word == "1" || word == "2")) {
			// The level name is set before the load, which happens only at the next frame step.
			MadLevel.currentLevelName = word;
			SceneManager.LoadScene ("GamePlay");
		} else if (scene == "GamePlay" && word == "Hurdle") {
			// A hurdle contact at speed 5. A test shows that a contact at speed 1 counts no hit.
			car.SendMessage ("OnCollisionEnter", new Collision { gameObject = hurdle, relativeVelocity = new Vector3 (5, 0, 0) });
		} else if (scene == "GamePlay" && (word == "Gate" || word == "FinishLine")) {
			// Tagged gives each trigger the same name and tag as the word, so the chosen object's
			// Collider is what the car's scripts receive.
			car.SendMessage ("OnTriggerEnter", (word == "Gate" ? gate : finish).GetComponent<Collider> ());
		} else if (scene == "GamePlay" && word == "Box") {
			car.SendMessage ("OnControllerColliderHit", new ControllerColliderHit { collider = box.GetComponent<Collider> (), moveDirection = new Vector3 (1, 0, 0) });
		} else if (!(manager && manager.SendMessage (word))) {
			Console.WriteLine ("nothing here answers " + word);
		}
	}

	public static string Screen ()
	{
		string scene = SceneManager.GetActiveScene ().name;
		string line = scene;
		if (scene == "MainMenu") {
			line += Shown (menu.menu_pnl, menu.loading_pnl, menu.inApp_pnl) + " | loading " + F (menu.loading_bar.fillAmount)
				+ " | body " + Name (menu.bodyMaterial.color) + ", roof " + Name (menu.roofMaterial.color)
				+ " | camera " + Camera.main.transform.position + ", fov " + F (Camera.main.fieldOfView)
				+ " | music " + menu.musicManager.volume;
		}
		if (scene == "GamePlay") {
			line += " " + level.levelNo + Shown (level._Level.Select (l => l.levelToActivate).Concat (new[] {
				level.guide_pnl, level.pause_pnl, level.success_pnl, level.fail_pnl, level.playerCarControls
			}).ToArray ()) + " | timer \"" + level.timer_txt.text + "\", hits \"" + level.noOfHits_txt.text
				+ "\", score \"" + level.totalScore_txt.text + "\" | car " + car.transform.position
				+ " | hurdle " + Name (hurdle.GetComponent<MeshRenderer> ().material.color)
				+ " | gate " + (level._Level [level.levelNo - 1].gateObject.GetComponent<Animator> ().GetBool ("GateOpen") ? "open" : "shut")
				+ (MadLevelProfile.IsCompleted (MadLevel.currentLevelName) ? " | completed" : "")
				+ " | box " + box.velocity + " | controls " + RCC_Settings.Instance.mobileController;
		}
		return line + " | volume " + AudioListener.volume + " | time " + Time.timeScale;
	}

	static string Shown (params GameObject[] panels) => " | open: " + string.Join (", ", panels.Where (p => p.activeSelf).Select (p => p.name));

	static string Name (Color color) => colorNames [Array.IndexOf (colors, color)];

	/// <summary>
	/// Invariant culture keeps the decimal point fixed on every locale; 0.5 prints as "0.50".
	/// </summary>
	static string F (float value) => value.ToString ("0.00", CultureInfo.InvariantCulture);

	/// <summary>
	/// Wires the menu as the Inspector would. The build runs with PlayerLoop.loading set, so
	/// MainMenu's Awake waits until every field below is assigned and SwitchIfDue wakes the scene.
	/// </summary>
	static void MenuScene ()
	{
		manager = new GameObject ("menu");
		menu = manager.AddComponent<MainMenu> ();
		menu.menu_pnl = new GameObject ("menu panel");
		menu.loading_pnl = new GameObject ("loading panel");
		menu.inApp_pnl = new GameObject ("in-app panel");
		menu.loading_bar = new GameObject ("loading bar").AddComponent<Image> ();
		menu.bodyMaterial = new Material ();
		menu.roofMaterial = new Material ();
		// One body choice and one roof choice per colour, each with its own highlight object, in
		// the order of colors.
		menu._bodyColor = colors.Select (c => new MainMenu.BodyColor { bodyClr = c, highlightClr = new GameObject ("body highlight") }).ToArray ();
		menu._roofColor = colors.Select (c => new MainMenu.RoofColor { roofClr = c, highlightClr = new GameObject ("roof highlight") }).ToArray ();
		menu.player = new GameObject ("car");
		// The MainCamera tag lets Camera.main find this camera; it starts at (0, 2, -6).
		new GameObject ("camera") { tag = "MainCamera" }.AddComponent<Camera> ().transform.position = new Vector3 (0, 2, -6);
		menu.cameraRotateSpeed = 2;
		menu.musicManager = new GameObject ("music").AddComponent<AudioSource> ();
		menu.volumeBtn = VolumeButton ();
		menu.volumeSprite = VolumeSprites ();
	}

	static void LevelScene ()
	{
		manager = new GameObject ("level");
		level = manager.AddComponent<GamePlay> ();
		level.clickManager = manager.AddComponent<AudioSource> ();
		// Clip names are what PlayOneShot prints, for example "[sound click]", which the tests
		// look for.
		level.soundClick = new AudioClip { name = "click" };
		level.soundLvlFail = new AudioClip { name = "level failed" };
		level.soundLvlCmplt = new AudioClip { name = "level complete" };
		// Level 1 allows 3 hits and 125.7 s and shows the guide; level 2 allows 2 hits and 90 s
		// with no guide. 125.7 s shows as "02:05" in a test.
		level._Level = new[] { Level (1, 3, 125.7f, true), Level (2, 2, 90, false) };
		// The car is built inactive; the level test expects it active and placed on the level's
		// start after Start.
		car = Inactive ("car");
		PlayerController controller = car.AddComponent<PlayerController> ();
		controller.soundEffectAS = car.AddComponent<AudioSource> ();
		controller.soundHit = new AudioClip { name = "hit" };
		car.AddComponent<RCC_CarControllerV3> ();
		car.AddComponent<player_collider> ();
		level.player = new[] { car };
		level.PlayerCamera = new GameObject ("camera") { tag = "MainCamera" };
		level.PlayerCamera.AddComponent<Camera> ();
		level.PlayerCamera.AddComponent<RCC_Camera> ().playerCar = car.GetComponent<RCC_CarControllerV3> ();
		level.guide_pnl = new GameObject ("guide panel");
		level.pause_pnl = Inactive ("pause panel");
		level.success_pnl = Inactive ("success panel");
		level.fail_pnl = Inactive ("fail panel");
		level.playerCarControls = new GameObject ("car controls");
		level.timer_txt = new GameObject ("timer").AddComponent<Text> ();
		level.noOfHits_txt = new GameObject ("hits").AddComponent<Text> ();
		level.totalScore_txt = new GameObject ("total score").AddComponent<Text> ();
		level.volumeBtn = VolumeButton ();
		level.volumeSprite = VolumeSprites ();
		hurdle = Tagged ("Hurdle");
		hurdle.AddComponent<MeshRenderer> ().material.color = colors [0];
		gate = Tagged ("Gate");
		finish = Tagged ("FinishLine");
		// The box is the only object with a Rigidbody, which its Collider's attachedRigidbody
		// finds on the same object.
		box = Tagged ("Untagged").AddComponent<Rigidbody> ();
	}

	static GamePlay.Level Level (int number, int hits, float timer, bool guide)
	{
		GamePlay.Level l = new GamePlay.Level { noOfHits = hits, myTimer = timer, isGuidActive = guide };
		l.levelToActivate = Inactive ("level " + number);
		l.playerPosition = new GameObject ("start " + number).transform;
		// Level n starts at (10n, 0, 5), turned 90n degrees about the up axis; level 1 is at (10,
		// 0, 5) facing 90 degrees.
		l.playerPosition.position = new Vector3 (10 * number, 0, 5);
		l.playerPosition.rotation = Quaternion.AngleAxis (90 * number, Vector3.up);
		l.gateObject = new GameObject ("gate " + number);
		// The Animator holds the "GateOpen" flag that Screen and the gate test read.
		l.gateObject.AddComponent<Animator> ();
		return l;
	}

	static GameObject Inactive (string name)
	{
		GameObject gameObject = new GameObject (name);
		gameObject.SetActive (false);
		return gameObject;
	}

	// An object with a collider, such as the hurdle, the two triggers and the box.
	static GameObject Tagged (string tag)
	{
		GameObject gameObject = new GameObject (tag) { tag = tag };
		// The Collider lets Do and the tests fetch it with GetComponent<Collider>.
		gameObject.AddComponent<Collider> ();
		return gameObject;
	}

	static Button VolumeButton ()
	{
		Button button = new GameObject ("volume button").AddComponent<Button> ();
		// The volume click shows its sprite through this image; a test reads image.sprite.name.
		button.image = button.gameObject.AddComponent<Image> ();
		return button;
	}

	/// <summary>
	/// Index 0 is the muted sprite and index 1 the sound-on sprite.
	/// </summary>
	static Sprite[] VolumeSprites () => new[] { new Sprite { name = "muted" }, new Sprite { name = "sound on" } };
}
