/*
 * Drives player 2 in single-player mode. On each physics step, FixedUpdate asks Strategy for left,
 * right and jump choices based on the ball and player 2. It then writes them into the AI slot of
 * the shared commands, between BeginInputMode and EndInputMode. While a serve is pending,
 * TimerElapsed keeps the AI still except in a repeating window.
 */
using UnityEngine;

public class AiController : MonoBehaviour {

	public MainController mainController;
	public GameController gameController;

	/// <summary>
	/// Time.fixedTime when the current serve-wait cycle began; zero means no cycle is running.
	/// </summary>
	float resetTime = 0;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// True only between 1 and 3 seconds after the cycle start; past 3 seconds it clears resetTime
	/// so the next call starts a new cycle. Example: start 10.0, at 11.5 true, at 13.2 false and
	/// reset.
	/// </summary>
	bool TimerElapsed () {
		if (resetTime == 0) {
			resetTime = Time.fixedTime;
		}

		float elapsed = Time.fixedTime - resetTime;

		if (elapsed > 3.0f) {
			resetTime = 0;
			return false;
		}

		if (elapsed > 1.0f) {
			return true;
		}

		return false;
	}

	void Strategy (out bool left, out bool right, out bool up) {
		left = false;
		right = false;
		up = false;

		Rigidbody ball_rigidbody = GameObject.Find ("Ball").GetComponent<Rigidbody>();
		Rigidbody player_1_rigidbody = GameObject.Find ("Player_1").GetComponent<Rigidbody>();
		Rigidbody player_2_rigidbody = GameObject.Find ("Player_2").GetComponent<Rigidbody>();

		// Before the serve, stay idle unless the timer window is open.
		if ((gameController.gameState == GameController.GameState.prepared) && (!TimerElapsed())) {
			return;
		}

		float strategy_offset = 0.1f;
		float strategy_target;

		// Chase the ball, aiming a quarter of its width right of centre, while it is on this side
		// (0 < x < 20). Skip the chase only when it is more than 1 left of player 2 and also
		// higher than 3 while moving right faster than 3. Otherwise return to x = 4.
		if ((ball_rigidbody.transform.position.x > 0.0f) &&
			(ball_rigidbody.transform.position.x < 20.0f) &&
			(!(ball_rigidbody.transform.position.x < (player_2_rigidbody.transform.position.x - 1.0f)) ||
			 !((ball_rigidbody.transform.position.y > 3.0f) && (ball_rigidbody.velocity.x > 3.0f)))) {
			strategy_target = (ball_rigidbody.transform.position.x + 0.25f * ball_rigidbody.transform.lossyScale.x);
		} else {
			strategy_target = 4.0f;
		}

		// Dead zone of ±0.1 stops jitter: target 5.0 with the player at 5.05 gives no movement.
		if (player_2_rigidbody.transform.position.x > strategy_target + strategy_offset) {
			left = true;
			right = false;
		} else if (player_2_rigidbody.transform.position.x < strategy_target - strategy_offset) {
			left = false;
			right = true;
		} else {
			right = false;
			left = false;
		}

		// Jump whenever the ball is on this side at a height between 2 and 6.
		if ((ball_rigidbody.transform.position.x > 0.0f) &&
			(ball_rigidbody.transform.position.x < 20.0f) &&
			(ball_rigidbody.transform.position.y < 6.0f) &&
			(ball_rigidbody.transform.position.y > 2.0f)) {
			up = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate () {

		if (PlayerPrefs.GetString("GameMode") != "SinglePlayer") {
			return;
		}

		bool left;
		bool right;
		bool up;

		Strategy (out left, out right, out up);

		// Restoring pointer mode afterwards keeps UI button writes out of the AI slot.
		mainController.commands.BeginInputMode (MainController.Commands.Input_Modes.AI_INPUT);

		mainController.commands.player_2.left = left;
		mainController.commands.player_2.right = right;
		mainController.commands.player_2.up = up;

		mainController.commands.EndInputMode ();
	}
}
