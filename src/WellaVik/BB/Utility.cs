/*
 * Holds state shared across screens: the name of the screen on top, the selected mode with its
 * titles and colours, and the preloader texts. Other classes set currentScreen as they open or
 * close a layer. Escape, which Unity also reports for Android's back button, runs that screen's
 * back handler, so a screen name must match a case in OnBackKey to answer it.
 */
using UnityEngine;

namespace WellaVik.BB
{
	public class Utility : MonoBehaviour
	{
		public static Utility _obj;

		public string currentScreen = string.Empty;
		public string previousScreen = string.Empty;
		/// <summary>
		/// Selects which per-mode PlayerPrefs keys GameManager reads and writes, such as
		/// BestScore_&lt;mode&gt; and IsSavedGameAvailable_&lt;mode&gt;.
		/// </summary>
		public int modeSelected;
		public string[] modeTitle;
		public Color[] modeColor;
		public GameObject preloader;
		public UnityEngine.UI.Text preloaderTitle;
		public UnityEngine.UI.Text preloaderText;

		void Awake ()
		{
			_obj = this;
		}

		void Update ()
		{
			if (Input.GetKeyDown (KeyCode.Escape)) {
				OnBackKey ();
			}
		}

		public void ShowPreloader (string title, string text)
		{
			preloaderTitle.text = title;
			preloaderText.text = text;
			preloader.SetActive (true);
		}

		public void HidePreloader ()
		{
			preloader.SetActive (false);
		}

		/// <summary>
		/// The back key calls the back handler of the current screen. A screen with none, or the
		/// empty name while a popup animates, ignores it.
		/// </summary>
		void OnBackKey ()
		{
			UIManager ui = UIManager._obj;
			switch (currentScreen) {
			case "IntroScreen":
				GameManager._obj.ShowExitPopup ();
				break;
			case "ExitPopup":
				GameManager._obj.HideExitPopup ();
				break;
			case "EnterNameScreen":
				// During a fresh login HideEnterNameScreen returns at once, so the back key cannot
				// leave the name screen until a name is submitted.
				RegisterUserScreen._obj.HideEnterNameScreen ();
				break;
			case "ModeSelectScreen":
			case "RuntimeTNC":
				ui.ModeSelectionBack ();
				break;
			case "InAppScreen":
			case "AppInstallScreen":
			case "AppInstallProgressScreen":
			case "RewardSuccessScreen":
				ui.CoinPurchaseBackClicked ();
				break;
			case "WinnerScreen":
				ui.HideOurWinnersClicked ();
				break;
			case "MoreGamesScreen":
				ui.HideMoreGamesList ();
				break;
			case "ForceUpdatePopup":
				ui.OnForceUpdateNoClicked ();
				break;
			case "LeaderboardScreen":
				LeaderboardData._obj.OnBackButton ();
				break;
			case "InstructionScreen":
				InstructionScreen._obj.HideInstruction ();
				break;
			case "PromotionPopup":
				ui.PromotionNoClicked ();
				break;
			// Back during play pauses the game; back again on the pause screen resumes it.
			case "GameScreen":
				GameManager._obj.PauseGame ();
				break;
			case "ConfirmPopup":
				GameManager._obj.HideResetConfirmPopup ();
				break;
			case "PauseScreen":
				GameManager._obj.ResumeGame ();
				break;
			case "GameOverScreen":
				ui.OnMainMenuButton ();
				break;
			}
		}
	}
}
