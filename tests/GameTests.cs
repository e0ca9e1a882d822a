/*
 * xUnit makes a new GameTests for each test, so each test starts from a freshly built scene.
 * Parallel runs are off because Program and the engine keep the scene in static fields. One test
 * may call Play several times, and each call continues from the state the last one left. The
 * script constants build on each other, so later tests start from a possessed golem, a delivered
 * runestone or a finished first level.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests of what the game does, each on the start's own scene, driven by typed commands as a player does.
/// </summary>
public class GameTests
{
	/// <summary>
	/// D 25 at 0.1 a frame takes the spirit to 2.5, 0.5 from the golem at 3 and inside the 1-wide
	/// colliders, so E possesses. Wait 50 is one second of frames.
	/// </summary>
	const string Possess = "click NewGame\nhold D 25\nhold E\nwait 50\n";
	/// <summary>
	/// The golem walks from 3 to 4.5 at 0.05 a frame, lifts the runestone at 5, walks 70 more
	/// frames to 8 and puts it down on the altar at 8.
	/// </summary>
	const string Deliver = Possess + "hold D 30\nhold Q\nhold D 70\nhold Q\nwait 50\n";
	/// <summary>
	/// D 61 takes the golem from 8 to 11.05, within 1 of the exit at 12.
	/// </summary>
	const string LevelOne = Deliver + "hold D 61\nwait 50\n";

	public GameTests() => Program.Build();

	static string Play(string commands)
	{
		var output = new StringWriter();
		Program.Run(new StringReader(commands), output);
		return output.ToString();
	}

	/// <summary>
	/// GameObject.Find sees only running objects, so this finds the live level copy rather than the
	/// prefab; it throws if nothing matches.
	/// </summary>
	static Transform Find(string name) => GameObject.Find(name).transform;

	static bool Flag(string name) => Find("Golem").GetComponent<Animator>().GetBool(name);

	[Fact]
	public void StartShowsMenuAndPlaysSpiritLoop()
	{
		Assert.True(Program.menu.mainMenu.activeSelf);
		Assert.True(Program.mainCamera.activeSelf);
		Assert.Null(Program.gameController.activeLevel);
		Assert.True(Program.music.SpiritLoop.isPlaying);
	}

	[Fact]
	public void NewGameMakesLevelOne()
	{
		Play("click NewGame");
		Assert.Equal("LevelOne", Program.gameController.activeLevel.name);
		// The active level is a copy of the prefab, not the prefab itself.
		Assert.NotSame(Program.gameController.LevelOne, Program.gameController.activeLevel);
		Assert.False(Program.menu.mainMenu.activeSelf);
		Assert.False(Program.mainCamera.activeSelf);
		Assert.True(Program.menu.resumeButton.activeSelf);
	}

	[Fact]
	public void EscapeTogglesMenuAndResumeHidesItOnlyInALevel()
	{
		Play("click Resume");
		Assert.True(Program.menu.mainMenu.activeSelf);
		Play("click NewGame\nclick About\nhold Escape");
		Assert.True(Program.menu.mainMenu.activeSelf);
		Assert.False(Program.menu.aboutMenu.activeSelf);
		Play("hold Escape\nhold Escape\nclick Resume");
		Assert.False(Program.menu.mainMenu.activeSelf);
	}

	[Fact]
	public void AboutAndBackToMain()
	{
		Play("click About");
		Assert.True(Program.menu.aboutMenu.activeSelf);
		Assert.False(Program.menu.mainMenu.activeSelf);
		Play("click BackToMain");
		Assert.True(Program.menu.mainMenu.activeSelf);
		Assert.False(Program.menu.aboutMenu.activeSelf);
	}

	[Fact]
	public void ToggleMusicStopsAndPlaysAgain()
	{
		Play("click ToggleMusic");
		Assert.False(Program.music.SpiritLoop.isPlaying);
		Assert.False(Program.music.GolemLoop.isPlaying);
		Play("click ToggleMusic");
		Assert.True(Program.music.SpiritLoop.isPlaying);
	}

	[Fact]
	public void QuitEndsTheRun()
	{
		var output = Play("click Quit\nwait");
		// The two lines are the first state and the one after Quit; the wait line is never read.
		Assert.Equal(2, output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
	}

	[Fact]
	public void SpiritWalksAndFaces()
	{
		Play("click NewGame\nhold D 5");
		Assert.Equal(0.5f, Find("Spirit").position.x, 3);
		Assert.False(Find("Spirit").GetComponent<SpriteRenderer>().flipX);
		Play("hold A 2");
		Assert.Equal(0.3f, Find("Spirit").position.x, 3);
		Assert.True(Find("Spirit").GetComponent<SpriteRenderer>().flipX);
	}

	[Fact]
	public void SpiritPossessesAndLeavesGolem()
	{
		Play("click NewGame\nhold D 25\nhold E");
		var spirit = Find("Spirit");
		Assert.False(spirit.GetComponent<SpriteRenderer>().enabled);
		Assert.True(Find("Possessable").GetComponent<PossessableScript>().isPossessed);
		Assert.True(Program.music.GolemLoop.isPlaying);
		Play("wait 50");
		Assert.False(Program.music.SpiritLoop.isPlaying);
		Play("hold D 10\nhold E");
		Assert.True(spirit.GetComponent<SpriteRenderer>().enabled);
		Assert.False(Find("Possessable").GetComponent<PossessableScript>().isPossessed);
		// The golem walks from 3 to 3.5, and the spirit leaves it there.
		Assert.Equal(3.5f, spirit.position.x, 3);
		Assert.True(Program.music.SpiritLoop.isPlaying);
	}

	[Fact]
	public void PossessedGolemWalks()
	{
		Play(Possess + "hold D 10");
		Assert.Equal(3.5f, Find("Golem").position.x, 3);
		Assert.True(Flag("inGolem"));
		Assert.True(Flag("isWalking"));
	}

	[Fact]
	public void GolemLiftsAndPutsDown()
	{
		Play(Possess);
		var runestone = Find("Runestone").gameObject;
		Play("hold D 30\nhold Q");
		Assert.False(runestone.activeSelf);
		Assert.True(Flag("isCarrying"));
		Play("hold D 30\nhold Q");
		Assert.True(runestone.activeSelf);
		Assert.False(Flag("isCarrying"));
		Assert.Equal(6f, runestone.transform.position.x, 3);
	}

	[Fact]
	public void RunestoneOnAltarOpensDoor()
	{
		Play(Deliver);
		Assert.Equal(-13f, Find("Door").position.y);
	}

	[Fact]
	public void ExitsLeadToNextLevelAndWin()
	{
		Play(LevelOne);
		Assert.Equal("LevelTwo", Program.gameController.activeLevel.name);
		// The golem walks from 3 to 7.05 in 81 frames, within 1 of LevelTwo's exit at 8.
		Play("hold D 25\nhold E\nwait 50\nhold D 81");
		// The cast is needed because a destroyed level is still a non-null reference.
		Assert.False((bool)Program.gameController.activeLevel);
		Assert.True(Program.mainCamera.activeSelf);
		Assert.True(Program.menu.winMenu.activeSelf);
		Assert.False(Program.menu.resumeButton.activeSelf);
		Play("click BackToMain");
		Assert.True(Program.menu.mainMenu.activeSelf);
		Assert.False(Program.menu.winMenu.activeSelf);
	}

	[Fact]
	public void NothingHappensWithNothingNearOrTooSoon()
	{
		Play("click NewGame\nwait 25\nhold E");
		Assert.True(Find("Spirit").GetComponent<SpriteRenderer>().enabled);
		// Pressing E five frames after possessing is too soon to leave. Q at 3 is too far from the
		// runestone at 5 to lift it.
		Play("hold D 25\nhold E\nwait 5\nhold E\nwait 25\nhold Q");
		Assert.True(Find("Possessable").GetComponent<PossessableScript>().isPossessed);
		Assert.False(Flag("isCarrying"));
	}

	[Fact]
	public void GolemWaitsForItsDelayAndCannotMoveWithHeavyObject()
	{
		Play(LevelOne + "hold D 25\nhold E\nhold D 10");
		// Walking right after possessing leaves the golem at 3, because it first waits out its
		// delay.
		Assert.Equal(3f, Find("Golem").position.x, 3);
		Play("wait 25\nhold D 40\nhold Q\nhold D 10");
		Assert.True(Flag("isCarrying"));
		// The boulder can't be moved, so walking while carrying it keeps the golem at 5.
		Assert.Equal(5f, Find("Golem").position.x, 3);
	}

	[Fact]
	public void MutedMusicStaysSilentAndComesBackInCurrentState()
	{
		Play(Possess + "click ToggleMusic\nhold E");
		Assert.False(Program.music.GolemLoop.isPlaying);
		Assert.False(Program.music.SpiritLoop.isPlaying);
		Play("click ToggleMusic");
		Assert.True(Program.music.SpiritLoop.isPlaying);
		Assert.Equal(1f, Program.music.SpiritLoop.volume);
	}
}
