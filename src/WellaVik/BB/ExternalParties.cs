/*
 * Awake publishes the instance in _obj and classifies the screen shape. Start launches a coroutine
 * that downloads the settings JSON and copies its values into the public fields. It then fetches
 * winner images, app icons and more-games icons one at a time. Until the download finishes the
 * fields keep their defaults, and after a failed request they keep them too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;

namespace WellaVik.BB
{
	/// <summary>
	/// One contest winner. WINNER_IMAGE is null when its download failed.
	/// </summary>
	public class WinnerDetails
	{
		public string WINNER_NAME;
		public string WINNER_TYPE;
		public Sprite WINNER_IMAGE;
	}

	/// <summary>
	/// One listed app. Install offers fill PACKAGE_NAME; more-games entries fill APP_ID.
	/// </summary>
	public class AppDetails
	{
		public string APP_NAME;
		public string APP_ID;
		public string PACKAGE_NAME;
		public Sprite APP_ICON;
	}

	/// <summary>
	/// The remote settings and lists from the game server, the display type, and the outside
	/// services: toasts, event logs, ads.
	/// </summary>
	public class ExternalParties : MonoBehaviour
	{
		public static ExternalParties _obj;

		/// <summary>
		/// Set by the scene before this component wakes.
		/// </summary>
		public string settingsAddress = string.Empty;
		public string unityAndroidAdID = string.Empty;
		public bool isTestMode;

		/// <summary>
		/// This and the other int flags are compared with 1 to mean on.
		/// </summary>
		public int isBannerActiveOutgame;
		public int isShowWinners;
		public int isUpdatePopupOn;
		public bool isNewVersionAvailable;
		public string introUpdateText = string.Empty;
		public int isInstallAppPromotionOn;
		public string installAppCoinReward = "0";
		public int earnCoinsAmount;
		public string tncLink = string.Empty;
		public string fbPageLink = string.Empty;
		public string noInternetText = "No Internet Connection";
		public string shareText = string.Empty;
		public string androidText = string.Empty;
		public string allShareText = string.Empty;
		public string leaderboardShareText = string.Empty;
		public string gamePromotionAppID = string.Empty;
		/// <summary>
		/// Read when the settings arrive, to decide whether the update alert should show at once.
		/// </summary>
		public bool isTitleScreenOpen;

		public List<WinnerDetails> winnerList = new List<WinnerDetails> ();
		public List<AppDetails> serverAppsList = new List<AppDetails> ();
		/// <summary>
		/// Equals serverAppsList.Count once the fetch completes.
		/// </summary>
		public int serverAppsCount;
		public List<AppDetails> moreGameList = new List<AppDetails> ();
		/// <summary>
		/// Counts only more-games entries whose icon downloaded.
		/// </summary>
		public int moreGameIconCount;
		public List<AndroidNativeFunctions.PackageInfo> packageInfo = new List<AndroidNativeFunctions.PackageInfo> ();
		public List<string> _phoneInstalledApps = new List<string> ();

		public bool iPad;
		public bool _isInfinityDisplay;
		public float Back_xOffset;

		/// <summary>
		/// A 3:4 screen is an iPad; one taller than 9:16 is an infinity display.
		/// </summary>
		void Awake ()
		{
			_obj = this;
			Vector2 ratio = AspectRatio.GetAspectRatio ();
			// True only for a ratio of exactly 3 by 4.
			iPad = ratio.x == 3 && ratio.y == 4;
			// A ratio below 9/16 (0.5625) counts as an infinity display.
			_isInfinityDisplay = AspectRatio.GetAspectRatioAsFloat () < 9f / 16f;
			// The iPad layout gets a 60-unit back-button offset; other layouts get none.
			Back_xOffset = iPad ? 60f : 0f;
		}

		void Start ()
		{
			StartCoroutine ("FetchJSONData");
		}

		public void ShowToastMessage (string message)
		{
			AndroidNativeFunctions.ShowToast (message);
		}

		public void LogEvents (string eventName)
		{
			Debug.Log ("event: " + eventName);
		}

		public void ShowBanner ()
		{
			// Either purchased flag hides the banner instead of showing it.
			if (PlayerPrefs.GetInt ("IsAdsFree") == 1 || PlayerPrefs.GetInt ("IsCoinsAndAdsFree") == 1) {
				Advertisement.Banner.Hide ();
			} else {
				Advertisement.Banner.Show ();
			}
		}

		public void HideBanner ()
		{
			Advertisement.Banner.Hide ();
		}

		/// <summary>
		/// A watched rewarded video pays the earn amount and offers to watch again.
		/// </summary>
		public void ShowVideoAd ()
		{
			if (!Advertisement.IsReady ("rewardedVideo")) {
				ShowToastMessage ("Video not available");
				return;
			}
			ShowOptions options = new ShowOptions ();
			// Coins are paid only when the video finishes. Skipped or failed views pay nothing.
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					Utils.AddCoins (earnCoinsAmount);
					UIManager._obj.ShowRewardSuccessfulPopup (earnCoinsAmount, earnCoinsAmount);
				}
			};
			Advertisement.Show ("rewardedVideo", options);
		}

		public void GetInstalledAppsList ()
		{
			packageInfo = AndroidNativeFunctions.GetInstalledApps ().ToList ();
			_phoneInstalledApps = packageInfo.Select (p => p.packageName).ToList ();
		}

		IEnumerator FetchJSONData ()
		{
			WWW request = new WWW (settingsAddress);
			yield return request;
			// On failure the coroutine logs and stops, leaving every field as it was.
			if (request.error != null) {
				LogEvents ("Settings Not Loaded: " + request.error);
				yield break;
			}
			JSONNode settings = JSON.Parse (request.text);
			isBannerActiveOutgame = settings ["isBannerActiveOutgame"].AsInt;
			isShowWinners = settings ["isShowWinners"].AsInt;
			isUpdatePopupOn = settings ["isUpdatePopupOn"].AsInt;
			// System.Version compares part by part, so "1.10" is newer than "1.9". A malformed
			// string makes the constructor throw.
			isNewVersionAvailable = new Version (settings ["version"].Value) > new Version (Application.version);
			introUpdateText = settings ["introUpdateText"].Value;
			isInstallAppPromotionOn = settings ["isInstallAppPromotionOn"].AsInt;
			installAppCoinReward = settings ["installAppCoinReward"].Value;
			earnCoinsAmount = settings ["earnCoinsAmount"].AsInt;
			tncLink = settings ["tncLink"].Value;
			fbPageLink = settings ["fbPageLink"].Value;
			noInternetText = settings ["noInternetText"].Value;
			androidText = settings ["androidText"].Value;
			allShareText = settings ["allShareText"].Value;
			// shareText is a copy of androidText, not a separate setting.
			shareText = androidText;
			leaderboardShareText = settings ["leaderboardShareText"].Value;
			gamePromotionAppID = settings ["gamePromotionAppID"].Value;

			// The settings may come after the title screen opened: its update alert was waiting
			// for them.
			if (isTitleScreenOpen && !GameManager._obj.updateShown && isNewVersionAvailable && isUpdatePopupOn == 1) {
				// Set first, so a second settings arrival cannot show the alert again.
				GameManager._obj.updateShown = true;
				EtceteraAndroid.showAlert ("Update Available", introUpdateText, "Update", "Not Now");
			}

			// Built in a local list and assigned only at the end, so readers never see a partly
			// filled list. Each image is awaited in turn.
			List<WinnerDetails> winners = new List<WinnerDetails> ();
			foreach (JSONNode w in settings ["winners"]) {
				WWW image = new WWW (w ["image"].Value);
				yield return image;
				winners.Add (new WinnerDetails { WINNER_NAME = w ["name"].Value, WINNER_TYPE = w ["type"].Value, WINNER_IMAGE = ToSprite (image) });
			}
			winnerList = winners;

			// Apps whose install was already rewarded are left out.
			List<AppDetails> apps = new List<AppDetails> ();
			foreach (JSONNode a in settings ["apps"]) {
				if (PlayerPrefs.GetInt (a ["package"].Value) == 1) {
					continue;
				}
				WWW icon = new WWW (a ["icon"].Value);
				yield return icon;
				// An app whose icon failed is still listed, with a null icon.
				apps.Add (new AppDetails { APP_NAME = a ["name"].Value, PACKAGE_NAME = a ["package"].Value, APP_ICON = ToSprite (icon) });
			}
			serverAppsList = apps;
			serverAppsCount = apps.Count;

			// Unlike the other lists, this one is cleared first and grows during the downloads.
			// Games whose icon failed are dropped.
			moreGameList = new List<AppDetails> ();
			moreGameIconCount = 0;
			foreach (JSONNode g in settings ["moreGames"]) {
				WWW icon = new WWW (g ["icon"].Value);
				yield return icon;
				if (icon.error == null) {
					moreGameList.Add (new AppDetails { APP_NAME = g ["name"].Value, APP_ID = g ["id"].Value, APP_ICON = ToSprite (icon) });
					moreGameIconCount++;
				}
			}
		}

		/// <summary>
		/// Makes a sprite from the whole texture, pivoted at its centre. Returns null when the
		/// download reported an error.
		/// </summary>
		static Sprite ToSprite (WWW image)
		{
			if (image.error != null) {
				return null;
			}
			Texture2D texture = image.texture;
			return Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		}
	}
}
