using System.Linq;
using UnityEngine;
using WellaVik.BB;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Play sessions from mode choice to game over, driven by Run commands, clicks and waits in
	/// game time.
	/// </summary>
	public class GameTests : GameTest
	{
		[Fact]
		public void FreeModeStartsWithThePreloaderHudAndTitle ()
		{
			ToIntro ();
			Run ("UIManager.OnPlayButton");
			Assert.Equal ("ModeSelectScreen", CurrentScreen);
			// Mode 0 is free: the coin count stays 0 once it starts.
			UIManager._obj.OnModeClicked (0);
			Assert.True (At ("Canvas/Preloader").activeSelf);
			// The preloader is still up right after the click; half a second of game time takes it
			// down and shows the game screen.
			Run ("wait 0.5");
			Assert.False (At ("Canvas/Preloader").activeSelf);
			Assert.Equal ("GameScreen", CurrentScreen);
			Assert.True (At ("Canvas/HUD").activeSelf);
			Assert.Equal ("CLASSIC", At ("Game/ModeTitle").GetComponent<TextMesh> ().text);
			// The score follows the turn number: 1 before the first shot, 2 after it.
			Assert.Equal ("1", TextAt ("Canvas/HUD/scoreBlock/score"));
			Assert.Equal (0, Utils.GetCoins ());
		}

		[Fact]
		public void PaidModeChargesItsCoinsOnlyAfterTheTermsBoxIsTicked ()
		{
			ToIntro ();
			// With 0 coins mode 1 is refused with a toast, and the coin store opens instead.
			Run ("UIManager.OnPlayButton", "UIManager.OnModeClicked 1");
			Assert.Contains ("toast: No Enough Coins", Printed ());
			Assert.Equal ("InAppScreen", CurrentScreen);

			Run ("UIManager.CoinPurchaseBackClicked");
			Utils.AddCoins (150);
			Run ("UIManager.OnModeClicked 1");
			Assert.Equal ("RuntimeTNC", CurrentScreen);
			// Play without the terms box ticked must not charge, so the coins stay at 150.
			Run ("click Canvas/ModeSelection/RuntimeTNC/playBtn");
			Assert.Equal (150, Utils.GetCoins ());

			Run ("click Canvas/ModeSelection/RuntimeTNC/tnc/Toggle", "click Canvas/ModeSelection/RuntimeTNC/playBtn");
			// Ticking the box and playing takes the mode's charge: 150 - 100 = 50, also shown in
			// the HUD.
			Assert.Equal (50, Utils.GetCoins ());
			Assert.Equal ("GameScreen", CurrentScreen);
			Assert.Equal ("CHALLENGE", At ("Game/ModeTitle").GetComponent<TextMesh> ().text);
			Assert.Equal ("50", TextAt ("Canvas/HUD/coinBlock/coins"));
		}

		[Fact]
		public void ATurnShootsBreaksBricksMovesTheRowsDownAndAddsANewRow ()
		{
			Play (0);
			// Entries read (row, column, count or pickup name); the straight-up shot breaks the
			// count-1 brick in column 3, and the move down takes (0,2) to (1,2) with its 3 intact.
			Board ((0, 3, 1), (0, 2, 3));
			ShootUp ();
			Assert.Null (Brick (0, 3));
			Assert.Null (Brick (1, 3));
			Assert.Equal (3, Brick (1, 2).Count);
			Assert.Equal (2, Gm.nTurn);
			Assert.Contains (Gm.cells, t => t.GetComponent<AddBall> () && t.GetComponent<AddBall> ().rowIndex == 0);
			Assert.Equal ("2", TextAt ("Canvas/HUD/scoreBlock/score"));
			Assert.Equal ("GameScreen", CurrentScreen);
		}

		[Fact]
		public void BallsBounceOffWallsAndLandOnTheFloor ()
		{
			Play (0);
			Board ();
			// A tap at x 900 aims right; one second later the ball has met the right wall, so its
			// x direction is negative.
			Run ("tap 900 1000", "wait 1");
			Ball ball = Player._obj.balls.Single ();
			Assert.True (ball.Direction.x < 0);
			Run ("wait 10");
			Assert.Empty (Player._obj.balls);
			Assert.Equal (2, Gm.nTurn);
		}

		[Fact]
		public void PickupsGiveBallsCoinsAndLasersAndTheSkullEndsTheBall ()
		{
			Play (0);
			// All pickups sit in column 3 under a straight-up shot, so the ball takes them row by
			// row until the skull at row 3 ends it.
			Board ((7, 3, "AddBall"), (6, 3, "AddCoin"), (5, 3, "AddHorizontalLaser"), (5, 0, 4), (4, 3, "AddVerticalLaser"), (1, 3, 4), (3, 3, "AddSkull"));
			Run ("tap 540 1800", "wait 1");
			Assert.Empty (Player._obj.balls);
			Assert.Equal (2, Player._obj.ballCount);
			Assert.Equal (10, Utils.GetCoins ());
			// Each laser takes one hit off the 4-count brick in its line; rows have moved down
			// one, so (5,0) is now (6,0) and (1,3) is now (2,3).
			Assert.Equal (3, Brick (6, 0).Count);
			Assert.Equal (3, Brick (2, 3).Count);
			Assert.DoesNotContain (Gm.cells, t => t.GetComponent<AddSkull> () || t.GetComponent<AddHorizontalLaser> ());
		}

		[Fact]
		public void DoubleBallDoubleBounceAndRedirectionChangeTheBall ()
		{
			Play (0);
			Board ((7, 3, "AddDoubleBall"), (5, 3, "AddDoubleBounce"), (3, 3, "AddRedirectionBall"));
			// After 0.3 s the ball has passed the double-ball pickup, and the second ball it adds
			// is temporary.
			Run ("tap 540 1800", "wait 0.3");
			Assert.Equal (2, Player._obj.balls.Count);
			Assert.True (Player._obj.balls [1].isTempBall);
			// By 0.5 s the first ball has taken the double-bounce pickup, which also swaps its
			// sprite.
			Run ("wait 0.2");
			Ball ball = Player._obj.balls [0];
			Assert.True (ball.isDoubleBounce);
			Assert.Same (Gm.doubleBounce_Image, ball.GetComponent<SpriteRenderer> ().sprite);
			Run ("wait 0.3");
			// The redirection pickup turns the ball off its straight-up path.
			Assert.NotEqual (0f, ball.Direction.x);
		}

		[Fact]
		public void PauseResumeAndRestartAfterConfirmation ()
		{
			Play (0);
			// Pausing mid-flight freezes the ball: a second of waiting leaves it where it was.
			Run ("tap 540 1800", "click Canvas/HUD/pauseBtn");
			Vector3 at = Player._obj.balls [0].transform.position;
			Run ("wait 1");
			Assert.Equal (at, Player._obj.balls [0].transform.position);
			Assert.Equal ("PauseScreen", CurrentScreen);
			Run ("click Canvas/Pause/resumeBtn", "wait 0.2");
			Assert.NotEqual (at, Player._obj.balls [0].transform.position);

			// The first shot lands within the 10 s wait and a second full turn follows, so turn 3
			// begins.
			Run ("wait 10", "tap 540 1800", "wait 10");
			Assert.Equal (3, Gm.nTurn);
			Run ("click Canvas/HUD/pauseBtn", "click Canvas/Pause/restartBtn");
			Assert.True (At ("Canvas/Confirm/reset").activeInHierarchy);
			Run ("click Canvas/Confirm/reset/noBtn");
			Assert.Equal (3, Gm.nTurn);
			// A restart while balls fly: the new game's first turn ends where its own ball landed.
			Run ("click Canvas/Pause/resumeBtn");
			// Five balls keep some in flight when the restart comes 1.5 s after the tap.
			Player._obj.ballCount = 5;
			Run ("tap 100 1000", "wait 1.5", "click Canvas/HUD/pauseBtn", "click Canvas/Pause/restartBtn", "click Canvas/Confirm/reset/yesBtn");
			Assert.Equal (1, Gm.nTurn);
			Assert.Equal ("GameScreen", CurrentScreen);
			// Stepping frame by frame keeps the x of the last ball still flying; the player must
			// end up there, within 0.5.
			Run ("tap 1000 1000");
			float landed = 0;
			while (Player._obj.balls.Count > 0) {
				landed = Player._obj.balls [0].transform.position.x;
				Host.Frame ();
			}
			Host.Run (0.5f);
			Assert.Equal (landed, Player._obj.transform.position.x, 0.5);
		}

		[Fact]
		public void MainMenuSavesAndTheModeResumesWithTheSameBricksCountsAndTurn ()
		{
			Play (0);
			ShootUp ();
			ShootUp ();
			string before = Example.Commands.Grid ();
			Run ("click Canvas/HUD/pauseBtn", "click Canvas/Pause/mainMenuBtn", "click Canvas/Confirm/mainMenu/yesBtn");
			// Leaving by the main menu stores the game for mode 0 and clears every cell.
			Assert.Equal (1, PlayerPrefs.GetInt ("IsSavedGameAvailable_0"));
			Assert.True (At ("Canvas/TitleCard").activeSelf);
			Assert.Empty (Gm.cells);

			Run ("UIManager.OnPlayButton");
			// The mode button shows the saved turn as its checkpoint.
			Assert.Equal ("CHECKPOINT : 3", TextAt ("Canvas/ModeSelection/BtnCollection/mode_0/checkPoint"));
			Run ("UIManager.OnModeClicked 0");
			Assert.Equal (3, Gm.nTurn);
			string after = Example.Commands.Grid ();
			Assert.Equal (before.Substring (before.IndexOf ("player")), after.Substring (after.IndexOf ("player")));
		}

		[Fact]
		public void CoinChargeIsFreeForModeZeroAndASavedModeAndPaidOtherwise ()
		{
			// Mode 2 costs 200 coins, a saved game of that mode waives the charge, and mode 0 is
			// never charged.
			Utility._obj.modeSelected = 2;
			UIManager._obj.SetCoinsForSelectedMode ();
			Assert.True (Gm.doCharge);
			Assert.Equal (200, Gm.coinChargeValue);
			PlayerPrefs.SetInt ("IsSavedGameAvailable_2", 1);
			UIManager._obj.SetCoinsForSelectedMode ();
			Assert.False (Gm.doCharge);
			Assert.Equal (0, Gm.coinChargeValue);
			Utility._obj.modeSelected = 0;
			UIManager._obj.SetCoinsForSelectedMode ();
			Assert.False (Gm.doCharge);
		}

		[Fact]
		public void LastRowOffersSaveMeOnceCoinsClearTheWayAndTheSecondTimeEndsTheGame ()
		{
			Play (0);
			Utils.AddCoins (60);
			Board ((7, 0, 50), (6, 0, 50), (2, 0, 50));
			ShootUp (3);
			Assert.Equal ("SaveMeScreen", CurrentScreen);
			Assert.True (At ("Canvas/SaveMe").activeSelf);
			// Saving by coins costs 50: 60 - 50 = 10. It clears the two bottom rows, and the brick
			// higher up stays.
			Run ("click Canvas/SaveMe/coinsBtn");
			Assert.Equal (10, Utils.GetCoins ());
			Assert.Equal ("GameScreen", CurrentScreen);
			Assert.Null (Brick (8, 0));
			Assert.Null (Brick (7, 0));
			Assert.NotNull (Brick (3, 0));
			// Six seconds without a shot must not bring the save-me screen back.
			Run ("wait 6");
			Assert.Equal ("GameScreen", CurrentScreen);

			Board ((7, 0, 50));
			// Reaching the last row a second time goes straight to game over.
			ShootUp (3);
			Assert.Equal ("GameOverScreen", CurrentScreen);
		}

		[Fact]
		public void SaveMeByVideoGoesOnAndTheCountdownEndsInGameOver ()
		{
			Play (0);
			Board ((7, 0, 50));
			ShootUp (3);
			Run ("click Canvas/SaveMe/videoBtn");
			Assert.Equal ("GameScreen", CurrentScreen);
			Assert.Null (Brick (8, 0));

			Start ();
			Play (0);
			Board ((7, 0, 50));
			ShootUp (3);
			Assert.Equal ("SaveMeScreen", CurrentScreen);
			// Leaving save-me unanswered for 3 s ends the game.
			Run ("wait 3");
			Assert.Equal ("GameOverScreen", CurrentScreen);
			Assert.Equal ("GameOverScreen", CurrentScreen);
			Assert.False (At ("Canvas/SaveMe").activeSelf);
		}

		[Fact]
		public void GameOverShowsScoresKeepsTheBestSendsItAndReplaysUnderTheCoinRule ()
		{
			Play (0);
			Board ((7, 0, 50));
			ShootUp ();
			// Game over is shown by hand after one turn, so score 2 becomes mode 0's best.
			Gm.ShowGameOverScreen ();
			Host.Run (0.5f);
			Assert.Equal ("2", TextAt ("Canvas/GameOver/currentScore"));
			Assert.Equal ("BEST : 2", TextAt ("Canvas/GameOver/bestScore"));
			Assert.Equal ("WIN 25", TextAt ("Canvas/GameOver/earnCoinsBtn/earnCoins"));
			Assert.Equal (2, PlayerPrefs.GetInt ("BestScore_0"));
			Assert.Equal (0, Example.Scene.Server.CoinsOf (SystemInfo.deviceUniqueIdentifier));
			Run ("click Canvas/GameOver/leaderboardBtn");
			Assert.Equal ("1. Mira (YOU)  2", TextAt ("Canvas/Leaderboard/list"));
			Run ("click Canvas/Leaderboard/backBtn");
			Assert.Equal ("GameOverScreen", CurrentScreen);

			Assert.True (At ("Canvas/GameOver/earnCoinsBtn").activeSelf);
			// The earn-coins reward of 25 is given once, and its button hides.
			Run ("click Canvas/GameOver/earnCoinsBtn");
			Assert.Equal (25, Utils.GetCoins ());
			Assert.False (At ("Canvas/GameOver/earnCoinsBtn").activeSelf);

			Run ("click Canvas/GameOver/replayBtn");
			Assert.Equal ("GameScreen", CurrentScreen);
			Assert.Equal (1, Gm.nTurn);
			// After a replay the earn-coins button stays hidden on the next game over.
			Gm.ShowGameOverScreen ();
			Assert.False (At ("Canvas/GameOver/earnCoinsBtn").activeSelf);
			Run ("click Canvas/GameOver/mainMenuBtn");
			Assert.True (At ("Canvas/TitleCard").activeSelf);
		}

		[Fact]
		public void ReplayOfAPaidModeWithTooFewCoinsOpensTheStore ()
		{
			ToIntro ();
			// 100 coins pay for mode 1 once; with 0 left the replay is refused and the store
			// opens.
			Utils.AddCoins (100);
			Run ("UIManager.OnPlayButton", "UIManager.OnModeClicked 1", "click Canvas/ModeSelection/RuntimeTNC/tnc/Toggle", "click Canvas/ModeSelection/RuntimeTNC/playBtn");
			Gm.ShowGameOverScreen ();
			Run ("click Canvas/GameOver/replayBtn");
			Assert.Contains ("toast: No Enough Coins to Re-Play", Printed ());
			Assert.Equal ("InAppScreen", CurrentScreen);
		}
	}
}
