using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using WellaVik.BB;
using Xunit;

namespace Tests
{
	public class OnlineTests : GameTest
	{
		[Fact]
		public void LeaderboardListsTheStoredScoresBestFirstGoesBackAndShares ()
		{
			ToIntro ();
			Utility._obj.modeSelected = 1;
			PlayerPrefs.SetInt ("BestScore_1", 1234);
			// Scores posted straight to the server's entry address stand for another player; only
			// that uid's best, 5000 and not 40, is listed.
			LeaderboardData._obj.DJ_SubmitScore ();
			new WWW (Example.Scene.Server.EntryAddress, System.Text.Encoding.ASCII.GetBytes ("{\"uid\":\"other\",\"mode\":1,\"highscore\":5000}"));
			new WWW (Example.Scene.Server.EntryAddress, System.Text.Encoding.ASCII.GetBytes ("{\"uid\":\"other\",\"mode\":1,\"highscore\":40}"));
			Run ("click Canvas/TitleCard/leaderboardBtn");
			Assert.Equal ("LeaderboardScreen", CurrentScreen);
			// Line ends may come as \r\n, so \r is dropped; scores carry thousands separators, and
			// this device's entry is marked YOU.
			Assert.Equal ("1. PLAYER  5,000\n2. Mira (YOU)  1,234", TextAt ("Canvas/Leaderboard/list").Replace ("\r", ""));

			Run ("click Canvas/Leaderboard/shareBtn");
			Assert.Matches ("share: .+: See my place on the leaderboard!", Printed ());
			Run ("click Canvas/Leaderboard/backBtn");
			Assert.Equal ("IntroScreen", CurrentScreen);
			Assert.False (At ("Canvas/Leaderboard").activeSelf);
		}

		[Fact]
		public void TopperIsYouOrTheOtherPlayersScore ()
		{
			Play (0);
			Assert.False (At ("Canvas/HUD/topper").activeSelf);
			// Another player's best becomes the topper, shown without the crown.
			new WWW (Example.Scene.Server.EntryAddress, System.Text.Encoding.ASCII.GetBytes ("{\"uid\":\"other\",\"mode\":0,\"highscore\":15230}"));
			ServerRequest._obj.GetCurrentTopper ();
			Host.Run (0.1f);
			Assert.Equal ("CURRENT TOPPER : 15,230", TextAt ("Canvas/HUD/topper"));
			Assert.False (At ("Canvas/HUD/topper/crown").activeSelf);

			// After this device submits 20000, above 15230, the topper reads YOU with the crown;
			// each request needs a little game time to be answered.
			PlayerPrefs.SetInt ("BestScore_0", 20000);
			LeaderboardData._obj.DJ_SubmitScore ();
			Host.Run (0.1f);
			ServerRequest._obj.GetCurrentTopper ();
			Host.Run (0.1f);
			Assert.Equal ("CURRENT TOPPER : YOU", TextAt ("Canvas/HUD/topper"));
			Assert.True (At ("Canvas/HUD/topper/crown").activeSelf);
		}

		[Fact]
		public void CoinPackGoesToBillingUnpaidGrantsNothingAndPaidGrants ()
		{
			ToIntro ();
			// Billing answers unpaid until AnswerPaidForTest(true), so the first click grants
			// nothing and the second grants pack 0's 100 coins.
			Run ("click Canvas/TitleCard/storeBtn", "click Canvas/CoinStore/Container/coinStripes/purchaseStripe_0");
			Assert.Contains ("billing: purchase of coins_pack_0 not paid", Printed ());
			Assert.Equal (0, Utils.GetCoins ());

			Billing.AnswerPaidForTest (true);
			Run ("click Canvas/CoinStore/Container/coinStripes/purchaseStripe_0");
			Assert.Equal (100, Utils.GetCoins ());
			Assert.Equal ("100", TextAt ("Canvas/CoinStore/Container/coins"));
		}

		[Fact]
		public void VideoPackGrantsCoinsWithTheRewardPopupAndWatchAgain ()
		{
			ToIntro ();
			// Stripe 8 is the video pack: 25 coins per video, and watch again grants another 25.
			Run ("click Canvas/TitleCard/storeBtn", "click Canvas/CoinStore/Container/coinStripes/purchaseStripe_8");
			Assert.Equal (25, Utils.GetCoins ());
			Assert.Equal ("RewardSuccessScreen", CurrentScreen);
			Assert.Equal ("25", TextAt ("Canvas/CoinStore/RewardSuccessScreen/rewardSuccessPopup/coinText"));
			Run ("click Canvas/CoinStore/RewardSuccessScreen/watchAgainBtn");
			Assert.Equal (50, Utils.GetCoins ());
			Run ("click Canvas/CoinStore/RewardSuccessScreen/okBtn");
			Assert.Equal ("InAppScreen", CurrentScreen);

			// Without a video the stripe only shows a toast; the 50 coins stay and survive a
			// restart.
			Advertisement.hasVideo = false;
			Run ("click Canvas/CoinStore/Container/coinStripes/purchaseStripe_8");
			Assert.Contains ("toast: Video not available", Printed ());
			Assert.Equal (50, Utils.GetCoins ());

			Start ();
			Assert.Equal ("50", TextAt ("Canvas/CoinStore/Container/coins"));
		}

		[Fact]
		public void AdsBoughtOffHideTheirButtonAndTheBanner ()
		{
			ToIntro ();
			Billing.AnswerPaidForTest (true);
			// Buying ads off sets IsAdsFree, hides its button and stripe 7 but not stripe 6, and
			// keeps the banner hidden.
			Run ("click Canvas/TitleCard/storeBtn", "click Canvas/CoinStore/Container/adsFreeBtn");
			Assert.Equal (1, PlayerPrefs.GetInt ("IsAdsFree"));
			Assert.False (At ("Canvas/CoinStore/Container/adsFreeBtn").activeSelf);
			Assert.False (At ("Canvas/CoinStore/Container/coinStripes/purchaseStripe_7").activeSelf);
			Assert.True (At ("Canvas/CoinStore/Container/coinStripes/purchaseStripe_6").activeSelf);
			ExternalParties._obj.ShowBanner ();
			Assert.False (Advertisement.Banner.visible);
		}

		[Fact]
		public void AppInstallIsNoticedRewardedOnceAndThenLeftOutOfTheList ()
		{
			ToIntro ();
			Run ("click Canvas/TitleCard/storeBtn", "click Canvas/CoinStore/Container/coinStripes/purchaseStripe_9");
			Assert.Equal ("AppInstallScreen", CurrentScreen);
			Transform list = At ("Canvas/CoinStore/AppInstallScreen/AppListScreen/AppList").transform;
			Assert.Equal (2, list.childCount);
			Assert.Equal ("Puzzle Star", list.GetChild (0).Find ("content").Find ("title").GetComponent<UnityEngine.UI.Text> ().text);

			Run ("click Canvas/CoinStore/AppInstallScreen/AppListScreen/AppList/AppStripe(Clone)/installBtn");
			Assert.Contains ("open store page: com.example.puzzle", Printed ());
			Assert.Equal ("AppInstallProgressScreen", CurrentScreen);

			// The install command marks the package as installed. The reward of 50 comes once,
			// later waits grant nothing, and the app leaves the list.
			Run ("install com.example.puzzle", "wait 2");
			Assert.Contains ("toast: App Installed. Rewarded 50 coins", Printed ());
			Assert.Equal (50, Utils.GetCoins ());
			Assert.Equal ("InAppScreen", CurrentScreen);
			Run ("wait 3");
			Assert.Equal (50, Utils.GetCoins ());
			Assert.Single (ExternalParties._obj.serverAppsList);
			Assert.Equal ("com.example.words", ExternalParties._obj.serverAppsList [0].PACKAGE_NAME);
		}

		[Fact]
		public void AppInstallWaitTimesOut ()
		{
			ToIntro ();
			Run ("click Canvas/TitleCard/storeBtn", "click Canvas/CoinStore/Container/coinStripes/purchaseStripe_9",
				"click Canvas/CoinStore/AppInstallScreen/AppListScreen/AppList/AppStripe(Clone)/icon");
			// At a dotCounter of 715 the 6 s wait reaches the timeout, and the install poll stops.
			Gm.dotCounter = 715;
			Run ("wait 6");
			Assert.Contains ("toast: App Install Timeout. Please try again later", Printed ());
			Assert.Equal ("InAppScreen", CurrentScreen);
			Assert.False (UIManager._obj.IsInvoking ("CheckIsAppInstalled"));
		}

		[Fact]
		public void MoreGamesListOpensItsEntriesStorePagesAndGoesBack ()
		{
			ToIntro ();
			Run ("click Canvas/TitleCard/moreGamesBtn");
			Assert.Equal ("MoreGamesScreen", CurrentScreen);
			Transform list = At ("Canvas/MoreGames/ScrollView/Viewport/MoreGameList").transform;
			Assert.Equal (3, list.childCount);
			Run ("click Canvas/MoreGames/ScrollView/Viewport/MoreGameList/moreGameStripe(Clone)/btn");
			Assert.Contains ("open store page: com.example.puzzle", Printed ());
			Run ("click Canvas/MoreGames/backBtn");
			Assert.Equal ("IntroScreen", CurrentScreen);
			Assert.False (At ("Canvas/MoreGames").activeSelf);
		}

		[Fact]
		public void ShareAndLinksOpenWhatTheSettingsName ()
		{
			ToIntro ();
			Run ("click Canvas/TitleCard/shareBtn", "click Canvas/TitleCard/rateBtn", "click Canvas/TitleCard/fbBtn", "click Canvas/TitleCard/tncBtn");
			string printed = Printed ();
			// The shared image has the screen's size, 1080x1920.
			Assert.Matches (@"share: .+: Break bricks with me! \[1080x1920 image\]", printed);
			Assert.Contains ("open store page: com.example.brickgame", printed);
			Assert.Contains ("open url: " + Example.Scene.Server.BaseAddress + "social", printed);
			Assert.Contains ("open url: " + Example.Scene.Server.BaseAddress + "terms", printed);
		}

		[Fact]
		public void NewerServerVersionAlertsAndPlayOpensTheUpdatePopup ()
		{
			// Starting as version 0.9 against the server's newer version raises the update alert
			// and makes play open the update popup.
			Start ("0.9");
			Assert.Contains ("alert: Update Available", Printed ());
			ToIntro ();
			Run ("click Canvas/TitleCard/playBtn");
			Assert.Equal ("ForceUpdatePopup", CurrentScreen);
			Run ("click Canvas/UpdateScreen/popup/yesBtn");
			Assert.Contains ("open store page: com.example.brickgame", Printed ());
			Run ("click Canvas/UpdateScreen/popup/noBtn");
			Assert.Equal ("IntroScreen", CurrentScreen);
			Assert.False (At ("Canvas/UpdateScreen").activeSelf);
		}

		[Fact]
		public void PromotionPopupOnTheNextTitleYesOpensTheAppAndNoHidesIt ()
		{
			ToIntro ();
			Assert.False (At ("Canvas/Promotion").activeSelf);
			// Answering no to leaving from the pause menu still leads to the title, where the
			// promotion popup appears.
			Run ("UIManager.OnPlayButton", "UIManager.OnModeClicked 0", "click Canvas/HUD/pauseBtn", "click Canvas/Pause/mainMenuBtn", "click Canvas/Confirm/mainMenu/noBtn");
			Assert.Equal ("PromotionPopup", CurrentScreen);
			// The back key closes the promotion without opening the exit popup.
			Run ("key escape");
			Assert.False (At ("Canvas/Promotion").activeSelf);
			Assert.False (At ("Canvas/Exit").activeSelf);
			Assert.Equal ("IntroScreen", CurrentScreen);
			// Within the same run the promotion does not come back; after a restart it shows on
			// the title card again.
			UIManager._obj.DisplayTitlecard (true);
			Assert.False (At ("Canvas/Promotion").activeSelf);

			Start ();
			UIManager._obj.DisplayTitlecard (true);
			Run ("click Canvas/Promotion/yesBtn");
			Assert.Contains ("open store page: com.example.puzzle", Printed ());
			Assert.False (At ("Canvas/Promotion").activeSelf);
		}

		[Fact]
		public void OfflineEveryOnlineButtonShowsTheToastAndDoesNothingElse ()
		{
			ToIntro ();
			Run ("offline");
			string[] buttons = { "leaderboardBtn", "moreGamesBtn", "shareBtn", "rateBtn" };
			foreach (string b in buttons)
				Run ("click Canvas/TitleCard/" + b);
			Run ("click Canvas/TitleCard/storeBtn", "click Canvas/CoinStore/Container/coinStripes/purchaseStripe_8");
			string printed = Printed ();
			// The four buttons and the video stripe each show the offline toast once, 5 in all,
			// with no store page, share or coins.
			Assert.Equal (buttons.Length + 1, printed.Split ("toast: No Internet Connection").Length - 1);
			Assert.DoesNotContain ("open store page", printed);
			Assert.DoesNotContain ("share:", printed);
			Assert.Equal (0, Utils.GetCoins ());
			Assert.Equal ("InAppScreen", CurrentScreen);
		}
	}
}
