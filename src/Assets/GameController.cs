/*
 * Runs the rally cycle. Prepare freezes ball and players and sets state prepared, and BeginPlaying
 * turns ball gravity on. AfterGoal scores the point by the ball's side, sets state goal and starts
 * a two-second pause. The pause ends in the Reward scene once a player reaches exactly 15, and
 * otherwise in another Prepare. On every physics step, SetInitialPosition advances a counter that
 * Prepare starts, moving the ball away in stages before placing ball and players at serve
 * positions.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {

	public GameState gameState = GameState.prepared;

	/// <summary>
	/// Repositioning step counter: 0 idle, 1 starts the sequence, back to 0 after step 31.
	/// </summary>
	private int ballColliderDisabledFlag;

	public GameObject netPrefab;

	/// <summary>
	/// Static, so the winner survives loading the Reward scene.
	/// </summary>
	public static int player_won;

	public class Score {
		public int player_1;
		public int player_2;
	}

	public Score score = new Score();
	/// <summary>
	/// Side the ball was on when repositioning began: -1 left, +1 right.
	/// </summary>
	private static int ball_refl = 0;

	private void Prepare() {
		ballColliderDisabledFlag = 1;
		// Zero velocity without gravity leaves the ball hanging until a collision starts play.
		GameObject.Find ("Ball").GetComponent<Rigidbody> ().velocity = new Vector3 (0,0,0);
		GameObject.Find ("Player_1").GetComponent<Rigidbody> ().velocity = new Vector3 (0,0,0);
		GameObject.Find ("Player_2").GetComponent<Rigidbody> ().velocity = new Vector3 (0,0,0);
		GameObject.Find ("Ball").GetComponent<Rigidbody> ().useGravity = false;
		gameState = GameState.prepared;
	}

	public void BeginPlaying() {
		GameObject.Find ("Ball").GetComponent<Rigidbody> ().useGravity = true;
		gameState = GameState.playing;
	}

	private void ShowReward(int player) {
		player_won = player;
		Application.LoadLevel ("Reward");
	}

	IEnumerator PauseAfterGoal() {
		yield return new WaitForSeconds(2);
		if (score.player_1 == 15) {
			ShowReward (1);
		}
		if (score.player_2 == 15) {
			ShowReward (2);
		}
		Prepare ();

	}


	public void AfterGoal () {
		// Ball landing on the left half (x < 0) scores for player 2, otherwise for player 1.
		if (GameObject.Find ("Ball").transform.position.x < 0.0f) { 
			score.player_2++;
		} else {
			score.player_1++;
		}

		// Leaving the playing state stops further goals being counted during the pause.
		gameState = GameState.goal;

		StartCoroutine (PauseAfterGoal());

	}




	void Start () {
		Prepare ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void SetInitialPosition() {
		float x_ball_position = 4.0f;
		float y_ball_position = 3.0f;
		float x_player_position = 4.0f;
		float y_player_position = 1.0f;
		int   outoffield = 1000;

		// At step 1 the ball goes to x = ±1000, at 20 up to y = 1000, and at 30 above x = 4 on the
		// opposite side from where it landed. At 31 it drops to height 3 and the players go to ±4.
		// Steps in between only increment, so placement happens on the 31st call after Prepare.
		if (ballColliderDisabledFlag == 1)
		{
			ball_refl = GameObject.Find ("Ball").transform.position.x < 0 ? -1 : +1;
			GameObject.Find ("Ball").transform.position = new Vector3 (ball_refl * outoffield, y_ball_position, 0);// Out of Field
			ballColliderDisabledFlag++;
		} else if (ballColliderDisabledFlag == 20)
		{
			GameObject.Find ("Ball").transform.position = new Vector3 (ball_refl * outoffield, outoffield, 0);// Out of Field
			ballColliderDisabledFlag++;
		} else if (ballColliderDisabledFlag == 30)
		{
			GameObject.Find ("Ball").transform.position = new Vector3 (ball_refl * -x_ball_position, outoffield, 0);// Out of Field
			ballColliderDisabledFlag++;
		} else if (ballColliderDisabledFlag == 31)
		{
			GameObject.Find ("Ball").transform.position = new Vector3 (ball_refl * -x_ball_position, y_ball_position, 0);
			GameObject.Find ("Player_1").transform.position = new Vector3 (-x_player_position, y_player_position, 0);
			GameObject.Find ("Player_2").transform.position = new Vector3 (x_player_position, y_player_position, 0);
			ballColliderDisabledFlag = 0;
		} else if (ballColliderDisabledFlag > 0) {
			ballColliderDisabledFlag++;
		}

	}

	void FixedUpdate () {
		SetInitialPosition ();
	}

	public enum GameState
	{
		prepared,
		playing,
		goal
	}
}
