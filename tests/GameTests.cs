/*
 * Plays the game through Game.Run and Game.Show, as a player would, and checks the printed lines
 * together with the state of the engine and the manager. The constructor resets the prefs, the
 * sign-in and all objects, then loads the menu, so each test starts from launch. Play notes how
 * long the captured output is before it runs its commands. It returns only what those commands and
 * the closing Show printed. Target, Blocks and TapTarget read the manager's current target, so a
 * tap can aim at its shape or at a chosen wrong one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The game played through the example's scenes with typed commands, as a player would.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Console writes here for the whole test, and earlier output stays in it, which is why Play
	/// slices from a recorded position.
	/// </summary>
	StringWriter output = new StringWriter ();

	/// <summary>
	/// xUnit makes a new instance for each test, so this reset runs before every test.
	/// </summary>
	public GameTests ()
	{
		Console.SetOut (output);
		// Clears best_score and Music_Off left by earlier tests.
		PlayerPrefs.DeleteAll ();
		// Setting null removes the variable, so Authenticate succeeds unless a test sets it again.
		Environment.SetEnvironmentVariable ("PLAY_GAMES_OFFLINE", null);
		// A player who has not signed in yet.
		GooglePlayGames.PlayGamesPlatform.Activate ();
		Game.Start ();
	}

	/// <summary>
	/// Runs the commands and returns what they printed, ending with what the player sees.
	/// </summary>
	string Play (params string[] commands)
	{
		// The output's length before the commands; the Substring below starts there.
		int from = output.GetStringBuilder ().Length;
		foreach (string command in commands)
			Game.Run (command);
		Game.Show ();
		return output.ToString ().Substring (from);
	}

	static Block Target { get { return BlockManager.Instance.targetBlock; } }

	/// <summary>
	/// Only active blocks are found, so a block put back in the pool is not counted.
	/// </summary>
	static Block[] Blocks { get { return Object.FindObjectsOfType<Block> (); } }

	static string TapTarget (int shift = 0)
	{
		// The shift picks another shape modulo 5: with target shape 4 and shift 1 this gives "tap
		// 0". Any shift from 1 to 4 gives a wrong shape.
		return "tap " + (Target.ShapeIndex + shift) % 5;
	}

	[Fact]
	public void StartShowsTheMenuWithMusicAndBanner ()
	{
		// The check runs on the whole output, so it covers the banner and music printed during
		// Start, in that order, before the menu printout.
		Play ();
		Assert.Matches ("ad: banner at the top\nmusic: menuMusic\n\\[MenuScene\\]\nbuttons: Play, Leaderboard, Achievements, Sound, Exit", output.ToString ());
	}

	[Fact]
	public void PlayDropsTheFirstBlockAfterASecondThenOneEachFireTime ()
	{
		// 1.3 s after Play there is still no block, by 1.5 s there is one, and 0.45 s later there
		// is a second while the target stays the first.
		string shown = Play ("click Play", "wait 1.3");
		Assert.Contains ("[GameScene]", shown);
		Assert.Contains ("music: gameMusic", shown);
		Assert.Empty (Blocks);
		Assert.Contains ("(target)", Play ("wait 0.2"));
		Assert.Single (Blocks);
		Block first = Target;
		Play ("wait 0.45");
		Assert.Equal (2, Blocks.Length);
		Assert.Same (first, Target);
	}

	[Fact]
	public void TapClearsTheTargetOnlyWithItsShape ()
	{
		// Taps before any block has fallen play no hit sound.
		Assert.DoesNotContain ("sound: hit", Play ("click Play", "tap 0", "tap 1"));
		Play ("wait 1.9");
		Block first = Target, second = first.nextTargetBlock;
		// A wrong shape keeps the target. The right shape then counts, leaves the block inactive
		// and moves the target to the block that was next.
		Assert.Contains ("sound: hitWrongShape", Play (TapTarget (1)));
		Assert.Same (first, Target);
		string shown = Play (TapTarget ());
		Assert.Contains ("sound: hitRightShape", shown);
		Assert.Contains ("RightTouches=1", shown);
		Assert.False (first.gameObject.activeSelf);
		Assert.Same (second, Target);
	}

	[Fact]
	public void AHeldButtonRefusesOtherTapsUntilItIsReleased ()
	{
		Play ("click Play", "wait 1.5");
		// Holds down a button other than the one for the target's shape.
		Play ("hold " + (Target.ShapeIndex + 1) % 5);
		// While it is held, right taps make no sound, and releasing the target's own button, which
		// was never held, does not free the input.
		Assert.DoesNotContain ("sound:", Play (TapTarget (), "release " + Target.ShapeIndex, TapTarget ()));
		Assert.Contains ("sound: hitRightShape", Play ("release " + (Target.ShapeIndex + 1) % 5, TapTarget ()));
	}

	[Fact]
	public void AMissCostsALifeLocksItsShapeAndFadesTheBlocks ()
	{
		Play ("click Play", "wait 1.5");
		int shape = Target.ShapeIndex;
		// 2.7 s more without a tap lets the target fall past.
		string shown = Play ("wait 2.7");
		Assert.Contains ("sound: clearBlocks", shown);
		Assert.Contains ("Lives=2", shown);
		// The missed shape's button shows countdown 3, then 2 after another second, and is
		// unlocked two seconds later.
		Assert.Contains ("Shape" + shape + " (locked 3)", shown);
		Assert.Contains ("FrontBackground", shown);
		Assert.Contains ("Lives", shown.Split ('\n').Single (line => line.StartsWith ("animating")));
		// At least three blocks fade, and every block except the target stops being clearable.
		Assert.True (Blocks.Count (b => !b.isClearable) >= 3);
		Assert.All (Blocks.Where (b => b != Target), b => Assert.False (b.isClearable));
		Assert.Contains ("Shape" + shape + " (locked 2)", Play ("wait 1"));
		Play ("wait 2");
		Assert.True (BlockManager.Instance.UIButtons [shape].interactable);
		Assert.DoesNotContain ("Shape" + shape + " (locked", Play ());
	}

	[Fact]
	public void SpeedAndFireTimeRampOver240Seconds ()
	{
		Play ("click Play", "wait 120");
		// BlockSpeed is 3.8 at 120 s and 4.6 at 245 s, within 0.02. fireTime is private, so it is
		// read by reflection.
		Assert.Equal (3.8, BlockManager.Instance.BlockSpeed, 0.02);
		Play ("wait 125");
		Assert.Equal (4.6, BlockManager.Instance.BlockSpeed, 0.02);
		float fireTime = (float)typeof (BlockManager).GetField ("fireTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue (BlockManager.Instance);
		Assert.Equal (0.26, fireTime, 0.005);
	}

	[Fact]
	public void GameOverShowsANewBestPostsItAndEndsWithTheAdAndButtons ()
	{
		// Clicking Leaderboard first signs in, so the score posted at game over is kept.
		Play ("click Leaderboard", "click Play", "wait 1.9");
		Play (TapTarget ());
		Play (TapTarget (), "wait 0.5");
		// After two right taps and one wrong tap, 15 s with no taps ends the game.
		Play (TapTarget (1));
		string shown = Play ("wait 15");
		Assert.Contains ("sound: gameOver", shown);
		Assert.Contains ("ad: AdMob interstitial", shown);
		// The texts appear in the order their objects were created, since FindObjectsOfType walks
		// the objects in that order.
		Assert.Contains ("WrongTouches=1, TextScore=Score, ScoreValue=1 (red)", shown);
		Assert.Contains ("BestScoreValue=1", shown);
		Assert.Contains ("Replay, Menu, Quit", shown);
		Assert.Equal (1, PlayerPrefs.GetInt ("best_score"));
		// The leaderboard keeps the best of 1 after going back to the menu.
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: best 1", Play ("click Menu", "click Leaderboard"));
	}

	[Fact]
	public void ScoreNeverFallsBelowZeroAndABestNotBeatenStays ()
	{
		// With an earlier best of 3, two wrong taps and no right one leave the score at 0.
		PlayerPrefs.SetInt ("best_score", 3);
		Play ("click Play", "wait 1.5");
		string shown = Play (TapTarget (1), TapTarget (2), "wait 15");
		Assert.Contains ("WrongTouches=2, TextScore=Score, ScoreValue=0, TextBestScore=Best score, BestScoreValue=3", shown);
		Assert.Equal (3, PlayerPrefs.GetInt ("best_score"));
	}

	[Fact]
	public void ReplayHidesThePanelAndStartsAgain ()
	{
		Play ("click Play", "wait 1.5");
		Play (TapTarget (), "wait 15");
		UnityEngine.UI.Text right = BlockManager.Instance.UITextRightTouches;
		// At game over the right-touch text has moved to x 15 and is left-aligned; Replay puts it
		// back at 0 and centred.
		Assert.Equal (15, right.rectTransform.localPosition.x);
		Assert.Equal (TextAnchor.MiddleLeft, right.alignment);
		string shown = Play ("click Replay");
		Assert.Equal (0, right.rectTransform.localPosition.x);
		Assert.Equal (TextAnchor.MiddleCenter, right.alignment);
		Assert.Contains ("PanelGameOver backwards", shown);
		// Right after Replay only the play texts and the five shape buttons are printed.
		Assert.Contains ("texts: RightTouches=0, Lives=3\nbuttons: Shape0, Shape1, Shape2, Shape3, Shape4\n", shown);
		Assert.False (BlockManager.Instance.gameoverButtons.activeSelf);
		Play ("wait 1.5");
		// The block converts to true once a new target exists.
		Assert.True (Target);
	}

	[Fact]
	public void MenuGoesBackWithOneAudioManager ()
	{
		string shown = Play ("click Play", "wait 15", "click Menu");
		// The button sound and the menu music come before the menu printout.
		Assert.Contains ("sound: pressButton\nmusic: menuMusic\n[MenuScene]", shown);
		Assert.Single (Object.FindObjectsOfType<AudioManager> ());
	}

	[Fact]
	public void SoundTogglesMuteAndSavesIt ()
	{
		// The click shows SoundOff and stores Music_Off as 1; the game scene then prints no music.
		Assert.Contains ("shown: SoundOff", Play ("click Sound"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Music_Off"));
		Assert.DoesNotContain ("music:", Play ("click Play"));
		string shown = Play ("wait 15", "click Menu", "click Sound");
		// Toggling back in the menu stores 0 and shows SoundOn again.
		Assert.EndsWith ("sound: pressButton\n[MenuScene]\nbuttons: Play, Leaderboard, Achievements, Sound, Exit\nshown: SoundOn\n", shown);
		Assert.Equal (0, PlayerPrefs.GetInt ("Music_Off"));
	}

	[Fact]
	public void QuitAsksFirstAndTheGameOverButtonQuits ()
	{
		Assert.Contains ("PanelQuitGame", Play ("click Exit"));
		// No hides the panel without quitting.
		Assert.DoesNotContain ("PanelQuitGame", Play ("click No"));
		Assert.False (Game.quit);
		Play ("click Exit", "click Yes");
		Assert.True (Game.quit);
		// Start clears quit and rebuilds the menu, so a second game can be played.
		Game.Start ();
		Play ("click Play", "wait 15", "click Quit");
		Assert.True (Game.quit);
	}

	[Fact]
	public void LeaderboardSignsInAndShowsIt ()
	{
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: no score", Play ("click Leaderboard"));
	}

	[Fact]
	public void SignInFailureShowsTheConnectionErrorPanel ()
	{
		// Any non-empty value makes sign-in fail.
		Environment.SetEnvironmentVariable ("PLAY_GAMES_OFFLINE", "1");
		Assert.Contains ("PanelConnectionError", Play ("click Leaderboard"));
		// Reloading the menu hides the error panel again before Achievements is tried.
		Game.Start ();
		string shown = Play ("click Achievements");
		Assert.Contains ("PanelConnectionError", shown);
		Assert.DoesNotContain ("achievements:", shown);
	}

	[Fact]
	public void EachMinuteOfPlayUnlocksAnAchievementAndRevealsTheFifthAtFour ()
	{
		// Clicking Achievements in the menu signs in first.
		Play ("click Achievements", "click Play");
		// 241 × 60 commands of one frame each (0.017 × 60 rounds to 1) give 241 s of play. Tapping
		// the target whenever one exists keeps the game going. Run is called directly, so no
		// printout is made per frame.
		for (int frame = 0; frame < 241 * 60; frame++) {
			Game.Run ("wait 0.017");
			if (Target)
				Game.Run (TapTarget ());
		}
		Assert.Contains ("achievements: YOUR_ACHIEVEMENT_ID_1 unlocked, YOUR_ACHIEVEMENT_ID_2 unlocked, YOUR_ACHIEVEMENT_ID_3 unlocked, YOUR_ACHIEVEMENT_ID_4 unlocked, YOUR_ACHIEVEMENT_ID_5 revealed",
			Play ("wait 15", "click Menu", "click Achievements"));
	}

	[Fact]
	public void CameraFitsTheWidthAndPinsTheTop ()
	{
		Play ("click Play");
		Camera camera = Object.FindObjectsOfType<Camera> ().Single ();
		// On the default 1080 by 2160 screen this gives size 7.2 and camera y -0.8.
		Assert.Equal (7.2, camera.orthographicSize, 0.001);
		Assert.Equal (-0.8, camera.transform.position.y, 0.001);
		Screen.SetResolution (1080, 1920, true);
		// The resolution is put back in finally so that later tests see the default screen. Start
		// rebuilds the scene for the new size.
		try {
			Game.Start ();
			Play ("click Play");
			camera = Object.FindObjectsOfType<Camera> ().Single ();
			Assert.Equal (5, camera.orthographicSize);
			Assert.Equal (0, camera.transform.position.y);
		} finally {
			Screen.SetResolution (1080, 2160, true);
		}
	}

	[Fact]
	public void ThePoolReusesBlocksAndGrowsWhenAllAreInUse ()
	{
		Play ("click Play", "wait 10");
		ObjectPooler pool = BlockManager.Instance.blockPooler;
		// Ten blocks have been made by 10 s of play.
		Assert.Equal (10, pool.Pooler.Count);
		// With every pooled block active, the next request has to grow the pool.
		pool.Pooler.ForEach (block => block.SetActive (true));
		GameObject grown = pool.GetPooledObject ();
		Assert.Equal (11, pool.Pooler.Count);
		Assert.Same (grown, pool.Pooler [10]);
		Assert.True (grown.activeSelf);
		// With growth off and every block in use, the pool returns null.
		pool.willGrow = false;
		Assert.Null (pool.GetPooledObject ());
	}
}
