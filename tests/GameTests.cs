/*
 * Plays the example host through the game's screens with xUnit and checks the results. The
 * constructor sends Console output to a StringWriter and calls Host.Load, so each test starts from
 * a freshly built scene and reset engine state. Run clears that buffer and returns only what its
 * commands printed. Play and Finish chain commands into a level's start and end, and assertions
 * read objects by path through Host.Find, inactive ones included.
 */
using System;
using System.IO;
using NendUnityPlugin.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one global world.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test loads the example's scene and plays it through the example's commands.
public class GameTests {
	/// <summary>
	/// Holds Load's output until the first Run clears it, which is what the start test reads.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public GameTests () {
		Console.SetOut (output);
		Host.Load ();
	}

	string Run (params string[] commands) {
		output.GetStringBuilder ().Clear ();
		foreach (string command in commands) Host.Run (command);
		return output.ToString ();
	}

	/// <summary>
	/// True only if the object and all its ancestors are active; an unknown path throws and fails
	/// the test.
	/// </summary>
	static bool Active (string path) {
		return Host.Find (path).activeInHierarchy;
	}

	static string Text (string path) {
		return Host.Find (path).GetComponent<Text> ().text;
	}

	/// <summary>
	/// Clicks on page one, so it suits levels 1–12; it closes the how-to-play panel, which the
	/// tests show open with level 1.
	/// </summary>
	void Play (int level) {
		Run ("click MainScreen/Play", "click LevelSelectionScene/LSPartOne/Level" + level, "click GamePlayPanel/HowToPlay/Close");
	}

	// Misses with some bombs, then hits every enemy of the level in play.
	string Finish (int misses) {
		string level = "Level" + LevelSelection.instance.selectedLevel + "(Clone)";
		string log = "";
		// Each miss fires one bomb and hits the untagged ground, which only removes that bomb.
		for (int i = 0; i < misses; i++) log += Run ("fire", "hit " + level + "/ground");
		// For Level1 (tank1 and chopper), Finish(0) uses two of the five bombs and leaves three.
		// Enumerating a transform copies its child list, so enemies removed during the loop don't
		// disturb it.
		foreach (Transform enemy in Host.Find (level).transform) {
			if (enemy.gameObject.tag == "Enemy") log += Run ("fire", "hit " + Host.Path (enemy.gameObject));
		}
		return log;
	}

	[Fact]
	public void StartShowsTheMainScreenWithMusicTanksAndTheInterstitial () {
		string start = output.ToString ();
		Assert.True (Active ("MainScreen"));
		Assert.Contains ("music: menu", start);
		Assert.Contains ("tween TankAnimation1", start);
		Assert.Contains ("tween TankAnimation2", start);
		Assert.Contains ("interstitial: load", start);
	}

	[Fact]
	public void PlayOpensLevelSelectionAndTheBannerHalfASecondLater () {
		// The click's frame plus eight frames of wait 0.4 reach 0.45 s after the click, and wait
		// 0.1 adds two more frames to reach 0.5 s.
		Assert.DoesNotContain ("banner: show", Run ("click MainScreen/Play", "wait 0.4"));
		Assert.True (Active ("LevelSelectionScene/LSPartOne/Level1"));
		Assert.Contains ("banner: show", Run ("wait 0.1"));
	}

	[Fact]
	public void NextAndPreviousSwitchTheLevelPages () {
		Run ("click MainScreen/Play", "click LevelSelectionScene/LSNextButton");
		Assert.True (Active ("LevelSelectionScene/LSPartTwo/Level13"));
		Assert.False (Active ("LevelSelectionScene/LSPartOne") || Active ("LevelSelectionScene/LSBackButton"));
		Run ("click LevelSelectionScene/LSPrevButton");
		Assert.True (Active ("LevelSelectionScene/LSPartOne/Level12"));
		Assert.False (Active ("LevelSelectionScene/LSPartTwo"));
	}

	[Fact]
	public void AnOpenLevelStartsPlayAndALockedOneDoesNothing () {
		// After Reset, LEVEL_PLAYED reads 0, so level 2 is locked and the screen stays.
		Run ("click MainScreen/Play", "click LevelSelectionScene/LSPartOne/Level2");
		Assert.True (Active ("LevelSelectionScene"));
		string log = Run ("click LevelSelectionScene/LSPartOne/Level1");
		Assert.Contains ("music: game", log);
		Assert.True (Active ("GamePlayData/Shooter") && Active ("GamePlayPanel") && Active ("Level1(Clone)/tank1"));
		Assert.False (Active ("LevelSelectionScene") || Active ("MainMenuAnimations/TankAnimation1"));
		// One tank plus four gives five bombs for level 1.
		Assert.Equal (5, ScoreManager.instance.totalBombs);
	}

	[Fact]
	public void LevelsOpenUpToLevelPlayed () {
		Play (1);
		Finish (0);
		Run ("click CompleteScene/CompletePanel/Menu");
		// Completing level 1 raises LEVEL_PLAYED to 2, which opens level 2 but not level 3.
		Assert.Equal (2, PlayerPrefs.GetInt ("LEVEL_PLAYED"));
		Run ("click LevelSelectionScene/LSPartOne/Level3");
		Assert.True (Active ("LevelSelectionScene"));
		Run ("click LevelSelectionScene/LSPartOne/Level2");
		Assert.True (Active ("Level2(Clone)/chopper"));
	}

	[Fact]
	public void AimIsClampedAndTheMouseFiresOnlyWhileBombsAreLeft () {
		Play (1);
		Assert.Contains ("bomb(Clone): force (-5, 5, 0)", Run ("fire"));
		Run ("axis Horizontal 1", "wait 3");
		Assert.Equal (1.5, GameObject.Find ("dot(Clone)").transform.position.x, 3);
		Assert.Contains ("bomb(Clone): force (5, 5, 0)", Run ("fire"));
		// Five fires in all use every bomb; none is hit, so the bombs stay active and ScoreManager
		// does not fail the level.
		Run ("fire", "fire", "fire");
		Assert.Equal (0, ScoreManager.instance.totalBombs);
		Assert.DoesNotContain ("force", Run ("fire"));
		Assert.True (Active ("GamePlayData"));
	}

	[Fact]
	public void HittingEveryEnemyCompletesTheLevelWithItsScore () {
		Play (1);
		string log = Finish (0);
		Assert.True (Active ("CompleteScene/CompletePanel/Next"));
		Assert.Null (Host.Find ("Level1(Clone)"));
		// Two kills at 100 each plus three unused bombs at 1000 each, as BombBonus shows, make
		// 3200.
		Assert.Equal (": 3200", Text ("CompleteScene/CompletePanel/TotalScore"));
		Assert.Equal (": 3 X 1000", Text ("CompleteScene/CompletePanel/BombBonus"));
		Assert.Equal (": 2", Text ("CompleteScene/CompletePanel/Killed"));
		Assert.Contains ("interstitial: show", log);
	}

	[Theory]
	[InlineData (0, 3)]
	[InlineData (1, 2)]
	[InlineData (2, 1)]
	[InlineData (3, 1)] // the last bomb hits the last enemy: complete, not fail
	public void StarsFollowTheTotalScoreAndAreKept (int misses, int stars) {
		// m misses leave 3 − m bombs, so the score is 200 + (3 − m) × 1000: 3200, 2200, 1200 and
		// 200, for three, two, one and one star.
		Play (1);
		Finish (misses);
		Assert.True (Active ("CompleteScene"));
		// Only the image for the earned count is enabled, and the PlayerPrefs key Level1 keeps the
		// stars.
		for (int i = 1; i <= 3; i++) Assert.Equal (i == stars, Host.Find ("CompleteScene/CompletePanel/Star" + i).GetComponent<Image> ().enabled);
		Assert.Equal (stars, PlayerPrefs.GetInt ("Level1"));
	}

	[Fact]
	public void NoBombLeftWithEnemiesLeftFailsTheLevel () {
		Play (1);
		// The first bomb kills tank1; four more fly unhit, so the level stays on until four ground
		// hits remove them.
		string log = Run ("fire", "hit Level1(Clone)/tank1", "fire", "fire", "fire", "fire");
		Assert.True (Active ("GamePlayData"));
		for (int i = 0; i < 4; i++) log += Run ("hit Level1(Clone)/ground");
		Assert.True (Active ("FailScene/FailPanel"));
		Assert.Equal (": 1", Text ("FailScene/FailPanel/Killed"));
		Assert.Contains ("music: level fail", log);
		Assert.Contains ("interstitial: show", log);
		// Replay reloads level 1 with five bombs; five misses then fail it again, and Menu keeps
		// the selected level without unlocking level 2.
		Run ("click FailScene/FailPanel/Replay");
		Assert.True (Active ("Level1(Clone)/tank1"));
		Assert.Equal (5, ScoreManager.instance.totalBombs);
		for (int i = 0; i < 5; i++) Run ("fire", "hit Level1(Clone)/ground");
		Run ("click FailScene/FailPanel/Menu");
		Assert.Equal (1, LevelSelection.instance.selectedLevel);
		Assert.NotEqual (2, PlayerPrefs.GetInt ("LEVEL_PLAYED"));
	}

	[Fact]
	public void AfterACompleteLevelReplayNextAndHomeGoOnAndKeepTheBestStars () {
		Play (1);
		Finish (0);
		Run ("click CompleteScene/CompletePanel/Replay", "click GamePlayPanel/HowToPlay/Close");
		Assert.Equal (2, PlayerPrefs.GetInt ("LEVEL_PLAYED"));
		// Finish(2) earns one star: Star1 shows this run, but Level1 keeps the best result, three.
		Finish (2);
		Assert.True (Host.Find ("CompleteScene/CompletePanel/Star1").GetComponent<Image> ().enabled);
		Assert.Equal (3, PlayerPrefs.GetInt ("Level1"));
		Run ("click CompleteScene/CompletePanel/Next");
		Assert.True (Active ("Level2(Clone)/tank1"));
		Finish (0);
		Run ("click CompleteScene/CompletePanel/Home");
		Assert.True (Active ("MainScreen"));
		Assert.Equal (3, PlayerPrefs.GetInt ("LEVEL_PLAYED"));
	}

	[Fact]
	public void LevelTwentyFourHidesNextAndReplay () {
		// Unlocks level 24 without playing the others; it sits on page two.
		PlayerPrefs.SetInt ("LEVEL_PLAYED", 24);
		Run ("click MainScreen/Play", "click LevelSelectionScene/LSNextButton", "click LevelSelectionScene/LSPartTwo/Level24");
		Finish (0);
		Assert.True (Active ("CompleteScene/CompletePanel/Menu"));
		Assert.False (Active ("CompleteScene/CompletePanel/Next") || Active ("CompleteScene/CompletePanel/Replay"));
	}

	[Fact]
	public void InPlayBackAndRestartWaitForTheHowToPlayPanel () {
		Run ("click MainScreen/Play", "click LevelSelectionScene/LSPartOne/Level1");
		// Both buttons are refused while the how-to-play panel is open.
		Assert.Contains ("cannot click", Run ("click GamePlayPanel/Restart"));
		Assert.Contains ("cannot click", Run ("click GamePlayPanel/Back"));
		// After aiming right and firing, Restart resets the bombs, removes the flying bomb and
		// resets the aim, since the next fire goes left again.
		Run ("click GamePlayPanel/HowToPlay/Close", "axis Horizontal 1", "wait 2", "axis Horizontal 0", "fire");
		Run ("click GamePlayPanel/Restart", "click GamePlayPanel/HowToPlay/Close");
		Assert.Equal (5, ScoreManager.instance.totalBombs);
		Assert.Null (GameObject.Find ("bomb(Clone)"));
		Assert.Contains ("force (-5, 5, 0)", Run ("fire"));
		Run ("click GamePlayPanel/Back");
		// Back returns to level selection, shows the background tanks again and removes the level
		// copy.
		Assert.True (Active ("LevelSelectionScene") && Active ("MainMenuAnimations/TankAnimation1"));
		Assert.False (Active ("GamePlayData"));
		Assert.Null (Host.Find ("Level1(Clone)"));
	}

	[Fact]
	public void InstructionsOpenAndGoHome () {
		Run ("click MainScreen/Instructions");
		Assert.True (Active ("InstructionScene/InstructionPanel/Home"));
		Assert.False (Active ("MainScreen"));
		Run ("click InstructionScene/InstructionPanel/Home");
		Assert.True (Active ("MainScreen"));
		Assert.False (Active ("InstructionScene"));
	}

	[Fact]
	public void HowToPlayOpensWithLevelOneAndClosesByItsButton () {
		Run ("click MainScreen/Play", "click LevelSelectionScene/LSPartOne/Level1");
		Assert.True (Active ("GamePlayPanel/HowToPlay") && GameManager.HowToPlayPanelFlg);
		Run ("click GamePlayPanel/HowToPlay/Close");
		Assert.False (Active ("GamePlayPanel/HowToPlay") || GameManager.HowToPlayPanelFlg);
	}

	[Fact]
	public void EscapeOnTheMainScreenAsksBeforeQuitting () {
		// Escape on the main screen opens the confirmation panel; OK then quits and sets the flag
		// that ends Host.Main.
		Run ("key Escape");
		Assert.True (Active ("ConformationPanel/OK"));
		Run ("click ConformationPanel/Cancel");
		Assert.False (Active ("ConformationPanel"));
		Assert.Contains ("quit", Run ("key Escape", "click ConformationPanel/OK"));
		Assert.True (Application.quitting);
	}

	[Fact]
	public void EscapeLeavesEveryOtherScreen () {
		// Escape goes back one screen: to the main screen from level selection and from
		// instructions, and to level selection from play and from the complete screen.
		Run ("click MainScreen/Play", "key Escape");
		Assert.True (Active ("MainScreen"));
		Run ("click MainScreen/Instructions", "key Escape");
		Assert.True (Active ("MainScreen"));
		Play (1);
		Run ("key Escape");
		Assert.True (Active ("LevelSelectionScene"));
		Run ("click LevelSelectionScene/LSPartOne/Level1");
		Finish (0);
		Run ("key Escape");
		Assert.True (Active ("LevelSelectionScene"));
		Assert.False (Active ("CompleteScene"));
	}

	[Fact]
	public void TheSoundToggleMutesAndUnmutes () {
		Run ("click MainScreen/Sound");
		Assert.False (Host.Find ("MainScreen/Sound").GetComponent<tk2dUIToggleButton> ().IsOn);
		Assert.DoesNotContain ("sound: click", Run ("click MainScreen/Instructions"));
		Run ("click InstructionScene/InstructionPanel/Home", "click MainScreen/Sound");
		Assert.Contains ("sound: click", Run ("click MainScreen/Instructions"));
	}

	[Fact]
	public void TheShareFanOpensBlocksTheCompleteButtonsAndIgnoresATapWhileItMoves () {
		Play (1);
		Finish (0);
		// The second tap comes a frame after the first, while the fan is still moving, and is
		// ignored; wait 0.3 lets the fan finish opening.
		Run ("click CompleteScene/CompletePanel/Share", "click CompleteScene/CompletePanel/Share", "wait 0.3");
		Assert.True (Active ("CompleteScene/CompletePanel/share_line"));
		Assert.Contains ("cannot click", Run ("click CompleteScene/CompletePanel/Next"));
		Assert.Equal (0.2f, Host.Find ("CompleteScene/CompletePanel/Home").GetComponent<SpriteRenderer> ().color.a);
		// A third tap closes the fan and gives the buttons their colliders back.
		Run ("click CompleteScene/CompletePanel/Share", "wait 0.3");
		Assert.False (Active ("CompleteScene/CompletePanel/share_twitter"));
		Assert.True (Host.Find ("CompleteScene/CompletePanel/Replay").GetComponent<BoxCollider> ().enabled);
	}

	[Fact]
	public void SharingPostsTheStageAndTotalScore () {
		Play (1);
		Finish (0);
		Run ("click CompleteScene/CompletePanel/Share", "wait 0.3");
		// The message holds the stage and the total score 3200; LINE gets it URL-escaped through
		// OpenURL, and Facebook gets it through its feed.
		Assert.Contains ("ステージ1で 3200", Run ("click CompleteScene/CompletePanel/share_twitter"));
		string line = Run ("click CompleteScene/CompletePanel/share_line");
		Assert.Contains ("open URL: http://line.me/R/msg/text/?", line);
		Assert.Contains (Uri.EscapeDataString ("ステージ1で 3200"), line);
		string facebook = Run ("click CompleteScene/CompletePanel/share_facebook");
		Assert.Contains ("facebook feed:", facebook);
		Assert.Contains ("ステージ1で 3200", facebook);
	}

	[Fact]
	public void TheFacebookButtonOpensThePage () {
		Assert.Contains ("open URL: https://www.facebook.com/", Run ("click MainScreen/Facebook"));
	}

	[Fact]
	public void TheBannerShowsMovesAndHidesWhenItsLevelLoadsAgain () {
		// Clears the output without running a frame, so only the banner's lines follow.
		Run ();
		NendBannerManager banner = NendBannerManager.GetManager ();
		banner.ShowAd ();
		banner.ChangeAdPosition (new[] { Gravity.TOP });
		banner.gameObject.SendMessage ("OnLevelWasLoaded", 1);
		banner.gameObject.SendMessage ("OnLevelWasLoaded", 0);
		banner.gameObject.SendMessage ("OnLevelWasLoaded", 0);
		// Of the three OnLevelWasLoaded messages, only one leads to a hide.
		Assert.Equal ("banner: show\nbanner: move to TOP\nbanner: hide\n", output.ToString ());
	}

	[Fact]
	public void LookAt2DTurnsASpriteFacingUpOrRightToItsTarget () {
		Transform self = new GameObject ("self").transform, target = new GameObject ("target").transform;
		target.position = new Vector3 (1, 1);
		self.LookAt2D (new Vector3 (1, 0), Vector2.up);
		// Turning from facing up to (1, 0) is a turn of −90° about z, so z = sin(−45°) and w =
		// cos(−45°), as AngleAxis builds them.
		Assert.Equal (Math.Sin (-Math.PI / 4), self.rotation.z, 4);
		Assert.Equal (Math.Cos (-Math.PI / 4), self.rotation.w, 4);
		self.LookAt2D (target, Vector2.right);
		// Turning from facing right toward (1, 1) is a turn of +45°, which gives the half angle
		// 22.5°.
		Assert.Equal (Math.Sin (Math.PI / 8), self.rotation.z, 4);
		Assert.Equal (Math.Cos (Math.PI / 8), self.rotation.w, 4);
	}
}
