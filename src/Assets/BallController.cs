using UnityEngine;

public class BallController : MonoBehaviour {


	public GameController gameController;
		
	void  OnCollisionEnter (Collision collision) 
	{
		// The first contact of a served ball starts play. The state changes before the goal check,
		// so a first touch on Terrain already counts as a goal.
		if (gameController.gameState == GameController.GameState.prepared) {
			gameController.BeginPlaying ();
		}
			
		if ((gameController.gameState == GameController.GameState.playing) && (collision.gameObject.name == "Terrain")) {
			gameController.AfterGoal ();
		}

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	

	}
}
