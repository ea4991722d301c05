using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using WellaVik.BB;
using Xunit;

namespace Tests
{
	public class MenuTests : GameTest
	{
		[Fact]
		public void FirstStartShowsTermsAndAcceptingStartsTheWinnersPoll ()
		{
			// On a first start the terms are up, and the winners poll waits until they are
			// accepted.
			Assert.True (UIManager._obj.isTncOn);
			Assert.True (At ("Canvas/TNC").activeSelf);
			Assert.False (UIManager._obj.IsInvoking ("CheckForWinnerList"));

			Run ("UIManager.AcceptTNC");

			// Accepting stores 1 in ShowTNC; the next start raises it to 2 and skips the terms.
			Assert.Equal (1, PlayerPrefs.GetInt ("ShowTNC"));
			Assert.False (At ("Canvas/TNC").activeSelf);
			Assert.True (UIManager._obj.IsInvoking ("CheckForWinnerList"));

			Start ();
			Assert.False (UIManager._obj.isTncOn);
			Assert.Equal (2, PlayerPrefs.GetInt ("ShowTNC"));
		}

		[Fact]
		public void TermsComeBackWhenTheCountIsDue ()
		{
			// Starting with a count of 10 brings the terms back.
			PlayerPrefs.SetInt ("ShowTNC", 10);
			Start ();
			Assert.True (UIManager._obj.isTncOn);
		}

		[Fact]
		public void FreshLoginAsksANameRefusesAnEmptyOneAndSendsItToTheServer ()
		{
			Assert.True (GameManager._obj.isFreshLogin);
			Assert.True (At ("Canvas/EnterName").activeSelf);
			// Until a name is given the back key opens no exit popup, and neither accepting the
			// terms nor 3 s of waiting leaves the name screen.
			Run ("key escape", "UIManager.AcceptTNC", "wait 3");
			Assert.False (At ("Canvas/Exit").activeSelf);
			Assert.Equal ("EnterNameScreen", CurrentScreen);

			// An empty name is refused with a toast, and the screen stays open.
			Run ("click Canvas/EnterName/submitBtn");
			Assert.Contains ("toast: Please Enter Your Name", Printed ());
			Assert.True (At ("Canvas/EnterName").activeSelf);

			Run ("type Canvas/EnterName/nameInput Mira", "click Canvas/EnterName/submitBtn");
			// The name is stored locally and on the server under this device's id.
			Assert.Equal ("Mira", PlayerPrefs.GetString ("m_pname"));
			Assert.Equal ("Mira", Example.Scene.Server.NameOf (SystemInfo.deviceUniqueIdentifier));
			Assert.Equal ("Mira", TextAt ("Canvas/TitleCard/userName"));
			Assert.False (At ("Canvas/EnterName").activeSelf);

			// Editing the name sends the new one to the server as well.
			Run ("click Canvas/TitleCard/editBtn", "type Canvas/EnterName/nameInput Mira K", "click Canvas/EnterName/submitBtn");
			Assert.Equal ("Mira K", TextAt ("Canvas/TitleCard/userName"));
			Assert.Equal ("Mira K", Example.Scene.Server.NameOf (SystemInfo.deviceUniqueIdentifier));
		}

		[Fact]
		public void SoundButtonFlipsTheSettingTheSpriteAndMutesEffects ()
		{
			ToIntro ();
			// musicOn reads 1 while sound is off: the first click mutes every effect and shows the
			// sound_off sprite.
			Run ("click Canvas/TitleCard/soundBtn");
			Assert.Equal (1, PlayerPrefs.GetInt ("musicOn"));
			Assert.Equal ("sound_off", At ("Canvas/TitleCard/soundBtn").GetComponent<UnityEngine.UI.Image> ().sprite.name);
			Assert.All (SoundManager._obj.gameSFX, s => Assert.True (s.mute));

			Run ("click Canvas/TitleCard/soundBtn");
			Assert.Equal (0, PlayerPrefs.GetInt ("musicOn"));
			Assert.All (SoundManager._obj.gameSFX, s => Assert.False (s.mute));
		}

		[Fact]
		public void WinnersScreenOpensOnTheIntroWithAStripeAWinnerAndCanBeShownAgain ()
		{
			// The winners screen opens by itself within 3 s once the name is set.
			Run ("UIManager.AcceptTNC", "type Canvas/EnterName/nameInput Mira", "click Canvas/EnterName/submitBtn", "wait 3");
			Assert.Equal ("WinnerScreen", CurrentScreen);
			var list = At ("Canvas/Winners/ScrollView/Viewport/WinnerList").transform;
			Assert.Equal (2, list.childCount);
			Assert.Equal ("ASHA, WEEKLY", TextAt ("Canvas/Winners/ScrollView/Viewport/WinnerList/winner_0/photo/name/winnerName"));

			Run ("click Canvas/Winners/closeBtn");
			Assert.False (At ("Canvas/Winners").activeSelf);
			Assert.Equal ("IntroScreen", CurrentScreen);

			Run ("click Canvas/TitleCard/winnersBtn");
			Assert.Equal ("WinnerScreen", CurrentScreen);
			// Opening it again still shows two entries, so the list is not filled twice.
			Assert.Equal (2, list.childCount);
		}

		[Fact]
		public void InstructionPagesStepWithinTheirBounds ()
		{
			ToIntro ();
			Run ("click Canvas/TitleCard/instructionBtn");
			Assert.Equal ("InstructionScreen", CurrentScreen);
			GameObject[] pages = InstructionScreen._obj.pages;
			Assert.True (pages [0].activeSelf);

			// Prev on the first page does nothing; three nexts from page 0 stop at page 2, with
			// only one page active at a time.
			Run ("click Canvas/Instruction/prevBtn");
			Assert.True (pages [0].activeSelf);
			Run ("click Canvas/Instruction/nextBtn", "click Canvas/Instruction/nextBtn", "click Canvas/Instruction/nextBtn");
			Assert.True (pages [2].activeSelf);
			Assert.Single (pages, p => p.activeSelf);
			Run ("click Canvas/Instruction/prevBtn");
			Assert.True (pages [1].activeSelf);

			Run ("click Canvas/Instruction/okBtn");
			Assert.False (At ("Canvas/Instruction").activeSelf);
			Assert.Equal ("IntroScreen", CurrentScreen);
		}

		[Fact]
		public void BackKeyOnTheIntroOpensTheExitPopupWhoseNoHidesAndYesQuits ()
		{
			ToIntro ();
			Run ("key escape");
			Assert.Equal ("ExitPopup", CurrentScreen);
			Assert.True (At ("Canvas/Exit").activeSelf);

			Run ("click Canvas/Exit/noBtn");
			Assert.Equal ("IntroScreen", CurrentScreen);
			Assert.False (At ("Canvas/Exit").activeSelf);

			// On the mode screen the back key returns to the intro instead of opening the exit
			// popup.
			Run ("UIManager.OnPlayButton", "key escape");
			Assert.Equal ("IntroScreen", CurrentScreen);

			Run ("key escape", "click Canvas/Exit/yesBtn");
			Assert.True (Host.quit);
		}

		[Fact]
		public void DisplayFittingMovesHudAndButtonsForIPadAndTallScreensAndPressedButtonsFade ()
		{
			// At 1536x2048 the screen counts as iPad: HUD blocks move to x -220 and 220, and the
			// store's close button to x 60.
			Screen.width = 1536;
			Screen.height = 2048;
			Start ();
			Assert.True (ExternalParties._obj.iPad);
			UIManager._obj.ResizeHUD ();
			Assert.Equal (-220, At ("Canvas/HUD/scoreBlock").transform.anchoredPosition.x);
			Assert.Equal (220, At ("Canvas/HUD/coinBlock").transform.anchoredPosition.x);
			Run ("click Canvas/TitleCard/storeBtn");
			Assert.Equal (60, At ("Canvas/CoinStore/Container/closeBtn").transform.anchoredPosition.x);

			// At 1080x2340 the screen counts as an infinity display: the HUD and the leaderboard
			// back button move to y -125.
			Screen.width = 1080;
			Screen.height = 2340;
			Start ();
			Assert.True (ExternalParties._obj._isInfinityDisplay);
			UIManager._obj.ResizeHUD ();
			LeaderboardData._obj.ResizeLB_Btns ();
			Assert.Equal (-125, At ("Canvas/HUD/scoreBlock").transform.anchoredPosition.y);
			Assert.Equal (-125, At ("Canvas/Leaderboard/backBtn").transform.anchoredPosition.y);

			// Pressing fades the selected button to half alpha within 0.3 s; release brings it
			// back to 1.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (At ("Canvas/TitleCard/playBtn"));
			ButtonEvents._obj.OnPointerDown ();
			Host.Run (0.3f);
			Assert.Equal (0.5f, At ("Canvas/TitleCard/playBtn").GetComponent<CanvasGroup> ().alpha);
			ButtonEvents._obj.OnPointerUp ();
			Host.Run (0.3f);
			Assert.Equal (1f, At ("Canvas/TitleCard/playBtn").GetComponent<CanvasGroup> ().alpha);
		}
	}
}
