/*
 * Each frame reads local controls into the joystick slot of the shared commands. With
 * useJoystickInput false it reads the keyboard: W/A/D for player 1 and the arrow keys for player
 * 2. With it true it reads the J1 and J2 axes instead. Escape loads the Menu scene. The mode
 * returns to pointer input at the end so touch buttons keep their own slot.
 */
using UnityEngine;

public class InputController : MonoBehaviour {

	public MainController mainController;

	/// <summary>
	/// Use this flag to set the input control
	/// true - Use Joystick
	/// false - Use Keyboard
	/// </summary>
	public static bool useJoystickInput = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Writes below land in the JOYSTICK_INPUT slot; the getters OR every slot, so keyboard, AI
		// and buttons combine.
		mainController.commands.BeginInputMode (MainController.Commands.Input_Modes.JOYSTICK_INPUT);

		// Key down/up edges keep a flag set across frames until its key is released, with no
		// per-frame reset.
		if (!useJoystickInput) {
			if (Input.GetKeyDown(KeyCode.W)) {
				mainController.commands.player_1.up = true;
			}

			if (Input.GetKeyUp(KeyCode.W)) {
				mainController.commands.player_1.up = false;
			}

			if (Input.GetKeyDown(KeyCode.A)) {
				mainController.commands.player_1.left = true;
			}

			if (Input.GetKeyUp(KeyCode.A)) {
				mainController.commands.player_1.left = false;
			}

			if (Input.GetKeyDown(KeyCode.D)) {
				mainController.commands.player_1.right = true;
			}

			if (Input.GetKeyUp(KeyCode.D)) {
				mainController.commands.player_1.right = false;
			}

			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				mainController.commands.player_2.up = true;
			}

			if (Input.GetKeyUp(KeyCode.UpArrow)) {
				mainController.commands.player_2.up = false;
			}

			if (Input.GetKeyDown(KeyCode.LeftArrow)) {
				mainController.commands.player_2.left = true;
			}

			if (Input.GetKeyUp(KeyCode.LeftArrow)) {
				mainController.commands.player_2.left = false;
			}

			if (Input.GetKeyDown(KeyCode.RightArrow)) {
				mainController.commands.player_2.right = true;
			}
			
			if (Input.GetKeyUp(KeyCode.RightArrow)) {
				mainController.commands.player_2.right = false;
			}
		}

		if (useJoystickInput) {

			// Dead zone of 0.2: X above 0.2 means right, below -0.2 left, between clears both.
			// Example: -0.5 gives left only, 0.1 neither.
			if (Input.GetAxis ("J1_X") > 0.2) {
				mainController.commands.player_1.right = true;
				mainController.commands.player_1.left = false;
			}

			if (Input.GetAxis ("J1_X") < -0.2) {
				mainController.commands.player_1.right = false;
				mainController.commands.player_1.left = true;
			}

			if (Mathf.Abs(Input.GetAxis ("J1_X")) <= 0.2) {
				mainController.commands.player_1.right = false;
				mainController.commands.player_1.left = false;
			}


			// Unlike the keyboard, Y is re-evaluated every frame, so jump holds only while Y stays
			// above 0.2.
			if (Input.GetAxis ("J1_Y") > 0.2) {
				mainController.commands.player_1.up = true;
			}

			if (Input.GetAxis ("J1_Y") <= 0.2) {
				mainController.commands.player_1.up = false;
			}

			if (Input.GetAxis ("J2_X") > 0.2) {
				mainController.commands.player_2.right = true;
				mainController.commands.player_2.left = false;
			}

			if (Input.GetAxis ("J2_X") < -0.2) {
				mainController.commands.player_2.right = false;
				mainController.commands.player_2.left = true;
			}
			
			if (Mathf.Abs(Input.GetAxis ("J2_X")) <= 0.2) {
				mainController.commands.player_2.right = false;
				mainController.commands.player_2.left = false;
			}
			
			if (Input.GetAxis ("J2_Y") > 0.2) {
				mainController.commands.player_2.up = true;
			}
			
			if (Input.GetAxis ("J2_Y") <= 0.2) {
				mainController.commands.player_2.up = false;
			}



		}
		

		// EndInputMode below still runs after this call returns.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("Menu");
		}

		mainController.commands.EndInputMode ();
	}
}
