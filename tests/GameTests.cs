/*
 * Plays the game through Program.Run and checks the lines it prints. Play passes the commands as a
 * reader and returns the non-empty output lines. The first is always the quality line, written
 * before any input is read; after it, only show, wait or an unreadable line add a line each, so
 * the indexes count those. A wait runs round(seconds / 0.02) frames, so 0.1 gives five, and a wait
 * during which a level loads prints nothing, leaving "level NAME" last. Commands cuts a wait line
 * down to its p1= and p2= part.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Each test plays the game through example/'s start, as the engine would run it: the scripts keep static state,
// so the tests stay in this one class and run one at a time.
public class GameTests {

	static string[] Play (string commands, params string[] args) {
		StringWriter output = new StringWriter ();
		Program.Run (args, new StringReader (commands), output);
		return output.ToString ().Split (Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
	}

	static string Commands (string line) {
		// Keeps the text from p1= onward, e.g. "p1=left p2=none" from a wait line.
		return line.Substring (line.IndexOf (" p1=") + 1);
	}

	[Fact]
	public void ScreenFitWidensTheViewAndScalesTheButtonsOnANarrowScreen () {
		// The default 1280x720 keeps field of view 60 and canvas scale 1, while 640x480 is
		// expected to give 75.178 and 0.97; index 0 is the quality line.
		string[] wide = Play ("show Main Camera\nshow Canvas\n");
		string[] narrow = Play ("show Main Camera\nshow Canvas\n", "MultiPlayer", "High", "joystick", "640x480");

		Assert.EndsWith ("fieldOfView=60", wide [1]);
		Assert.EndsWith ("scaleFactor=1", wide [2]);
		Assert.EndsWith ("fieldOfView=75.178", narrow [1]);
		Assert.EndsWith ("scaleFactor=0.97", narrow [2]);
	}

	[Fact]
	public void QualityLowersTheSceneStepByStep () {
		string show = "show Point light\nshow Net\nshow Stub\nshow Palm_Desktop 1\nshow Palm_Desktop\nshow WaterProDaytime\n";
		string[] high = Play (show, "MultiPlayer", "High");
		string[] medium = Play (show, "MultiPlayer", "Medium");
		string[] low = Play (show, "MultiPlayer", "Low");

		// High leaves everything on, with no forced LOD and refractive water; Medium turns off the
		// light and forces LOD 1 and 2; Low also turns off the Net, raises the Stub from 1.25 to
		// 1.35, forces LOD 2 and 3 and makes the water simple.
		Assert.Equal (new [] { "quality High", "Point light active position=(0, 8, -4)", "Net active position=(0, 1.25, 0)",
			"Stub active position=(0, 1.25, 0)", "Palm_Desktop 1 active position=(9, 0, 6) forcedLOD=-1",
			"Palm_Desktop active position=(-9, 0, 6) forcedLOD=-1", "WaterProDaytime active position=(0, -0.5, 30) waterMode=Refractive" }, high);
		Assert.Equal (new [] { "quality Medium", "Point light inactive position=(0, 8, -4)", "Net active position=(0, 1.25, 0)",
			"Stub active position=(0, 1.25, 0)", "Palm_Desktop 1 active position=(9, 0, 6) forcedLOD=1",
			"Palm_Desktop active position=(-9, 0, 6) forcedLOD=2", "WaterProDaytime active position=(0, -0.5, 30) waterMode=Refractive" }, medium);
		Assert.Equal (new [] { "quality Low", "Point light inactive position=(0, 8, -4)", "Net inactive position=(0, 1.25, 0)",
			"Stub active position=(0, 1.35, 0)", "Palm_Desktop 1 active position=(9, 0, 6) forcedLOD=2",
			"Palm_Desktop active position=(-9, 0, 6) forcedLOD=3", "WaterProDaytime active position=(0, -0.5, 30) waterMode=Simple" }, low);
	}

	[Fact]
	public void SinglePlayerHidesPlayer2sButtonsAndTheComputerPlaysPlayer2 () {
		string ai = "wait 0.7\nmove Ball 2 8\nwait 0.3\nwait 0.1\nmove Ball -3 4\nmove Player_2 4.5 1\nwait 0.1\nmove Ball 4.5 4\nwait 0.1\n";
		// In SinglePlayer the down line reaches an inactive button and does nothing, so single[1]
		// is the show line and the five waits follow it.
		string[] single = Play ("down Button_left_2\nshow Button_left_2\n" + ai, "SinglePlayer");
		string[] multi = Play (ai, "MultiPlayer");

		Assert.StartsWith ("Button_left_2 inactive", single [1]);
		// Player 2's expected commands per wait are none, none with the Ball at (2, 8), left 0.1 s
		// later, left with the Ball at (-3, 4), then right,up with the Ball at (4.5, 4); in
		// MultiPlayer p2 stays none.
		Assert.Equal (new [] { "p1=none p2=none", "p1=none p2=none", "p1=none p2=left", "p1=none p2=left", "p1=none p2=right,up" }, single.Skip (2).Select (Commands));
		Assert.All (multi.Skip (1), line => Assert.EndsWith ("p2=none", line));
	}

	[Fact]
	public void ScoreTextShowsPlayer1ThenPlayer2 () {
		// After the Ball lands at x 3 and hits Terrain, lines[3] gives the point to the first
		// number, player 1.
		string[] lines = Play ("wait 0.1\nwait 1\nmove Ball 3 3\nhit Terrain\nwait 0.1\n");

		Assert.Contains ("score=0 : 0", lines [1]);
		Assert.Contains ("score=1 : 0", lines [3]);
	}

	[Fact]
	public void MovingPushesThePlayersAndCapsTheSpeeds () {
		// wait 0.02 is one frame. The players, pushed from rest, reach ±7; the Ball set to (30,
		// 40), length 50, is expected at (9, 12), the same direction at length 15.
		string[] lines = Play ("down Button_right_1\ndown Button_left_2\nmove Ball 0 3 30 40\nwait 0.02\nshow Player_1\nshow Player_2\nshow Ball\n");

		Assert.Contains ("velocity=(7, 0, 0)", lines [2]);
		Assert.Contains ("velocity=(-7, 0, 0)", lines [3]);
		Assert.Contains ("velocity=(9, 12, 0)", lines [4]);
	}

	[Fact]
	public void JumpLiftsAGroundedPlayerOnceAWhile () {
		// Rigidbody here has no gravity, so a velocity changes only through AddForce or a move
		// line: the -5 stays, the player at y 3 stays at rest, and the one back at y 1 gets 400
		// again.
		string[] lines = Play ("down Button_jump_1\nwait 0.8\nshow Player_1\n" +
			"move Player_1 -4 1 0 -5\nwait 0.6\nshow Player_1\n" +
			"move Player_1 -4 3 0 0\nwait 0.6\nshow Player_1\n" +
			"move Player_1 -4 1 0 0\nwait 0.1\nshow Player_1\n");

		Assert.Contains ("velocity=(0, 400, 0)", lines [2]);
		Assert.Contains ("velocity=(0, -5, 0)", lines [4]);
		Assert.Contains ("velocity=(0, 0, 0)", lines [6]);
		Assert.Contains ("velocity=(0, 400, 0)", lines [8]);
	}

	[Fact]
	public void NetBoundsLetPlayersAndTheBallPassOnTheirOwnSide () {
		// After the first second, Player_1 and the Ball ignore NetBound_1 and Player_2 ignores
		// NetBound_2; the Ball moved to x 3 ignores NetBound_2 instead.
		string[] lines = Play ("wait 1\nshow Player_1\nshow Player_2\nshow Ball\nmove Ball 3 3\nwait 0.1\nshow Ball\n");

		Assert.EndsWith ("ignores=NetBound_1", lines [2]);
		Assert.EndsWith ("ignores=NetBound_2", lines [3]);
		Assert.EndsWith ("ignores=NetBound_1", lines [4]);
		Assert.EndsWith ("ignores=NetBound_2", lines [6]);
	}

	[Fact]
	public void RallyServesScoresAndPreparesAgain () {
		// The Ball sits at (-4, 3) without gravity until Player_1 hits it; two Terrain hits score
		// once, for player 2; after wait 1.9 the state is prepared, and 0.7 s later the Ball waits
		// at (4, 3) with both players back in place.
		string[] lines = Play ("wait 1\nshow Ball\nhit Player_1\nwait 0.1\nshow Ball\nhit Terrain\nhit Terrain\nwait 0.1\n" +
			"move Player_1 -2 1\nmove Player_2 2 1\nwait 1.9\nwait 0.7\nshow Ball\nshow Player_1\nshow Player_2\n" +
			"move Ball 3 3\nhit Terrain\nwait 0.1\n");

		Assert.Contains ("position=(-4, 3, 0) velocity=(0, 0, 0) useGravity=False", lines [2]);
		Assert.Contains ("state=playing", lines [3]);
		Assert.Contains ("useGravity=True", lines [4]);
		Assert.Contains ("score=0 : 1 state=goal", lines [5]);
		Assert.Contains ("state=prepared", lines [6]);
		Assert.Contains ("position=(4, 3, 0) velocity=(0, 0, 0) useGravity=False", lines [8]);
		Assert.Contains ("position=(-4, 1, 0)", lines [9]);
		Assert.Contains ("position=(4, 1, 0)", lines [10]);
		Assert.Contains ("score=1 : 1", lines [11]);
	}

	[Theory]
	[InlineData ("3", 1, "score=14 : 0")]
	[InlineData ("-3", 2, "score=0 : 14")]
	public void FifteenPointsLoadTheWinnersReward (string ballX, int winner, string before) {
		// Fifteen rounds of one point each; the level loads during the last wait, so that wait
		// prints nothing and the line before "level Reward" is the status from before the 15th
		// hit.
		string[] lines = Play (string.Concat (Enumerable.Repeat ("wait 2.7\nmove Ball " + ballX + " 3\nhit Terrain\n", 15)) + "wait 3\n");

		Assert.Equal ("level Reward", lines.Last ());
		Assert.Equal (winner, GameController.player_won);
		Assert.Contains (before, lines [lines.Length - 2]);
	}

	[Fact]
	public void KeyboardDrivesThePlayersOnlyInKeyboardMode () {
		string keys = "press W\npress A\npress RightArrow\nwait 0.1\n" +
			"release W\nrelease A\nrelease RightArrow\npress D\npress UpArrow\npress LeftArrow\nwait 0.1\n" +
			"release D\nrelease UpArrow\nrelease LeftArrow\nwait 0.1\n";
		// Keys act in the frame after press or release: W and A give player 1 up and left,
		// RightArrow gives player 2 right, and D, UpArrow and LeftArrow swap them; joystick mode
		// ignores every key.
		string[] keyboard = Play (keys, "MultiPlayer", "High", "keyboard");
		string[] joystick = Play (keys, "MultiPlayer", "High", "joystick");

		Assert.Equal (new [] { "p1=left,up p2=right", "p1=right p2=left,up", "p1=none p2=none" }, keyboard.Skip (1).Select (Commands));
		Assert.All (joystick.Skip (1), line => Assert.EndsWith ("p1=none p2=none", line));
	}

	[Fact]
	public void JoystickDrivesThePlayersAbove02 () {
		// Axes keep their value until set again: 0.5 and 0.9 turn commands on, 0.15 turns them
		// off, and J2_Y 0.3 turns on player 2's up; keyboard mode ignores axes.
		string axes = "axis J1_X 0.5\naxis J1_Y 0.9\naxis J2_X -0.5\nwait 0.1\n" +
			"axis J1_X 0.15\naxis J1_Y 0.15\naxis J2_X -0.15\naxis J2_Y 0.3\nwait 0.1\n";
		string[] joystick = Play (axes);
		string[] keyboard = Play (axes, "MultiPlayer", "High", "keyboard");

		Assert.Equal (new [] { "p1=right,up p2=left", "p1=none p2=up" }, joystick.Skip (1).Select (Commands));
		Assert.All (keyboard.Skip (1), line => Assert.EndsWith ("p1=none p2=none", line));
	}

	[Fact]
	public void TouchButtonsDriveTheirPlayers () {
		// A jump button shows as the up command, and each down holds its command until the
		// matching up.
		string[] lines = Play ("down Button_left_1\ndown Button_jump_1\ndown Button_right_2\nwait 0.1\n" +
			"up Button_left_1\nup Button_jump_1\nup Button_right_2\ndown Button_right_1\ndown Button_left_2\ndown Button_jump_2\nwait 0.1\n" +
			"up Button_right_1\nup Button_left_2\nup Button_jump_2\nwait 0.1\n");

		Assert.Equal (new [] { "p1=left,up p2=right", "p1=right p2=left,up", "p1=none p2=none" }, lines.Skip (1).Select (Commands));
	}

	[Fact]
	public void EscapeAndCancelGoBackToTheMenu () {
		// Once a level loads, the wait in progress prints nothing and no later line is read, so
		// only the quality and level lines remain.
		Assert.Equal (new [] { "quality High", "level Menu" }, Play ("press Escape\nwait 0.1\nwait 1\n"));
		Assert.Equal (new [] { "quality High", "level Menu" }, Play ("cancel\nwait 1\n"));
	}

	[Fact]
	public void ACommandHeldByTwoInputsStaysOnUntilBothLetGo () {
		// The axis at -0.5 keeps left on after the button is let go; left ends only once the axis
		// is back at 0.
		string[] lines = Play ("down Button_left_1\naxis J1_X -0.5\nwait 0.1\nup Button_left_1\nwait 0.1\naxis J1_X 0\nwait 0.1\n");

		Assert.Equal (new [] { "p1=left p2=none", "p1=left p2=none", "p1=none p2=none" }, lines.Skip (1).Select (Commands));
	}
}
