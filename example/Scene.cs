// The host's part: the scene that the engine would load, built in code with blank art, and the game server stand-in it talks to.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using WellaVik.BB;

namespace Example
{
	public static class Scene
	{
		/// <summary>
		/// Created by the first Build and kept across later Builds. Its addresses go to
		/// ExternalParties and ServerRequest.
		/// </summary>
		public static GameServer Server;

		/// <summary>The object at the path, made with any missing parents.</summary>
		public static GameObject Make (string path, bool active = true)
		{
			// An existing object is returned as it is. Otherwise missing parents are made
			// recursively: "Canvas/Pause/resumeBtn" with only Canvas present makes Pause, then
			// resumeBtn.
			GameObject found = Host.Find (path);
			if (found != null)
				return found;
			int cut = path.LastIndexOf ('/');
			var obj = new GameObject (path.Substring (cut + 1));
			// A name without a slash becomes a root object.
			if (cut > 0)
				obj.transform.SetParent (Make (path.Substring (0, cut)).transform);
			// The flag applies only to a newly made object; a found one keeps its state. So the
			// first Make of a path decides whether it starts inactive, and parents made by the
			// recursion start active.
			obj.SetActive (active);
			return obj;
		}

		/// <summary>
		/// Reuses an existing component of type T or adds one. The second Make finds the same
		/// object, so active matters only when the path is new.
		/// </summary>
		static T Add<T> (string path, bool active = true) where T : Component, new() =>
			Make (path, active).GetComponent<T> () ?? Make (path).AddComponent<T> ();

		static Text Label (string path, string text = "") {
			var label = Add<Text> (path);
			label.text = text;
			return label;
		}

		/// <summary>
		/// Adds a CanvasGroup so that Commands.Click takes its fade path. The lambda defers the
		/// call, so UIManager._obj is read only at click time; UIManager is created after
		/// BuildCanvas runs.
		/// </summary>
		static Button Btn (string path, Action onClick)
		{
			var button = Add<Button> (path);
			Add<CanvasGroup> (path);
			Add<Image> (path);
			button.onClick.AddListener (() => onClick ());
			return button;
		}

		/// <summary>Sets a field as the inspector would, public or serialized.</summary>
		static void Set (object target, string field, object value) =>
			target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (target, value);

		static T[] All<T> (params string[] paths) where T : Component, new() => paths.Select (p => Add<T> (p)).ToArray ();

		/// <summary>
		/// Each template sits under the Prefabs object, with a square trigger collider of the given
		/// size and a SpriteRenderer that has no sprite.
		/// </summary>
		static GameObject Prefab (string name, string tag, float collider, int layer = 0)
		{
			GameObject p = Make ("Prefabs/" + name);
			p.tag = tag;
			p.layer = layer;
			var box = p.AddComponent<BoxCollider2D> ();
			box.isTrigger = true;
			box.size = new Vector2 (collider, collider);
			p.AddComponent<SpriteRenderer> ();
			return p;
		}

		public static void Build (string dataPath, string appVersion = "1.0")
		{
			// Clears the previous scene. The data path and version are set before any component
			// exists; the settings check compares the server version against Application.version.
			Host.Reset ();
			Application.persistentDataPath = dataPath;
			Application.version = appVersion;
			// ??= keeps one server across repeated Builds.
			Server ??= new GameServer ();

			Make ("Main Camera").tag = "MainCamera";
			Add<Camera> ("Main Camera").transform.position = new Vector3 (0, 0, -10);
			// Must come before the Prefab calls. Otherwise their Make would create Prefabs active,
			// and a found object keeps its state.
			Make ("Prefabs", false);

			// Game world prefabs: the ball on layer 8, five brick shapes, eight pickups.
			GameObject ball = Prefab ("Ball", Constants.BALL_TAG, 0.06f, 8);
			// The Ball script is handed its own Rigidbody2D directly.
			ball.AddComponent<Rigidbody2D> ();
			ball.AddComponent<Ball> ().myRigidbody = ball.GetComponent<Rigidbody2D> ();
			string[] shapes = { "Square", "Triangle", "Triangle90", "Triangle180", "Triangle270" };
			GameObject[] bricks = shapes.Select (s => Prefab (s, Constants.HITABLE_TAG, 1)).ToArray ();
			foreach (GameObject b in bricks) {
				// Bricks get solid colliders, while pickups keep trigger colliders.
				b.GetComponent<BoxCollider2D> ().isTrigger = false;
				b.AddComponent<Cell> ();
				b.AddComponent<BrickBreakScript> ();
				// The label is the brick's first child, so it is child 0, where Cell.Count writes
				// its number.
				Add<TextMesh> ("Prefabs/" + b.name + "/label");
			}
			// The order matches Letter's name list and the component assignments by index below.
			// AddBall and AddCoin are pickable; the rest are end-pickable.
			GameObject[] pickups = {
				Prefab ("AddBall", Constants.PICKABLE_TAG, 1), Prefab ("AddCoin", Constants.PICKABLE_TAG, 1),
				Prefab ("AddDoubleBall", Constants.ENDPICKABLE_TAG, 1), Prefab ("AddDoubleBounce", Constants.ENDPICKABLE_TAG, 1),
				Prefab ("AddHorizontalLaser", Constants.ENDPICKABLE_TAG, 1), Prefab ("AddVerticalLaser", Constants.ENDPICKABLE_TAG, 1),
				Prefab ("AddRedirectionBall", Constants.ENDPICKABLE_TAG, 1), Prefab ("AddSkull", Constants.ENDPICKABLE_TAG, 1)
			};
			pickups [0].AddComponent<AddBall> ();
			pickups [1].AddComponent<AddCoin> ();
			Add<TextMesh> ("Prefabs/AddCoin/label").text = "10";
			pickups [2].AddComponent<AddDoubleBall> ();
			pickups [3].AddComponent<AddDoubleBounce> ();
			pickups [4].AddComponent<AddHorizontalLaser> ();
			pickups [5].AddComponent<AddVerticalLaser> ();
			// Each laser gets an inactive ray under an active beam child.
			Make ("Prefabs/AddHorizontalLaser/beam/ray", false);
			Make ("Prefabs/AddVerticalLaser/beam/ray", false);
			pickups [6].AddComponent<AddRedirection> ();
			pickups [7].AddComponent<AddSkull> ();

			// UI prefabs that UIManager fills by name.
			Add<AppStripeDetails> ("Prefabs/AppStripe");
			Label ("Prefabs/AppStripe/content/title");
			Label ("Prefabs/AppStripe/content/coinImage/coins");
			Add<Button> ("Prefabs/AppStripe/icon");
			Add<Image> ("Prefabs/AppStripe/icon/img");
			Add<Button> ("Prefabs/AppStripe/installBtn");
			Add<Image> ("Prefabs/appInstallIcon");
			Add<Button> ("Prefabs/moreGameStripe/btn");
			Add<Image> ("Prefabs/moreGameStripe/btn/gameIcon");
			Label ("Prefabs/moreGameStripe/btn/title");
			Add<Image> ("Prefabs/WinnerStripe/photo");
			Label ("Prefabs/WinnerStripe/photo/name/winnerName");

			// The world: grid, player, walls, the stage that takes the touch, the mode title.
			Make ("Game/Grid");
			Make ("Game/Player");
			Add<StageMouseUpEvent> ("Game/Stage");
			TextMesh modeTitleNew = Add<TextMesh> ("Game/ModeTitle");
			foreach (string wall in new[] { "LeftWall", "TopWall", "RightWall", "BottomWall" })
				Add<BoxCollider2D> ("Game/" + wall).size = wall == "TopWall" || wall == "BottomWall" ? new Vector2 (40, 1) : new Vector2 (1, 40);
			Add<Player> ("Game/Player");
			// The bottom wall is the one tagged as floor.
			Make ("Game/BottomWall").tag = Constants.FLOOR_TAG;

			// The canvas is built before the managers, so every screen they are given already
			// exists.
			BuildCanvas ();
			// Scaled to zero, not deactivated, so Visible reports these panels hidden while their
			// objects stay active.
			Make ("Canvas/CoinStore/AppInstallScreen/AppListScreen").transform.localScale = Vector3.zero;
			Make ("Canvas/CoinStore/AppInstallScreen/AppInstallProgress").transform.localScale = Vector3.zero;

			// Managers, in the order the engine wakes them.
			Make ("Managers", false);
			var external = Add<ExternalParties> ("Managers/ExternalParties");
			external.settingsAddress = Server.SettingsAddress;
			external.unityAndroidAdID = "1000000";
			external.isTestMode = true;
			var utility = Add<Utility> ("Managers/Utility");
			// One title and one colour per mode, indexed like the three mode buttons.
			utility.modeTitle = new[] { "CLASSIC", "CHALLENGE", "EXPERT" };
			utility.modeColor = new[] { new Color (1, 1, 1), new Color (1, 0.8f, 0), new Color (1, 0.3f, 0.3f) };
			utility.preloader = Make ("Canvas/Preloader", false);
			utility.preloaderTitle = Label ("Canvas/Preloader/title");
			utility.preloaderText = Label ("Canvas/Preloader/text");
			var gm = Add<GameManager> ("Managers/GameManager");
			gm.grid = Make ("Game/Grid").transform;
			gm.brickPrefabs = bricks;
			gm.pickupPrefabs = pickups;
			gm.appId = "com.example.brickgame";
			gm.doubleBounce_Image = new Sprite { name = "doubleBounce" };
			gm.SoundBtnArray = new[] { new Sprite { name = "sound_off" }, new Sprite { name = "sound_on" } };
			gm.IntroSndButton = Make ("Canvas/TitleCard/soundBtn");
			gm.earnStarsButton = Make ("Canvas/GameOver/earnCoinsBtn");
			gm.pauseScreen = Make ("Canvas/Pause", false);
			gm.confirmPopup = Make ("Canvas/Confirm", false);
			gm.exitPopup = Make ("Canvas/Exit", false);
			// One checkpoint text per mode button, in mode order.
			gm.checkPointTexts = All<Text> ("Canvas/ModeSelection/BtnCollection/mode_0/checkPoint", "Canvas/ModeSelection/BtnCollection/mode_1/checkPoint", "Canvas/ModeSelection/BtnCollection/mode_2/checkPoint");
			var sound = Add<SoundManager> ("Managers/SoundManager");
			// One AudioSource child per sound, indexed 0 to 12.
			sound.gameSFX = Enumerable.Range (0, 13).Select (i => Add<AudioSource> ("Managers/SoundManager/sfx_" + i)).ToArray ();
			var server = Add<ServerRequest> ("Managers/ServerRequest");
			server.baseAddress = Server.BaseAddress;
			server.updateEntryLink_android = "entry";
			Add<SaveCurrentGame> ("Managers/SaveCurrentGame");
			Add<SaveMeManager> ("Managers/SaveMeManager").SaveMeScreen = Make ("Canvas/SaveMe", false).transform;
			var countDown = Add<CountDown> ("Managers/CountDown");
			countDown.numberText = Label ("Canvas/SaveMe/countDown");
			var register = Add<RegisterUserScreen> ("Managers/RegisterUserScreen");
			register.enterNameScreen = Make ("Canvas/EnterName", false);
			register.nameInput = Add<InputField> ("Canvas/EnterName/nameInput");
			register.userNameText = Label ("Canvas/TitleCard/userName");
			Add<InGamePromotion> ("Managers/InGamePromotion").promotionPopup = Make ("Canvas/Promotion", false);
			var leaderboard = Add<LeaderboardData> ("Managers/LeaderboardData");
			leaderboard.leaderboardScreen = Make ("Canvas/Leaderboard", false);
			leaderboard.listText = Label ("Canvas/Leaderboard/list");
			leaderboard.backBtn = Make ("Canvas/Leaderboard/backBtn").transform;
			leaderboard.shareBtn = Make ("Canvas/Leaderboard/shareBtn").transform;
			var instruction = Add<InstructionScreen> ("Managers/InstructionScreen");
			instruction.screen = Make ("Canvas/Instruction", false);
			// Three pages labelled PAGE 1 to PAGE 3.
			instruction.pages = Enumerable.Range (0, 3).Select (i => Label ("Canvas/Instruction/page_" + i, "PAGE " + (i + 1)).gameObject).ToArray ();
			var iab = Add<IABController> ("Managers/IABController");
			// Coin amounts are matched by index with the SKU ids coins_pack_0 to coins_pack_7.
			// Packs 5 and 7 are flagged ads-free, and 5 is the index that adsFreeBtn sends.
			int[] packCoins = { 100, 250, 600, 1500, 4000, 0, 10000, 2000 };
			for (int i = 0; i < 8; i++)
				iab.skuList.Add (new IABController.SkuItem { _id = "coins_pack_" + i, coins = packCoins [i], isAdsFree = i == 5 || i == 7 });
			Add<ButtonEvents> ("Managers/ButtonEvents");
			var ui = Add<UIManager> ("Managers/UIManager");
			// Wired before Managers activates, so UIManager wakes with its fields set.
			WireUI (ui, modeTitleNew);

			// Activates every manager. Player._obj and the GameManager bounds are read only after
			// this step.
			Make ("Managers").SetActive (true);
			Player._obj.ballPrefab = ball;
			Player._obj.transform.position = new Vector3 (0, gm.bottomXY.y + 0.1f, 0);
			// Each wall sits half a unit past its bound, so the inner face of its one-unit
			// collider lies on the bound. A leftXY.x of -3 puts the left wall's centre at -3.5 and
			// its inner edge at -3.
			Make ("Game/LeftWall").transform.position = new Vector3 (gm.leftXY.x - 0.5f, 0, 0);
			Make ("Game/RightWall").transform.position = new Vector3 (gm.rightXY.x + 0.5f, 0, 0);
			Make ("Game/TopWall").transform.position = new Vector3 (0, gm.topXY.y + 0.5f, 0);
			Make ("Game/BottomWall").transform.position = new Vector3 (0, gm.bottomXY.y - 0.5f, 0);
		}

		/// <summary>
		/// Read on every use, so the button lambdas reach whichever UIManager is current.
		/// </summary>
		static UIManager UI => UIManager._obj;

		/// <summary>The screens, popups and buttons, each button wired as in the inspector.</summary>
		static void BuildCanvas ()
		{
			// Every screen listed here starts inactive. TitleCard is not listed, so its first Btn
			// creates it active.
			foreach (string screen in new[] { "UpdateScreen", "GameOver", "ModeSelection", "CoinStore", "MoreGames", "TNC", "Winners", "HUD" })
				Make ("Canvas/" + screen, false);
			Btn ("Canvas/TitleCard/playBtn", () => UI.OnPlayButton ());
			Btn ("Canvas/TitleCard/soundBtn", () => UI.OnSoundButton ());
			Btn ("Canvas/TitleCard/instructionBtn", () => UI.OnInstructionButton ());
			Btn ("Canvas/TitleCard/leaderboardBtn", () => UI.OnLeaderboardButton ());
			Btn ("Canvas/TitleCard/moreGamesBtn", () => UI.OnMoreGamesButton ());
			Btn ("Canvas/TitleCard/shareBtn", () => UI.OnAllShareButton ());
			Btn ("Canvas/TitleCard/rateBtn", () => UI.OnRateMeButton ());
			Btn ("Canvas/TitleCard/fbBtn", () => UI.OnFBClicked ());
			Btn ("Canvas/TitleCard/tncBtn", () => UI.OnTNC_Clicked ());
			Btn ("Canvas/TitleCard/storeBtn", () => UI.ShowCoinPurchase ());
			Btn ("Canvas/TitleCard/winnersBtn", () => UI.ShowWinnerClicked ());
			Btn ("Canvas/TitleCard/editBtn", () => UI.OnEditButton ());

			Label ("Canvas/UpdateScreen/popup/message", "A NEW VERSION IS AVAILABLE");
			Btn ("Canvas/UpdateScreen/popup/yesBtn", () => UI.OnForceUpdateYesClicked ());
			Btn ("Canvas/UpdateScreen/popup/noBtn", () => UI.OnForceUpdateNoClicked ());

			Label ("Canvas/TNC/point1/noteBody1");
			Make ("Canvas/TNC/ScrollView/Viewport/Content");
			Btn ("Canvas/TNC/acceptBtn", () => UI.AcceptTNC ());

			Add<GridLayoutGroup> ("Canvas/Winners/ScrollView/Viewport/WinnerList");
			Btn ("Canvas/Winners/closeBtn", () => UI.HideWinnerList ());

			for (int i = 0; i < 3; i++) {
				// The copy is needed because a for-loop variable is shared by all lambdas. Without
				// it, every button would send 3.
				int mode = i;
				Btn ("Canvas/ModeSelection/BtnCollection/mode_" + i, () => UI.OnModeClicked (mode));
			}
			Btn ("Canvas/ModeSelection/backBtn", () => UI.ModeSelectionBack ());
			Label ("Canvas/ModeSelection/RuntimeTNC/winnerRule", "I AGREE TO THE CONTEST RULES");
			Make ("Canvas/ModeSelection/RuntimeTNC").transform.localScale = Vector3.zero;
			Toggle toggle = Add<Toggle> ("Canvas/ModeSelection/RuntimeTNC/tnc/Toggle");
			toggle.onValueChanged.AddListener (on => UI.OnCheckBoxClicked (toggle));
			// The contest play button starts not interactable, so Click only reports that it can't
			// be pressed.
			Btn ("Canvas/ModeSelection/RuntimeTNC/playBtn", () => UI.TNC_AcceptedAndPlay ()).interactable = false;

			Label ("Canvas/CoinStore/Container/coins");
			Btn ("Canvas/CoinStore/Container/adsFreeBtn", () => UI.OnCoinPackClicked (5));
			// Ten stripes, each sending its own index, with a per-iteration copy for the same
			// reason as the mode buttons. Stripe 6 starts inactive.
			for (int i = 0; i < 10; i++) {
				int pack = i;
				Btn ("Canvas/CoinStore/Container/coinStripes/purchaseStripe_" + i, () => UI.OnCoinPackClicked (pack)).gameObject.SetActive (i != 6);
			}
			Btn ("Canvas/CoinStore/Container/closeBtn", () => UI.CoinPurchaseBackClicked ()).gameObject.AddComponent<CloseBtnPosition> ();
			// Made inactive before the next line, which would otherwise create it active as a
			// parent of AppList.
			Make ("Canvas/CoinStore/AppInstallScreen", false);
			Make ("Canvas/CoinStore/AppInstallScreen/AppListScreen/AppList");
			Btn ("Canvas/CoinStore/AppInstallScreen/AppListScreen/backBtn", () => UI.CoinPurchaseBackClicked ());
			Label ("Canvas/CoinStore/AppInstallScreen/AppInstallProgress/installingAppText");
			Make ("Canvas/CoinStore/AppInstallScreen/AppInstallProgress/appIconList/InstallAppIconScroller/Viewport/Content");
			Btn ("Canvas/CoinStore/AppInstallScreen/AppInstallProgress/backBtn", () => UI.CoinPurchaseBackClicked ());
			// Hidden by zero scale, like the app install panels.
			Make ("Canvas/CoinStore/RewardSuccessScreen").transform.localScale = Vector3.zero;
			Label ("Canvas/CoinStore/RewardSuccessScreen/rewardSuccessPopup/coinText");
			Label ("Canvas/CoinStore/RewardSuccessScreen/watchAgainPrice");
			Btn ("Canvas/CoinStore/RewardSuccessScreen/watchAgainBtn", () => UI.OnRepeatVideoAd ());
			Btn ("Canvas/CoinStore/RewardSuccessScreen/okBtn", () => UI.CoinPurchaseBackClicked ());

			Make ("Canvas/MoreGames/ScrollView/Viewport/MoreGameList");
			Btn ("Canvas/MoreGames/backBtn", () => UI.HideMoreGamesList ());

			foreach (string text in new[] { "currentScore", "bestScore", "coins", "earnCoinsBtn/earnCoins" })
				Label ("Canvas/GameOver/" + text);
			Btn ("Canvas/GameOver/replayBtn", () => UI.OnReplayButton ());
			Btn ("Canvas/GameOver/mainMenuBtn", () => UI.OnMainMenuButton ());
			Btn ("Canvas/GameOver/earnCoinsBtn", () => UI.OnEarnStarsButton ());
			Btn ("Canvas/GameOver/leaderboardBtn", () => UI.OnLeaderboardButton ());
			Btn ("Canvas/GameOver/storeBtn", () => UI.ShowCoinPurchase ());

			Label ("Canvas/HUD/scoreBlock/score");
			Label ("Canvas/HUD/bestBlock/best");
			Label ("Canvas/HUD/coinBlock/coins");
			Label ("Canvas/HUD/topper");
			Make ("Canvas/HUD/topper/crown");
			Btn ("Canvas/HUD/pauseBtn", () => UI.OnPauseButton ());

			// First made here as inactive. Build's later Make for the pause screen finds it and
			// keeps that state.
			Make ("Canvas/Pause", false);
			Btn ("Canvas/Pause/resumeBtn", () => UI.OnResumeButton ());
			Btn ("Canvas/Pause/restartBtn", () => UI.OnRestartButton ());
			Btn ("Canvas/Pause/mainMenuBtn", () => UI.OnPauseMainMenuClicked ());
			Make ("Canvas/Confirm", false);
			Label ("Canvas/Confirm/reset/message", "RESTART THE GAME?");
			Btn ("Canvas/Confirm/reset/yesBtn", () => UI.OnConfirmResetYes ());
			Btn ("Canvas/Confirm/reset/noBtn", () => UI.OnConfirmResetNo ());
			Label ("Canvas/Confirm/mainMenu/message", "SAVE THE GAME BEFORE LEAVING?");
			Btn ("Canvas/Confirm/mainMenu/yesBtn", () => UI.OnPauseMainMenuYes ());
			Btn ("Canvas/Confirm/mainMenu/noBtn", () => UI.OnPauseMainMenuNo ());
			Make ("Canvas/SaveMe", false);
			Label ("Canvas/SaveMe/message", "SAVE ME?");
			Btn ("Canvas/SaveMe/coinsBtn", () => UI.OnSaveMeCoinButton ());
			Btn ("Canvas/SaveMe/videoBtn", () => UI.OnSaveMeVideoButton ());
			Make ("Canvas/Exit", false);
			Label ("Canvas/Exit/message", "EXIT THE GAME?");
			Btn ("Canvas/Exit/yesBtn", () => UI.OnExitYesButton ());
			Btn ("Canvas/Exit/noBtn", () => UI.OnExitNoButton ());
			Make ("Canvas/EnterName", false);
			Label ("Canvas/EnterName/message", "ENTER YOUR NAME");
			// Submit goes straight to RegisterUserScreen, not through UIManager.
			Btn ("Canvas/EnterName/submitBtn", () => RegisterUserScreen._obj.OnSubmitName ());
			Btn ("Canvas/EnterName/backBtn", () => UI.OnEditBackButton ());
			Make ("Canvas/Instruction", false);
			Btn ("Canvas/Instruction/nextBtn", () => UI.OnInstructionNextButton ());
			Btn ("Canvas/Instruction/prevBtn", () => UI.OnInstructionPreviousButton ());
			Btn ("Canvas/Instruction/okBtn", () => UI.OnInstructionOkButton ());
			Make ("Canvas/Promotion", false);
			Label ("Canvas/Promotion/message", "TRY OUR NEW GAME!");
			Btn ("Canvas/Promotion/yesBtn", () => UI.PromotionYesClicked ());
			Btn ("Canvas/Promotion/noBtn", () => UI.PromotionNoClicked ());
			Make ("Canvas/Leaderboard", false);
			Btn ("Canvas/Leaderboard/backBtn", () => LeaderboardData._obj.OnBackButton ());
			Btn ("Canvas/Leaderboard/shareBtn", () => UI.OnAllShareLB ());
		}

		static void WireUI (UIManager ui, TextMesh modeTitleNew)
		{
			// Pairs a UIManager field name with a path under Canvas. Screens are stored as
			// Transforms, set by reflection because the fields may be private.
			foreach (var (field, path) in new[] {
				("titlecard", "TitleCard"), ("updateScreen", "UpdateScreen"), ("gameOver", "GameOver"), ("modeSelection", "ModeSelection"),
				("coinPurchaseScreen", "CoinStore"), ("moreGameScreen", "MoreGames"), ("rewardSuccessScreen", "CoinStore/RewardSuccessScreen"),
				("tnc", "TNC"), ("ourWinnerScreen", "Winners"), ("hud", "HUD")
			})
				Set (ui, field, Make ("Canvas/" + path).transform);
			// The text fields are set the same way, as Text components.
			foreach (var (field, path) in new[] {
				("gameOverCurrentScore", "GameOver/currentScore"), ("gameOverBestScore", "GameOver/bestScore"), ("gameOverCoins", "GameOver/coins"),
				("gameOverEarnCoins", "GameOver/earnCoinsBtn/earnCoins"), ("CoinText", "CoinStore/Container/coins"), ("hudCurrentScore", "HUD/scoreBlock/score"),
				("hudBestScore", "HUD/bestBlock/best"), ("hudCoins", "HUD/coinBlock/coins"), ("hudCurrentTopper", "HUD/topper")
			})
				Set (ui, field, Add<Text> ("Canvas/" + path));
			Set (ui, "modeTitleNew", modeTitleNew);
			// Public fields are assigned directly.
			ui.moreGameStripe = Make ("Prefabs/moreGameStripe");
			ui.AppStripeParent = Make ("Canvas/CoinStore/AppInstallScreen/AppListScreen/AppList");
			ui.AppStripe = Make ("Prefabs/AppStripe");
			ui.appInstallIcon = Make ("Prefabs/appInstallIcon");
			ui.WinnerStripeParent = Make ("Canvas/Winners/ScrollView/Viewport/WinnerList");
			ui.WinnerStripe = Make ("Prefabs/WinnerStripe");
		}
	}
}
