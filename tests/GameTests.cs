using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
	public GameTests ()
	{
		// Each test starts a fresh player; startup output is dropped, so only Run output is
		// asserted.
		Console.SetOut (new StringWriter ());
		Player.Start ();
	}

	static string Run (params string[] commands)
	{
		var output = new StringWriter ();
		Console.SetOut (output);
		foreach (var command in commands) {
			Player.Command (command);
		}
		return output.ToString ();
	}

	[Fact]
	public void StartShowsTheFirstPageWithLevelOneOpen ()
	{
		// Only level 1 is open by default, so the others show dim.
		Assert.Contains ("\t\t1 [challange1]\n\t\t\tLabel \"1\"\n\t\t2 [challange1] dim\n\t\t3 [challange2] dim\n", Run ("show"));
		Assert.Contains ("\tPrev Car dim\n\tNext Car\n", Run ("show"));
	}

	[Fact]
	public void PagesTurnAndStopAtBothEnds ()
	{
		// Eight levels a page put 17 to 24 on the third page; the third click checks that Next
		// stops there.
		var last = Run ("click Next Car", "click Next Car", "click Next Car", "show");
		Assert.Contains ("\t\t17 [challange1] dim\n", last);
		Assert.Contains ("\t\t24 [challange8] dim\n\tPrev Car\n\tNext Car dim\n", last);
		Assert.Contains ("\t\t1 [challange1]\n", Run ("click Prev Car", "click Prev Car", "click Prev Car", "show"));
	}

	[Fact]
	public void OnlyAnOpenLevelStartsItsRace ()
	{
		Assert.StartsWith ("LevelScreen\n", Run ("click 2", "show"));
		Assert.StartsWith ("analytics Level 1 Started\nGameScreen\n", Run ("click 1", "show"));
	}

	[Fact]
	public void TheCarStartsOnGoAndSteersWithinTheLanes ()
	{
		// wait 0.1 is 5 frames of 0.02 s, plus one frame for each command.
		var go = Run ("click 1", "wait 0.1", "show");
		Assert.Contains ("sound Sounds/timersound\nvibrate\n", go);
		Assert.Contains ("\tCounter \"Go!\"\n", go);
		var car = GameObject.FindObjectOfType<CarLogic> ();
		float z = car.transform.position.z;
		Assert.Contains ("\tCounter \"\"\n", Run ("wait 1", "show"));
		Assert.True (car.transform.position.z > z);
		Run ("tilt 1", "wait 1");
		// Compared to 4 decimal places.
		Assert.Equal (0.65f, car.alpha, 4);
		Run ("tilt -1", "wait 2");
		Assert.Equal (0.55f, car.alpha, 4);
	}

	[Fact]
	public void BreakingTheTableBlocksWinsAndOpensTheNextLevel ()
	{
		// Eight seconds, 400 frames, lets level 1 run to its end.
		var won = Run ("click 1", "wait 8", "show");
		Assert.Contains ("analytics Level 1 Finished\nsound Sounds/cheer\nanalytics Level 1 Won\n", won);
		Assert.Contains ("\t\tTime \"Score 600 / Need 500\"\n\t\tCompleted Label \"You win!\"\n\t\tNext\n", won);
		Assert.Contains ("analytics Level 1 Started\n", Run ("click Replay"));
		// Replay starts again from a standing car.
		Assert.Contains ("\t\tSpeed \"0\"\n", Run ("show"));
		// Winning level 1 opened level 2, so Next starts it.
		Assert.Contains ("analytics Level 2 Started\n", Run ("wait 8", "click Next"));
		Assert.Contains ("\t\t2 [challange1]\n\t\t\tLabel \"2\"\n", Run ("click Back 2", "show"));
	}

	[Fact]
	public void SteeringAwayFromTheBlocksLoses ()
	{
		var lost = Run ("click 1", "tilt 1", "wait 8", "show");
		Assert.Contains ("sound Sounds/boo\nanalytics Level 1 Lost\n", lost);
		Assert.Contains ("\t\tTime \"Score 0 / Need 500\"\n\t\tCompleted Label \"You lose\"\n\t\tReplay\n", lost);
	}

	[Fact]
	public void LaterLevelsSetTheirRequiredScoreFromTheSameLayoutEachPlay ()
	{
		PlayerPrefs.SetInt ("Levels", 3);
		Run ("click 3", "wait 0.1");
		int required = Tracks.Required [2];
		Assert.True (required > 0);
		// Clearing the stored value checks that replaying computes the same requirement again.
		Tracks.Required [2] = 0;
		Run ("click Back 2", "click 3", "wait 0.1");
		Assert.Equal (required, Tracks.Required [2]);
	}

	[Fact]
	public void ANegativeModelDrivesTheCourseInReverse ()
	{
		PlayerPrefs.SetInt ("Levels", 2);
		Run ("click 2", "wait 0.1");
		// A start beyond 300 on z shows the car begins at the far end.
		Assert.True (GameObject.FindObjectOfType<CarLogic> ().transform.position.z > 300);
	}

	[Fact]
	public void APressGrowsAButtonOnceUntilItsRelease ()
	{
		var button = GameObject.FindObjectOfType<Main> ().GetComponentInChildren<DfHoverResize> ().GetComponent<dfControl> ();
		button.OnMouseDown ();
		// A second press must not grow the button again: 1.1, not 1.21.
		button.OnMouseDown ();
		Assert.Equal (1.1f, button.transform.localScale.x, 4);
		button.OnMouseUp ();
		Assert.Equal (1f, button.transform.localScale.x, 4);
	}

	[Fact]
	public void BackLeavesTheRaceThenQuits ()
	{
		Run ("click 1", "back");
		Assert.StartsWith ("LevelScreen\n", Run ("show"));
		// Command returns false once Application.Quit has run.
		Assert.False (Player.Command ("back"));
	}
}
