// The engine's part for the game's scripts, on the stand-in for Unity in stubs/: it builds the scene's objects
// and wires them as the scene would, runs the frames, passes on keys, axes, touches and collisions read one
// command a line, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Water;

/// <summary>
/// Every field is static: each Run resets Engine and builds a new objects table before reading, so
/// Run can be called repeatedly in one process.
/// </summary>
public static class Program {

	/// <summary>
	/// Scene objects by the name given to Add; a repeated name replaces the table entry while
	/// GameObject.all keeps both objects.
	/// </summary>
	static Dictionary<string, GameObject> objects;
	/// <summary>
	/// Kept so that each wait can print the game state and both players' commands.
	/// </summary>
	static MainController mainController;
	static GameController gameController;

	public static void Main (string[] args) {
		Run (args, Console.In, Console.Out);
	}

	/// <summary>
	/// Arguments: [GameMode] [Quality] [joystick|keyboard] [WIDTHxHEIGHT].
	/// </summary>
	public static void Run (string[] args, TextReader input, TextWriter output) {
		// The fourth argument, e.g. 640x480, splits into "640" and "480", which are parsed after
		// Reset.
		string[] size = (args.Length > 3 ? args [3] : "1280x720").Split ('x');

		Engine.Reset ();
		// Reset leaves PlayerPrefs alone, so both keys are written on every call, falling back to
		// MultiPlayer and High.
		PlayerPrefs.SetString ("GameMode", args.Length > 0 ? args [0] : "MultiPlayer");
		PlayerPrefs.SetString ("Quality", args.Length > 1 ? args [1] : "High");
		// Input is joystick unless the third argument is exactly keyboard, so with fewer than
		// three arguments it is joystick.
		InputController.useJoystickInput = args.Length < 3 || args [2] != "keyboard";
		Screen.SetResolution (int.Parse (size [0]), int.Parse (size [1]), false);
		QualitySettings.names = new [] { "Low", "Medium", "High" };
		BuildScene ();

		// Start is sent after BuildScene has wired every reference and before any command is read.
		Engine.StartScene ();
		output.WriteLine ("quality " + QualitySettings.names [QualitySettings.GetQualityLevel ()]);

		string line;
		// The loaded-level check comes before ReadLine, so no line is consumed once a frame has
		// loaded a level; the end of input also ends the loop.
		while (Application.loadedLevelName == null && (line = input.ReadLine ()) != null) {
			if (line.Trim () == "") {
				continue;
			}
			try {
				// Only these exception kinds turn into a cannot read line, e.g. an unknown key or
				// object name, and the loop goes on; whatever the command did before it failed
				// stays done.
				Execute (line.Trim ().Split (' '), output);
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is KeyNotFoundException || e is IndexOutOfRangeException || e is NullReferenceException) {
				output.WriteLine ("cannot read: " + line);
			}
		}

		if (Application.loadedLevelName != null) {
			output.WriteLine ("level " + Application.loadedLevelName);
		}
	}

	static GameObject Add (string name, float x = 0, float y = 0, float z = 0, string tag = null) {
		GameObject obj = new GameObject (name);
		obj.tag = tag;
		obj.transform.position = new Vector3 (x, y, z);
		objects [name] = obj;
		return obj;
	}

	static void BuildScene () {
		objects = new Dictionary<string, GameObject> ();

		// Frames message objects in creation order and each object's components in the order they
		// were added, so GameManager, made first, gets Start and Update before every other object,
		// its controllers in this order.
		GameObject manager = Add ("GameManager");
		mainController = manager.AddComponent<MainController> ();
		gameController = manager.AddComponent<GameController> ();
		manager.AddComponent<InputController> ().mainController = mainController;
		AiController aiController = manager.AddComponent<AiController> ();
		// These references are set before Engine.StartScene, so they are in place when Start is
		// sent.
		mainController.gameController = gameController;
		aiController.mainController = mainController;
		aiController.gameController = gameController;

		GameObject ball = Add ("Ball", 4, 3);
		ball.AddComponent<Rigidbody> ();
		ball.AddComponent<Collider> ();
		ball.AddComponent<BallController> ().gameController = gameController;
		foreach (GameObject player in new [] { Add ("Player_1", -4, 1), Add ("Player_2", 4, 1) }) {
			player.AddComponent<Rigidbody> ();
			player.AddComponent<Collider> ();
		}

		Add ("Terrain").AddComponent<Collider> ();
		Add ("NetBound_1", -0.1f, 5).AddComponent<Collider> ();
		Add ("NetBound_2", 0.1f, 5).AddComponent<Collider> ();
		Add ("Main Camera", 0, 3, -10).AddComponent<Camera> ().fieldOfView = 60;
		Add ("Canvas").AddComponent<CanvasScaler> ();
		Add ("ScoreText").AddComponent<Text> ();
		Add ("Point light", 0, 8, -4);
		Add ("Net", 0, 1.25f);
		Add ("Stub", 0, 1.25f).transform.localScale = new Vector3 (0.2f, 2.5f, 4);
		Add ("Palm_Desktop", -9, 0, 6).AddComponent<LODGroup> ();
		Add ("Palm_Desktop 1", 9, 0, 6).AddComponent<LODGroup> ();
		Add ("WaterProDaytime", 0, -0.5f, 30).AddComponent<Water> ();

		Add ("Button_left_1").AddComponent<Button_left_1_Controller> ().mainController = mainController;
		Add ("Button_right_1").AddComponent<Button_right_1_Controller> ().mainController = mainController;
		Add ("Button_jump_1").AddComponent<Button_jump_1_Controller> ().mainController = mainController;
		// Only player 2's buttons carry the Buttons_2 tag, so GameObject.FindGameObjectsWithTag
		// finds these three while they are active.
		Add ("Button_left_2", tag: "Buttons_2").AddComponent<Button_left_2_Controller> ().mainController = mainController;
		Add ("Button_right_2", tag: "Buttons_2").AddComponent<Button_right_2_Controller> ().mainController = mainController;
		Add ("Button_jump_2", tag: "Buttons_2").AddComponent<Button_jump_2_Controller> ().mainController = mainController;
		Add ("EventSystem").AddComponent<Escape_Controller> ();
	}

	static void Execute (string[] words, TextWriter output) {
		// The words after the command, joined again, so "show Main Camera" names "Main Camera".
		string name = string.Join (" ", words.Skip (1));

		switch (words [0]) {
		case "press":
			// The key counts as down only in the next frame.
			Engine.Press (Enum.Parse<KeyCode> (words [1]));
			break;
		case "release":
			Engine.Release (Enum.Parse<KeyCode> (words [1]));
			break;
		case "axis":
			Engine.SetAxis (words [1], Number (words [2]));
			break;
		case "down":
			// Nothing happens when the object is inactive or has no such handler.
			Handler<IPointerDownHandler> (name)?.OnPointerDown (new PointerEventData ());
			break;
		case "up":
			Handler<IPointerUpHandler> (name)?.OnPointerUp (new PointerEventData ());
			break;
		case "cancel":
			objects ["EventSystem"].GetComponent<ICancelHandler> ().OnCancel (new BaseEventData ());
			break;
		case "hit":
			// Physics reports no collision between colliders that ignore each other.
			GameObject other = objects [name];
			if (!Physics.GetIgnoreCollision (objects ["Ball"].GetComponent<Collider> (), other.GetComponent<Collider> ())) {
				// Each behaviour on the Ball that has an OnCollisionEnter gets a Collision naming
				// the other object.
				objects ["Ball"].SendMessage ("OnCollisionEnter", new Collision (other));
			}
			break;
		case "move":
			// The name here is a single word and z goes back to 0; velocity changes only when both
			// vx and vy follow, as in "move Ball 0 3 30 40".
			GameObject moved = objects [words [1]];
			moved.transform.position = new Vector3 (Number (words [2]), Number (words [3]), 0);
			if (words.Length > 4) {
				moved.GetComponent<Rigidbody> ().velocity = new Vector3 (Number (words [4]), Number (words [5]), 0);
			}
			break;
		case "wait":
			// Seconds divided by the 0.02 s step and rounded: wait 0.1 runs 5 frames, and 0 or
			// less runs none; a loaded level ends the wait without a status line.
			for (int frames = (int)Math.Round (Number (words [1]) / Time.fixedDeltaTime); frames > 0; frames--) {
				Engine.Frame ();
				if (Application.loadedLevelName != null) {
					return;
				}
			}
			output.WriteLine ("t={0} score={1} state={2} p1={3} p2={4}", Format (Time.time), objects ["ScoreText"].GetComponent<Text> ().text,
				gameController.gameState, Format (mainController.commands.player_1), Format (mainController.commands.player_2));
			break;
		case "show":
			output.WriteLine (Show (objects [name]));
			break;
		default:
			throw new FormatException ();
		}
	}

	// Only an active button takes a pointer.
	static T Handler<T> (string name) where T : class {
		// GetComponent also gives null when the object has no such component; an unknown name
		// throws KeyNotFoundException.
		return objects [name].activeSelf ? objects [name].GetComponent<T> () : null;
	}

	static string Show (GameObject obj) {
		string shown = obj.name + (obj.activeSelf ? " active" : " inactive") + " position=" + Format (obj.transform.position);

		foreach (Component component in obj.GetComponents<Component> ()) {
			switch (component) {
			case Rigidbody body:
				shown += " velocity=" + Format (body.velocity) + " useGravity=" + body.useGravity;
				break;
			case Collider collider:
				// Lists each object whose collider this one ignores, e.g. ignores=NetBound_1, or
				// none.
				shown += " ignores=" + Listed (objects.Values.Where (o => Physics.GetIgnoreCollision (collider, o.GetComponent<Collider> ())).Select (o => o.name));
				break;
			case Camera camera:
				shown += " fieldOfView=" + Format (camera.fieldOfView);
				break;
			case CanvasScaler scaler:
				shown += " scaleFactor=" + Format (scaler.scaleFactor);
				break;
			case LODGroup lodGroup:
				shown += " forcedLOD=" + lodGroup.forcedLevel;
				break;
			case Water water:
				shown += " waterMode=" + water.waterMode;
				break;
			case Text text:
				shown += " text=" + text.text;
				break;
			}
		}
		return shown;
	}

	static float Number (string word) {
		// With the invariant culture, a dot is the decimal mark on any locale; a malformed number
		// throws FormatException.
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	static string Format (float value) {
		// At most three decimals with trailing zeros dropped: 60 prints "60" and 75.1784 prints
		// "75.178".
		return value.ToString ("0.###", CultureInfo.InvariantCulture);
	}

	static string Format (Vector3 v) {
		return "(" + Format (v.x) + ", " + Format (v.y) + ", " + Format (v.z) + ")";
	}

	// The commands that are on for a player.
	static string Format (MainController.Commands.PlayerCommandsUniversal commands) {
		// Always in the order left, right, up, so left and up together print "left,up".
		return Listed (new [] { commands.left ? "left" : null, commands.right ? "right" : null, commands.up ? "up" : null }.Where (c => c != null));
	}

	static string Listed (IEnumerable<string> names) {
		string listed = string.Join (",", names);
		return listed == "" ? "none" : listed;
	}
}
