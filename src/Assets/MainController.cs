/*
 * Applies player commands to physics and sets up the scene. Start fits the camera view to the
 * screen, scales the UI and hides player 2's buttons in single-player mode. It also applies the
 * stored quality level and seeds the jump timers. Each physics step, Moving turns commands into
 * forces, caps speeds and tries jumps, then CheckNetBound sets which net barrier the ball passes.
 * Commands keeps one flag set per input source per player: setters write to the source named by
 * the static current mode, and getters are true if any source is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityStandardAssets.Water;

public class MainController : MonoBehaviour {

	public GameController gameController;

	/// <summary>
	/// Time.time of each player's last jump, keyed by object; Jump indexes it, so Start must add
	/// both players before any jump.
	/// </summary>
	Dictionary<GameObject, float> lastJumpTime = new Dictionary<GameObject, float>();

	private float cooldownJump = 0.5f;

	// Use this for initialization
	void Start () {

		SetFOV ();
	
		ScaleButtons ();
		
		HideUI ();

		SetQuality ();

		lastJumpTime.Add (GameObject.Find ("Player_1"), 0.0f);
		lastJumpTime.Add (GameObject.Find ("Player_2"), 0.0f);
	}
	

	void SetFOV() {

		// Keeps a 16:9 horizontal view: the tangent of half the vertical angle, in radians, is
		// scaled by (16/9)/aspect. Example: on 4:3 the factor is 1.333, so 60° becomes about 75°.
		float fov = GameObject.Find ("Main Camera").GetComponent<Camera>().fieldOfView * Mathf.PI/180.0f;

		float realAspect = ((float)Screen.width / Screen.height) / (16.0f / 9.0f);
		
		realAspect = 1.0f / realAspect;
		
		GameObject.Find ("Main Camera").GetComponent<Camera>().fieldOfView = Mathf.Atan(realAspect * Mathf.Tan(fov / 2)) * 2 * 180 / Mathf.PI;
	}

	void ScaleButtons() {
		// Narrower than 660 px shrinks the canvas proportionally, e.g. 330 px gives 0.5; wider
		// screens keep the existing factor.
		int scaleScreenX = 660;
		if (Screen.width < scaleScreenX) {
			GameObject.Find ("Canvas").GetComponent<CanvasScaler> ().scaleFactor = (float)Screen.width / scaleScreenX;
		}
	}

	void HideUI() {
		if (PlayerPrefs.GetString("GameMode") == "SinglePlayer") {
			// In single-player the AI controls player 2, so objects tagged Buttons_2 are
			// deactivated.
			GameObject[] objects = GameObject.FindGameObjectsWithTag ("Buttons_2");
			foreach (GameObject obj in objects) {
				obj.SetActive(false);
			}
		}
	}


	void SetQuality() {
		// A missing preference reads as "High"; a name not in QualitySettings.names leaves id 0,
		// and with duplicate names the last match wins.
		string quality = PlayerPrefs.GetString("Quality", "High");
		int id = 0;

		for (int i = 0; i < QualitySettings.names.Length; i++) {
			if (QualitySettings.names [i] == quality)
				id = i;
		}

		QualitySettings.SetQualityLevel (id, true);

		// Medium and Low also switch off scene extras and force coarser detail levels; other names
		// get only the quality level.
		switch (quality) {
		case "High":
			break;
		case "Medium":
			GameObject.Find ("Point light").SetActive(false);
			GameObject.Find ("Palm_Desktop 1").GetComponent<LODGroup>().ForceLOD(1);
			GameObject.Find ("Palm_Desktop").GetComponent<LODGroup>().ForceLOD(2);
			break;
		case "Low":
			GameObject.Find ("Point light").SetActive(false);
			GameObject.Find ("Net").SetActive(false);
			NetEffect2D();
			GameObject.Find ("Palm_Desktop 1").GetComponent<LODGroup>().ForceLOD(2);
			GameObject.Find ("Palm_Desktop").GetComponent<LODGroup>().ForceLOD(3);
			GameObject.Find ("WaterProDaytime").GetComponent<Water>().waterMode = Water.WaterMode.Simple;
			break;
		}
	}

	void NetEffect2D () {
		Transform mainCamera = GameObject.Find ("Main Camera").transform;
		Transform realNet = GameObject.Find ("Stub").transform;

		// Lowers Stub by an amount built from its scale and the camera's distance and height; runs
		// only in Low, where Net is disabled.
		float size = realNet.lossyScale.z / 2.0f / Mathf.Abs (mainCamera.position.z) * (realNet.lossyScale.y - mainCamera.transform.position.y);

		realNet.transform.position = new Vector3 (realNet.transform.position.x, realNet.transform.position.y - size, realNet.transform.position.z);
	}

	/// <summary>
	/// Horizontal moving direction of the player
	/// from its current commands.
	/// </summary>
	float MovingDirection (GameObject player) {
		// Left contributes -1 and right +1, so both pressed cancel to 0; any other object name
		// gives 0.
		int directionLeft = 0;
		int directionRight = 0;

		if (player.name == "Player_1") {
			directionLeft = commands.player_1.left == true ? -1 : 0;
			directionRight = commands.player_1.right == true ? 1 : 0;
		}

		if (player.name == "Player_2") {
			directionLeft = commands.player_2.left == true ? -1 : 0;
			directionRight = commands.player_2.right == true ? 1 : 0;
		}

		return directionLeft + directionRight;
	}
	/// <summary>
	/// Update this instance.
	/// Update score text
	/// </summary>
	void Update () {
		GameObject.Find("ScoreText").GetComponent<Text>().text = string.Format("{0} : {1}", gameController.score.player_1, gameController.score.player_2);
	}

	/// <summary>
	/// Checks the net bound.
	/// Use trigger on NetBound depend of Ball Position
	/// </summary>
	void CheckNetBound() {
		// Each player always passes through the bound numbered for it.
		Physics.IgnoreCollision (GameObject.Find ("Player_1").GetComponent<Collider> (), GameObject.Find ("NetBound_1").GetComponent<Collider> ());
		Physics.IgnoreCollision (GameObject.Find ("Player_2").GetComponent<Collider> (), GameObject.Find ("NetBound_2").GetComponent<Collider> ());

		// The ball passes through the bound on its current side (NetBound_1 when x < 0) and
		// collides with the other.
		if (GameObject.Find ("Ball").transform.position.x < 0) {
			Physics.IgnoreCollision (GameObject.Find ("Ball").GetComponent<Collider>(), GameObject.Find ("NetBound_1").GetComponent<Collider> (), true);
			Physics.IgnoreCollision (GameObject.Find ("Ball").GetComponent<Collider>(), GameObject.Find ("NetBound_2").GetComponent<Collider> (), false);
		} else {
			Physics.IgnoreCollision (GameObject.Find ("Ball").GetComponent<Collider>(), GameObject.Find ("NetBound_1").GetComponent<Collider> (), false);
			Physics.IgnoreCollision (GameObject.Find ("Ball").GetComponent<Collider>(), GameObject.Find ("NetBound_2").GetComponent<Collider> (), true);
		}
	}

	void FixedUpdate () {
		Moving();
		CheckNetBound ();
	}

	void Jump(GameObject player) {
		// A jump is refused within 0.5 s of the last one or while falling faster than 0.1. It also
		// needs position.y minus localScale.y to be at most 0.201. Example: scale 1 at y 1.15
		// gives 0.15, so a 400 impulse is applied.
		if (Time.time < lastJumpTime [player] + cooldownJump) {
			return;
		} 

		if (player.GetComponent<Rigidbody> ().velocity.y < -0.1) {
			return;
		}
		
		if (player.transform.position.y - 1.0f * player.transform.localScale.y <= 0.201) {
			player.GetComponent<Rigidbody> ().AddForce (0.0f, 400.0f, 0.0f, ForceMode.Impulse);
			lastJumpTime [player] = Time.time;
		}
	}

	public void OnLeft(GameObject player) {}

	public void OnRight(GameObject player) {}

	public void OnJump(GameObject player) {}

	/// <summary>
	/// Limits the velocity.
	/// Caps the horizontal speed of a player
	/// </summary>
	/// <returns>The velocity.</returns>
	/// <param name="v">V.</param>
	Vector3 LimitVelocity (Vector3 v){

		// Only x is clamped to ±7; jumps and falls keep their vertical speed. Example: (-9, 3, 0)
		// becomes (-7, 3, 0).
		float maxSpeed = 7.0f;

		if (Mathf.Abs(v.x) > maxSpeed) {
			v = new Vector3(Mathf.Sign(v.x) * maxSpeed, v.y, v.z);
		}

		return v;
	}

	Vector3 LimitBallVelocity (Vector3 v){
		
		float maxSpeed = 15.0f;
		
		// Caps total ball speed at 15 while keeping direction; squared values avoid a square root.
		// Example: (12, 12, 0), about 16.97, becomes about (10.6, 10.6, 0).
		if (v.sqrMagnitude > maxSpeed * maxSpeed) {
			v.Normalize();
			v *= maxSpeed;
		}
		
		return v;
	}

	/// <summary>
	/// Moving method for all players
	/// </summary>
	void Moving() {
		// A force of 1600 per direction unit is applied every step, and the speed caps follow it
		// in the same step.
		GameObject.Find ("Player_1").GetComponent<Rigidbody> ().AddForce (MovingDirection (GameObject.Find ("Player_1")) * 1600.0f, 0.0f, 0.0f, ForceMode.Force);
		GameObject.Find ("Player_2").GetComponent<Rigidbody> ().AddForce (MovingDirection (GameObject.Find ("Player_2")) * 1600.0f, 0.0f, 0.0f, ForceMode.Force);
		GameObject.Find ("Player_1").GetComponent<Rigidbody> ().velocity = LimitVelocity (GameObject.Find ("Player_1").GetComponent<Rigidbody> ().velocity);
		GameObject.Find ("Player_2").GetComponent<Rigidbody> ().velocity = LimitVelocity (GameObject.Find ("Player_2").GetComponent<Rigidbody> ().velocity);

		GameObject.Find ("Ball").GetComponent<Rigidbody> ().velocity = LimitBallVelocity(GameObject.Find ("Ball").GetComponent<Rigidbody> ().velocity);

		// The getter ORs all sources, so any one holding up triggers a jump attempt.
		if (commands.player_1.up) {
			Jump(GameObject.Find ("Player_1"));
		}
		
		if (commands.player_2.up) {
			Jump(GameObject.Find ("Player_2"));
		}
	}

	public Commands commands = new Commands();
	
	public class Commands {
		
		public enum Input_Modes { POINTER_INPUT, JOYSTICK_INPUT, AI_INPUT, NETWORK_INPUT };
		/// <summary>
		/// Static, so it is shared by both players and every script: whichever last called
		/// BeginInputMode decides where setters write.
		/// </summary>
		public static Input_Modes currentInputMode = Input_Modes.POINTER_INPUT;
		
		public void BeginInputMode (Input_Modes inputMode) {
			currentInputMode = inputMode;
		}
		
		/// <summary>
		/// Always returns to pointer mode, not to the mode in effect before BeginInputMode.
		/// </summary>
		public void EndInputMode () {
			currentInputMode = Input_Modes.POINTER_INPUT;
		}
		
		public class PlayerCommands {
			public bool left, right, up;
		}
		
		public class PlayerCommandsUniversal {
			/// <summary>
			/// One PlayerCommands per input mode, all added in the constructor so every indexer
			/// lookup finds an entry.
			/// </summary>
			Dictionary<Input_Modes, PlayerCommands> allCommands;
			
			public PlayerCommandsUniversal() {
				allCommands = new Dictionary<Input_Modes, PlayerCommands>();
				allCommands.Add(Input_Modes.POINTER_INPUT, new PlayerCommands());
				allCommands.Add(Input_Modes.JOYSTICK_INPUT, new PlayerCommands());
				allCommands.Add(Input_Modes.AI_INPUT, new PlayerCommands());
				allCommands.Add(Input_Modes.NETWORK_INPUT, new PlayerCommands());
			}
			
			public bool left {
				get { 
					// One source clearing its flag does not clear another's: if the keyboard holds
					// left, left reads true even when the pointer slot is false.
					return allCommands.Any(x => x.Value.left == true);
				}
				set {
					allCommands[currentInputMode].left = value; 
				}
			}
			
			public bool right {
				get { 
					return allCommands.Any(x => x.Value.right == true);
				}
				set { 
					allCommands[currentInputMode].right = value; 
				}
			}
			
			public bool up {
				get { 
					return allCommands.Any(x => x.Value.up == true);
				}
				set { 
					allCommands[currentInputMode].up = value; 
				}
			}
		}
		
		public PlayerCommandsUniversal player_1 = new PlayerCommandsUniversal(), 
		player_2 = new PlayerCommandsUniversal();
	}
}
