/*
 * Runs the menu-side user interface as a scene singleton. It shows, hides and animates the title
 * card, terms notice, mode selection, coin shop, app-install reward flow, winners grid, more-games
 * list, update popup, HUD and game-over panels, and it turns button clicks into calls on other
 * singletons. Navigation state is kept in two shared strings on Utility._obj, currentScreen and
 * previousScreen. Each show or hide method updates them so the back handlers can dispatch by name,
 * and during an animation currentScreen is often left blank until the tween completes. Polling
 * uses Invoke and InvokeRepeating by method name, so those method names must stay as they are. A
 * game starts through mode selection, an optional coin charge and runtime terms, then a delayed
 * LetsPlay that raises PlayButtonClicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening.Plugins.Options;

namespace WellaVik.BB
{

    /*
     * Holding All the UI Elements Components
     * And their accessors
     */
    public class UIManager : MonoBehaviour
    {

        //Delay Object for All Tween Animation
        public float delayTime = 0.25f;

        /***
         * UI Elements Public Variables Declaration
         */

        //All the Screens
        [SerializeField] RectTransform titlecard;
        /// <summary>
        /// Each screen below is a RectTransform that is both toggled active and scaled. Child
        /// lookups by name (for example "popup", "ScrollView", "Container") depend on the prefab
        /// hierarchy matching these strings exactly.
        /// </summary>
        [SerializeField] RectTransform updateScreen;
        [SerializeField] RectTransform gameOver;
        [SerializeField] RectTransform modeSelection;
        [SerializeField] RectTransform coinPurchaseScreen;
        [SerializeField] RectTransform moreGameScreen;
        [SerializeField] RectTransform rewardSuccessScreen;
        [SerializeField] RectTransform tnc;
        /// <summary>
        /// True only between ShowTNC and AcceptTNC.
        /// </summary>
        public bool isTncOn = false;

        [SerializeField] RectTransform ourWinnerScreen;

        public GameObject moreGameStripe;
        /// <summary>
        /// Rebuilt from scratch by CreateMoreGameGrid on every call, so it only ever holds the
        /// stripes of the latest build.
        /// </summary>
        List<GameObject> MoreGameStripeArray;

        //Game HUD
        [SerializeField] RectTransform hud;

        //Game Over Texts
        [SerializeField] Text gameOverCurrentScore;
        [SerializeField] Text gameOverBestScore;
        [SerializeField] Text gameOverCoins;
        [SerializeField] Text gameOverEarnCoins;
        /// <summary>
        /// Shop coin label, written by ShowCurrentCoins with the same thousands-separated format as
        /// the other counters.
        /// </summary>
        public Text CoinText;

        //Game HUD Texts
        [SerializeField] Text hudCurrentScore;
        [SerializeField] Text hudBestScore;
        [SerializeField] Text hudCoins;
        [SerializeField] Text modeTitle;
        /// <summary>
        /// Mode title that SetModeTitle actually writes to; it is a TextMesh, not a UI Text.
        /// </summary>
        [SerializeField] TextMesh modeTitleNew;
        [SerializeField] Text hudCurrentTopper;


        //OnClick Delegates
        public Action PlayButtonClicked;
        /// <summary>
        /// These delegates are wired by other scripts. Each call site checks for null first, so an
        /// unassigned handler makes the button do nothing.
        /// </summary>
        public Action ReplayButtonClicked;
        public Action MainMenuButtonClicked;

        /// <summary>
        /// Singleton reference assigned in Awake. Other scripts reach this component through it, so
        /// only one instance should exist in the scene.
        /// </summary>
        public static UIManager _obj;

        /// <summary>
        /// Path of the last PNG written by saveScreenshotToSDCard.
        /// </summary>
        string img_path;


        /// <summary>
        /// AppStripeParent receives the AppStripe prefab clones built by CreateAppListGrid.
        /// </summary>
        public GameObject AppStripeParent;
        public GameObject AppStripe;
        /// <summary>
        /// Replaced with a new list on every CreateAppListGrid call.
        /// </summary>
        List<GameObject> AppStripeArray;
        /// <summary>
        /// Prefab for the small icons on the install-progress panel. Each clone is named after its
        /// package so it can be found and destroyed later.
        /// </summary>
        public GameObject appInstallIcon;

        /// <summary>
        /// WinnerStripe is the prefab cloned into the winners grid. CreateWinnerGrid locates its
        /// container by path under ourWinnerScreen.
        /// </summary>
        public GameObject WinnerStripeParent;
        public GameObject WinnerStripe;
        List<GameObject> WinnerStripeArray;

        /// <summary>
        /// Gate read by ShowOurWinners. HideWinnerList clears it and ShowWinnerClicked sets it
        /// again.
        /// </summary>
        private bool isShowWinnerList = true;

        /// <summary>
        /// The terms notice appears when the stored "ShowTNC" count is a multiple of this value.
        /// With 10, counts 0, 10, 20 and so on show it.
        /// </summary>
        private int tncCounter = 10;

        /// <summary>
        /// Awake runs before any Start, so other scripts can use _obj from their own Start.
        /// </summary>
        void Awake()
        {
            _obj = this;
        }

        // Use this for initialization
        void Start()
        {
            //On Game Start
            //Display Only Title Card/ Hide Rest of UI
            DisplayTitlecard(true);
            // DisplayTitlecard(true) has already run the terms check and may have incremented
            // "ShowTNC". The remaining panels start hidden.
            DisplayGameOver(false);
            DisplayHUD(false);
            HideOurWinnerScreen();

            // This check reads the count after DisplayTitlecard may have changed it. Example: a
            // stored 9 becomes 10 in AcceptTNC, so 10 % 10 is 0 and no polling starts here. A
            // stored 3 becomes 4 and polling starts.
            if(PlayerPrefs.GetInt("ShowTNC") % tncCounter != 0)
            {
                // Polls every 2 seconds, starting at once, until CheckForWinnerList finds enough
                // winners on an eligible screen and cancels itself.
                InvokeRepeating("CheckForWinnerList", 0f, 2f);
            }
        }

        /// <summary>
        /// Clears the gate so later polls or clicks do not reopen the winners screen until
        /// ShowWinnerClicked sets it again.
        /// </summary>
        public void HideWinnerList()
        {
            isShowWinnerList = false;
            HideOurWinnersClicked();
        }

        /// <summary>
        /// A zero-duration scale tween collapses the panel before it is deactivated, so the next
        /// ShowOurWinners starts from a known scale.
        /// </summary>
        public void HideOurWinnerScreen()
        {
            ourWinnerScreen.DOScale(0f, 0f);
            ourWinnerScreen.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns navigation to the screen that was current before ShowOurWinners blanked it.
        /// </summary>
        public void HideOurWinnersClicked()
        {
            // Restores the screen name that ShowOurWinners saved in previousScreen.
            Utility._obj.currentScreen = Utility._obj.previousScreen;

            // From the leaderboard, previousScreen becomes IntroScreen so the leaderboard's back
            // step still lands on the title. In any other case the history is cleared and the
            // banner is hidden.
            if (Utility._obj.previousScreen == "LeaderboardScreen")
            {
                Utility._obj.previousScreen = "IntroScreen";
            }
            else
            {
                Utility._obj.previousScreen = string.Empty;
                ExternalParties._obj.HideBanner();
            }

            HideOurWinnerScreen();
        }

        /// <summary>
        /// Polled by InvokeRepeating and also called directly by ShowWinnerClicked. It opens the
        /// winners screen only when there are enough winners and the user is on a screen that may
        /// be interrupted.
        /// </summary>
        public void CheckForWinnerList()
        {
            // At least two winners are needed. With fewer, nothing happens and polling continues.
            if(ExternalParties._obj.winnerList.Count >= 2)
            {
                // Only the title screen and the leaderboard may be interrupted by the winners
                // popup. Any other current screen, including a blank one during an animation,
                // waits for the next poll.
                if (Utility._obj.currentScreen == "IntroScreen" || Utility._obj.currentScreen == "LeaderboardScreen")
                {
                    // CancelInvoke by name stops every pending repeat of this method, whichever
                    // call started it.
                    if (IsInvoking("CheckForWinnerList"))
                    {
                        CancelInvoke("CheckForWinnerList");
                    }

                    // The grid is built before ShowOurWinners checks its gate, so the grid is
                    // rebuilt even when the show call returns early.
                    CreateWinnerGrid();
                    ShowOurWinners();
                }
            }
        }

        /// <summary>
        /// Rebuilds the winners grid from ExternalParties._obj.winnerList, sizing cells by the
        /// number of winners.
        /// </summary>
        public void CreateWinnerGrid()
        {
            //Clear The List
            WinnerStripeArray = new List<GameObject>();

            // The count is read once, so entries added to winnerList during the loop are not
            // shown.
            int winnersCount = ExternalParties._obj.winnerList.Count;

            // The container is found by path; renaming any of these children breaks the lookup.
            GameObject WinnerListContainer = ourWinnerScreen.Find("ScrollView").Find("Viewport").Find("WinnerList").gameObject;

            //Destroy The Existing Containers
            for (int i = 0; i < WinnerListContainer.transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount does not shrink
                // during this loop and every old child is reached.
                Destroy(WinnerListContainer.transform.GetChild(i).gameObject);
            }

            // Above 10 winners everything is halved. Cells become 160x170 instead of 320x340,
            // spacing becomes 10x10 instead of 20x20, and each photo is scaled by 0.5.
            float scaleDivisionFactor = 1f;
            // Exactly 10 winners keeps full size; 11 switches to half size.
            if (winnersCount > 10)
            {
                scaleDivisionFactor = 0.5f;
            }

            Vector2 cellSize;
            Vector2 spacingSize;

            // Base cell and spacing sizes, before the division factor is applied.
            cellSize = new Vector2(320, 340);
            spacingSize = new Vector2(20f, 20f);

            // The GridLayoutGroup positions the children, so the instantiate position given below
            // has no effect on placement.
            WinnerListContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize.x * scaleDivisionFactor, cellSize.y*scaleDivisionFactor);
            WinnerListContainer.GetComponent<GridLayoutGroup>().spacing = new Vector2(spacingSize.x * scaleDivisionFactor, spacingSize.y * scaleDivisionFactor);

            //Prefab Instantiate
            for (int i = 0; i < winnersCount; i++)
            {
                //Instantiate the winner Stripe prefab
                GameObject winner_stripe = Instantiate(WinnerStripe, new Vector3(0f, 0f, 0f),
                    Quaternion.identity);

                // Reparenting a UI object can change its scale, so the next line restores it to 1.
                winner_stripe.transform.SetParent(WinnerListContainer.transform);

                // Reset to unit scale after reparenting.
                winner_stripe.transform.localScale = new Vector3(1f, 1f, 1f);

                // Indexed names such as "winner_0" and "winner_1" follow list order.
                winner_stripe.name = "winner_" + i;

                //Set the winner stripe handlers
                winner_stripe.transform.Find("photo").GetComponent<RectTransform>().localScale = new Vector3(scaleDivisionFactor, scaleDivisionFactor, scaleDivisionFactor);
                // Photo sprite and caption come from the winner entry with the same index.
                winner_stripe.transform.Find("photo").GetComponent<Image>().sprite = ExternalParties._obj.winnerList[i].WINNER_IMAGE;
                // Caption is name and type in upper case, joined by a comma. For example, name
                // "ana" and type "daily" give "ANA, DAILY".
                winner_stripe.transform.Find("photo").
                            Find("name").
                            Find("winnerName").GetComponent<Text>().text = ExternalParties._obj.winnerList[i].WINNER_NAME.ToUpper() + ", " + ExternalParties._obj.winnerList[i].WINNER_TYPE.ToUpper();

                //Add to the winnerstripe array
                WinnerStripeArray.Add(winner_stripe);
            }
        }

        /// <summary>
        /// Re-enables the gate and runs one check immediately, without waiting for polling.
        /// </summary>
        public void ShowWinnerClicked()
        {
            isShowWinnerList = true;
            CheckForWinnerList();
        }

        /// <summary>
        /// Shows the winners panel with a pop-in of its scroll view. It saves the current screen
        /// for HideOurWinnersClicked to restore.
        /// </summary>
        public void ShowOurWinners()
        {
            // Returns early if the user dismissed the list or the server flag isShowWinners is 0.
            if (!isShowWinnerList || ExternalParties._obj.isShowWinners == 0)
            {
                return;
            }

            // The current screen is saved and then blanked, so back handlers that match screen
            // names ignore input while the panel animates in.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = string.Empty;

            // The panel is activated and set to full scale before its scroll view is animated.
            ourWinnerScreen.gameObject.SetActive(true);
            ourWinnerScreen.DOScale(1f, 0f);

            // The scroll view is collapsed instantly and then grown over 0.25 s with an overshoot
            // ease.
            ourWinnerScreen.Find("ScrollView").GetComponent<RectTransform>().DOScale(0f, 0f);
            // OnComplete runs only when the tween finishes, so "WinnerScreen" is set after the
            // panel is fully visible.
            ourWinnerScreen.Find("ScrollView").GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete(
                delegate ()
                {
                    // Setting the name on completion is what lets the back navigation recognise
                    // this screen.
                    Utility._obj.currentScreen = "WinnerScreen";

                    // The banner is shown only when the outgame banner flag equals 1.
                    if (ExternalParties._obj.isBannerActiveOutgame == 1)
                    {
                        ExternalParties._obj.ShowBanner();
                    }

                }
            );

            // Moves the list back to anchored Y 0 so a reopened list starts from the same position
            // instead of where it was last scrolled.
            ourWinnerScreen.Find("ScrollView").Find("Viewport").Find("WinnerList").GetComponent<RectTransform>().DOAnchorPosY(0f, 0f, false);
        }

        /// <summary>
        /// Opens the terms notice panel and fills its first paragraph in code.
        /// </summary>
        public void ShowTNC()
        {
            // Marks the notice as open until AcceptTNC runs.
            isTncOn = true;
            tnc.gameObject.SetActive(true);

            // Restores full scale, because HideTNC collapses the panel to 0.
            tnc.DOScale(1f, 0f);

            string tncBody1 = "APPLE & GOOGLE PLAY IS NOT INVOLVED DIRECTLY OR INDIRECTLY IN ANY MANNER OF THIS GAME CONTEST. THIS GAME CONTEST IS WHOLLY OWNED, PROMOTED AND SPONSORED BY WELLAVIK PVT. LTD.";
            tncBody1 = "GOOGLE PLAY IS NOT INVOLVED DIRECTLY OR INDIRECTLY IN ANY MANNER OF THIS GAME CONTEST. THIS GAME CONTEST IS WHOLLY OWNED, PROMOTED AND SPONSORED BY WELLAVIK PVT. LTD.";

            // tncBody1 holds its second assigned string at this point, and that string is what the
            // label shows.
            tnc.Find("point1").Find("noteBody1").GetComponent<Text>().text = tncBody1;

            // Resets the notice's scroll content to anchored Y 0 each time the notice opens.
            tnc.Find("ScrollView").Find("Viewport").Find("Content").GetComponent<RectTransform>().DOAnchorPosY(0f, 0f, false);
        }

        /// <summary>
        /// Closes the notice and starts winner polling after a 1 s delay, repeating every 2 s.
        /// </summary>
        public void AcceptTNC()
        {
            isTncOn = false;

            // GetInt returns 0 for a missing key, so the first acceptance stores 1.
            // DisplayTitlecard's else branch also calls this method, so the count advances on
            // every title card display that skips the notice.
            PlayerPrefs.SetInt("ShowTNC", PlayerPrefs.GetInt("ShowTNC") + 1);
            HideTNC();

            // InvokeRepeating queues another repeat every time this runs. CheckForWinnerList's
            // CancelInvoke stops all of them together.
            InvokeRepeating("CheckForWinnerList", 1f, 2f);
        }

        /// <summary>
        /// Collapses the notice and deactivates it. The zero-duration tween keeps the scale at 0
        /// for the next ShowTNC.
        /// </summary>
        public void HideTNC()
        {
            tnc.DOScale(0f, 0f);
            tnc.gameObject.SetActive(false);
        }

        /*Display only Titlecard UI*/
        public void DisplayTitlecard(bool isShown)
        {
            // The notice is hidden first so only the branch below decides whether it is visible.
            HideTNC();

            // Example: counts 0, 10 or 20 show the notice. A count of 7 goes through AcceptTNC and
            // becomes 8.
            if (PlayerPrefs.GetInt("ShowTNC") % tncCounter == 0)
            {
                ShowTNC();
            }
            else
            {
                // This call also starts winner polling and increments the stored count.
                AcceptTNC();
            }

            // Whether the title card is being shown or hidden, the shop, more-games and update
            // panels are closed and their inner parts collapsed to scale 0.
            coinPurchaseScreen.gameObject.SetActive(false);

            moreGameScreen.gameObject.SetActive(false);
            moreGameScreen.DOScale(0f, 0f);
            moreGameScreen.Find("ScrollView").DOScale(0f, 0f);

            // The update panel and its popup are both zeroed, so OnPlayButton's zero-duration
            // restore followed by the popup tween behaves the same each time.
            updateScreen.DOScale(0f, 0f);
            updateScreen.Find("popup").DOScale(0f, 0f);
            updateScreen.gameObject.SetActive(false);

            // True means returning to the title; false means leaving it to start a game (called
            // from TNC_AcceptedAndPlay).
            if (isShown)
            {
                // Flag read elsewhere to know the title is open.
                ExternalParties._obj.isTitleScreenOpen = true;
                SoundManager._obj.StopAllSounds();
                SoundManager._obj.PlayIntroSound();
                // On a fresh login currentScreen is left as it is, so whatever screen the login
                // flow set is kept.
                if(!GameManager._obj.isFreshLogin)
                {
                    Utility._obj.currentScreen = "IntroScreen";
                }
                // The sound toggle button on the title card becomes the button that SoundManager
                // updates, and toggleSoundButton refreshes it.
                SoundManager._obj.soundHandler = GameManager._obj.IntroSndButton;
                SoundManager._obj.toggleSoundButton();

                // Shows the stored user name on the title card; the false branch hides it.
                RegisterUserScreen._obj.ShowUserName(true);

                // May open the in-game promotion that PromotionYesClicked and PromotionNoClicked
                // later close.
                InGamePromotion._obj.CheckForGamePromotion();

                // Banner rule with the flag at 1: hidden on the title screen, shown on any other
                // current screen. With the flag at 0 it is hidden. Any other value leaves the
                // banner unchanged.
                if (ExternalParties._obj.isBannerActiveOutgame == 1)
                {
                    // currentScreen can differ from IntroScreen here only when the fresh-login
                    // branch above skipped setting it.
                    if(Utility._obj.currentScreen == "IntroScreen")
                    {
                        ExternalParties._obj.HideBanner();
                    }
                    else
                    {
                        ExternalParties._obj.ShowBanner();
                    }
                }
                else if (ExternalParties._obj.isBannerActiveOutgame == 0)
                {
                    ExternalParties._obj.HideBanner();
                }

                // updateShown limits the native update alert to once per session, even if the
                // title card opens many times.
                if (!GameManager._obj.updateShown && (ExternalParties._obj.isNewVersionAvailable && ExternalParties._obj.isUpdatePopupOn == 1))
                {
                    GameManager._obj.updateShown = true;
                    // Native Android alert with two buttons. Its result is not handled in this
                    // method.
                    EtceteraAndroid.showAlert("Update Available", ExternalParties._obj.introUpdateText, "Update", "Not Now");
                }
            }
            else
            {
                // The intro sound stops and the user name is hidden while leaving the title for
                // gameplay.
                ExternalParties._obj.isTitleScreenOpen = false;
                SoundManager._obj.StopIntroSound();

                RegisterUserScreen._obj.ShowUserName(false);

                // Because a game is starting, currentScreen is usually not IntroScreen here, so
                // this branch normally shows the banner.
                if(Utility._obj.currentScreen == "IntroScreen")
                {
                    ExternalParties._obj.HideBanner();
                }
                else
                {
                    ExternalParties._obj.ShowBanner();
                }
            }

            // The quick variant hides mode selection with a zero-length tween. Its completion
            // still deactivates the panel and hides the banner, after the banner decisions made
            // above.
            HideModeSelectionScreen(true);

            // The title card's active state is set last, after every other panel has been
            // adjusted.
            titlecard.gameObject.SetActive(isShown);
        }

        /// <summary>
        /// Opens mode selection and grows its button group, scaled to 0.95 on an infinity display
        /// and 1 otherwise.
        /// </summary>
        public void ShowModeSelectionScreen()
        {
            // Refreshes the intro checkpoint text before the buttons appear.
            GameManager._obj.ShowIntroCheckPointText();

            // The runtime terms overlay inside mode selection starts collapsed, and only
            // ShowRuntime_TNC expands it.
            modeSelection.Find("RuntimeTNC").gameObject.transform.DOScale(0f, 0f);

            modeSelection.gameObject.SetActive(true);

            // The title screen name is saved so HideModeSelectionScreen can return to it.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = "ModeSelectScreen";

            // Once the grow animation completes, the banner is shown if the outgame flag is 1 and
            // hidden otherwise.
            modeSelection.Find("BtnCollection").gameObject.transform.DOScale(ExternalParties._obj._isInfinityDisplay ? 0.95f : 1f, 0.25f).SetEase(Ease.OutBack).OnComplete(
            delegate
            {
                if (ExternalParties._obj.isBannerActiveOutgame == 1)
                {
                    ExternalParties._obj.ShowBanner();
                }
                else
                {
                    ExternalParties._obj.HideBanner();
                }
            }
        );
        }

        /// <summary>
        /// Back handler for mode selection. From the runtime terms overlay it returns only to mode
        /// selection; from mode selection itself it goes back to the title.
        /// </summary>
        public void ModeSelectionBack()
        {
            // Any other current screen is ignored, including a blank one.
            if (Utility._obj.currentScreen == "ModeSelectScreen")
            {
                HideModeSelectionScreen(false);
            }
            else if (Utility._obj.currentScreen == "RuntimeTNC")
            {
                // The screen name is set before the overlay collapses, so another back press
                // closes mode selection itself.
                Utility._obj.currentScreen = "ModeSelectScreen";
                HideRuntime_TNC();
            }
        }

        /// <summary>
        /// isQuick gives a 0 s tween (used when DisplayTitlecard resets the UI) instead of the 0.25
        /// s animated close.
        /// </summary>
        public void HideModeSelectionScreen(bool isQuick)
        {
            // Both branches leave currentScreen as IntroScreen; only the first one also clears
            // previousScreen.
            if (Utility._obj.previousScreen == "IntroScreen")
            {
                Utility._obj.currentScreen = Utility._obj.previousScreen;
                Utility._obj.previousScreen = string.Empty;
            }
            else
            {
                Utility._obj.currentScreen = "IntroScreen";
            }

            // The panel is deactivated and the banner hidden in OnComplete, so with a 0.25 s
            // duration the panel stays active until the shrink ends.
            modeSelection.Find("BtnCollection").gameObject.transform.DOScale(0f, isQuick ? 0f : 0.25f).SetEase(Ease.InBack).
              OnComplete(delegate ()
              {
                  modeSelection.gameObject.SetActive(false);
                  ExternalParties._obj.HideBanner();
              });
        }

        /*Display only Gameover UI*/
        public void DisplayGameOver(bool isShown)
        {
            // Activates or deactivates the panel first. The rest runs only when showing it.
            gameOver.gameObject.SetActive(isShown);

            if (isShown)
            {
                // Lets the leaderboard open after game over.
                GameManager._obj.showLeaderBoard = true;

                SoundManager._obj.PlayIntroSound();

                Utility._obj.currentScreen = "GameOverScreen";
                Utility._obj.previousScreen = string.Empty;

                // Score submission starts every time the game-over screen is shown.
                LeaderboardData._obj.DJ_SubmitScore();
            }
        }

        //General Function to Display HUD */
        public void DisplayHUD(bool isShown)
        {
            hud.gameObject.SetActive(isShown);
        }

        /// <summary>
        /// Repositions and rescales the first three HUD children. It relies on child order: 0 left,
        /// 1 middle, 2 right.
        /// </summary>
        public void ResizeHUD()
        {
            // GetChild by index breaks if the HUD children are reordered.
            var hud_LB = hud.GetChild(0).GetComponent<RectTransform>();
            var hud_BB = hud.GetChild(1).GetComponent<RectTransform>();
            var hud_CB = hud.GetChild(2).GetComponent<RectTransform>();

            // Off iPad only the Y offsets change: -125/-110/-125 on an infinity display,
            // -80/-65/-80 otherwise. All three children are also scaled to 0.8.
            if (!ExternalParties._obj.iPad)
            {
                // The left and right items sit 15 units lower than the middle one in both layouts.
                hud_LB.anchoredPosition = new Vector2(hud_LB.anchoredPosition.x, ExternalParties._obj._isInfinityDisplay ? -125 : -80);
                hud_BB.anchoredPosition = new Vector2(hud_BB.anchoredPosition.x, ExternalParties._obj._isInfinityDisplay ? -110 : -65);
                hud_CB.anchoredPosition = new Vector2(hud_CB.anchoredPosition.x, ExternalParties._obj._isInfinityDisplay ? -125 : -80);

                // Shrinks all three HUD items to 80% on non-iPad layouts.
                float scaleFactor = 0.8f;

                hud_LB.localScale = new Vector2(scaleFactor, scaleFactor);
                hud_BB.localScale = new Vector2(scaleFactor, scaleFactor);
                hud_CB.localScale = new Vector2(scaleFactor, scaleFactor);
            }
            else
            {
                // On iPad the side items move to X -220 and +220 and scale is untouched. The
                // middle line reassigns the position it already has.
                hud_LB.anchoredPosition = new Vector2(-220, hud_LB.anchoredPosition.y);
                hud_BB.anchoredPosition = new Vector2(hud_BB.anchoredPosition.x, hud_BB.anchoredPosition.y);
                hud_CB.anchoredPosition = new Vector2(220, hud_CB.anchoredPosition.y);
            }
        }

        //General function to Set GameOver Bestscore
        public void SetGameOverBestScore(int score)
        {
            // The "#,###0" format always prints at least one digit and groups thousands. Example:
            // 1234567 gives "BEST : 1,234,567" and 0 gives "BEST : 0". The separator follows the
            // current culture.
            gameOverBestScore.text = "BEST : " + String.Format("{0:#,###0}", score);
        }

        //General function to Set GameOver Current score
        public void SetGameOverCurrentScore(int score)
        {
            // Same grouping format as the other counters, with no prefix.
            gameOverCurrentScore.text = String.Format("{0:#,###0}", score);
        }

        //General function to Set GameOver Coins
        public void SetGameOverCoins(int coins)
        {
            // Coin total shown on the game-over panel, grouped like the other counters.
            gameOverCoins.text = String.Format("{0:#,###0}", coins);
        }

        /// <summary>
        /// Example: 2500 gives "WIN 2,500".
        /// </summary>
        public void SetGameOverEarnCoins(int earnCoins)
        {
            gameOverEarnCoins.text = "WIN " + String.Format("{0:#,###0}", earnCoins);
        }

        //General function to Set HUD Bestscore
        public void SetHUDBestScore(int score)
        {
            // HUD best score, grouped like the other counters.
            hudBestScore.text = String.Format("{0:#,###0}", score);
        }

        //General function to Set HUD Current score
        public void SetHUDCurrentScore(int score)
        {
            // HUD current score, grouped like the other counters.
            hudCurrentScore.text = String.Format("{0:#,###0}", score);
        }

        //General function to Set HUD Coins
        public void SetHUDCoins(int coins)
        {
            // HUD coin count, grouped like the other counters.
            hudCoins.text = String.Format("{0:#,###0}", coins);
        }

        //General function to Set HUD currentTopper
        public void SetHUDCurrentTopper(bool isYou)
        {
            // The label is reactivated on each call, because HideHUDCurrentTopper deactivates it.
            if (!hudCurrentTopper.transform.gameObject.activeSelf)
            {
                hudCurrentTopper.transform.gameObject.SetActive(true);
            }

            // When the player is the topper, a fixed text and the crown icon are shown. Otherwise
            // the topper's score is shown without the crown.
            if (isYou)
            {
                hudCurrentTopper.text = "CURRENT TOPPER : YOU";
                hudCurrentTopper.transform.Find("crown").gameObject.SetActive(true);
            }
            else
            {
                // t_score is a string parsed as a double before formatting. "12345" gives "CURRENT
                // TOPPER : 12,345". double.Parse throws a FormatException on text that is not
                // numeric.
                hudCurrentTopper.text = "CURRENT TOPPER : " + String.Format("{0:#,###0}", double.Parse(GameManager._obj._topper.t_score));
                hudCurrentTopper.transform.Find("crown").gameObject.SetActive(false);
            }
        }

        //General function to Hide HUD currentTopper
        public void HideHUDCurrentTopper()
        {
            // Hides only the label object; its crown child is hidden along with it.
            hudCurrentTopper.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Text and colour both come from arrays indexed by the selected mode, so both arrays need
        /// an entry for every mode index.
        /// </summary>
        public void SetModeTitle()
        {
            // The lookup fetches the same TextMesh that modeTitleNew already references.
            modeTitleNew.GetComponent<TextMesh>().text = Utility._obj.modeTitle[Utility._obj.modeSelected];
            modeTitleNew.color = Utility._obj.modeColor[Utility._obj.modeSelected];
        }

        /// <summary>
        /// Returns false without reading any coin balance.
        /// </summary>
        public bool IsEnoughCoins()
        {
            return false;
        }

        /// <summary>
        /// Sets GameManager's doCharge and coinChargeValue from the selected mode. Mode 0 is free.
        /// Modes 1 and 2 are free when their saved game flag is 1, and otherwise cost
        /// coinCharges[mode]. Any other mode index leaves both fields as they were.
        /// </summary>
        public void SetCoinsForSelectedMode()
        {
            // Mode 0 never charges.
            if (Utility._obj.modeSelected == 0)
            {
                GameManager._obj.doCharge = false;
                GameManager._obj.coinChargeValue = 0;
            }
            else if (Utility._obj.modeSelected == 1)
            {
                // A saved game in slot 1 is resumed without a charge.
                if (PlayerPrefs.GetInt("IsSavedGameAvailable_1") == 1)
                {
                    GameManager._obj.doCharge = false;
                    GameManager._obj.coinChargeValue = 0;
                }
                else
                {
                    GameManager._obj.doCharge = true;
                    // The charge is read from coinCharges at the selected mode's index.
                    GameManager._obj.coinChargeValue = GameManager._obj.coinCharges[Utility._obj.modeSelected];
                }
            }
            else if (Utility._obj.modeSelected == 2)
            {
                if (PlayerPrefs.GetInt("IsSavedGameAvailable_2") == 1)
                {
                    GameManager._obj.doCharge = false;
                    GameManager._obj.coinChargeValue = 0;
                }
                else
                {
                    GameManager._obj.doCharge = true;
                    GameManager._obj.coinChargeValue = GameManager._obj.coinCharges[Utility._obj.modeSelected];
                }
            }
        }

        /// <summary>
        /// Refreshes the shop coin label from Utils.GetCoins().
        /// </summary>
        public void ShowCurrentCoins()
        {
            // Grouped like the other counters; for example 15000 gives "15,000".
            CoinText.GetComponent<Text>().text = String.Format("{0:#,###0}", Utils.GetCoins());
        }

        /// <summary>
        /// Entry point for a mode button. It stores the mode, works out the charge, then routes to
        /// the shop, the runtime terms, or straight to play.
        /// </summary>
        public void OnModeClicked(int _mode)
        {
            Utility._obj.modeSelected = _mode;

            // doCharge and coinChargeValue must be computed before the checks below read them.
            SetCoinsForSelectedMode();

            // Paid path: if the charge exceeds the coins, the shop opens. Example: charge 500 with
            // 300 coins opens the shop; 500 with 500 coins goes to the terms. A free mode skips
            // both the terms and the balance check.
            if (GameManager._obj.doCharge)
            {
                // The comparison is strict, so a balance exactly equal to the charge is enough.
                if (GameManager._obj.coinChargeValue > (Utils.GetCoins()))
                {
                    //Show Message Popup
                    ExternalParties._obj.ShowToastMessage("No Enough Coins");

                    //Do Coin Purchase Now
                    ShowCoinPurchase();
                }
                else
                {
                    // Paid modes need the runtime terms accepted before play.
                    ShowRuntime_TNC();
                }
            }
            else
            {
                // Free modes start at once. The deduction inside it subtracts 0.
                TNC_AcceptedAndPlay();
            }
        }

        /// <summary>
        /// Expands the runtime terms overlay and sets currentScreen to "RuntimeTNC", which
        /// ModeSelectionBack recognises.
        /// </summary>
        private void ShowRuntime_TNC()
        {
            // The rule panel is scaled to 0.95 on an infinity display and 1 otherwise, matching
            // the button group.
            modeSelection.Find("RuntimeTNC").Find("winnerRule").transform.DOScale(ExternalParties._obj._isInfinityDisplay ? 0.95f : 1f, 0f);
            modeSelection.Find("RuntimeTNC").transform.DOScale(1f, 0f);
            // The checkbox is cleared on every opening, so terms must be ticked again for each
            // paid start.
            modeSelection.Find("RuntimeTNC").Find("tnc").Find("Toggle").GetComponent<Toggle>().isOn = false;
            // The mode-selection name is saved before switching to the overlay's name.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = "RuntimeTNC";
        }

        /// <summary>
        /// Collapses the overlay with a zero-length tween. It does not change currentScreen;
        /// callers do that.
        /// </summary>
        private void HideRuntime_TNC()
        {
            modeSelection.Find("RuntimeTNC").gameObject.transform.DOScale(0f, 0f);
        }

        /// <summary>
        /// Starts a game after the terms are accepted, or directly for free modes. The order is:
        /// collapse the overlay, show the preloader, deduct coins, schedule LetsPlay, close the
        /// title UI.
        /// </summary>
        public void TNC_AcceptedAndPlay()
        {
            // Collapses the runtime terms overlay before play starts.
            HideRuntime_TNC();

            // LetsPlay hides this preloader 0.25 s later.
            Utility._obj.ShowPreloader("Brick Breaker King", "Please Wait, Loading Game...");
            // Coins are deducted here, before play begins. For free modes coinChargeValue is 0, so
            // the balance is unchanged.
            Utils.AddCoins(-1 * GameManager._obj.coinChargeValue);

            // Invoke by name: LetsPlay must keep that exact name.
            Invoke("LetsPlay", 0.25f);
            // Called after the Invoke is scheduled. It hides the title card and mode selection and
            // stops the intro sound before LetsPlay runs.
            DisplayTitlecard(false);
        }

        /// <summary>
        /// Keeps the runtime terms play button enabled only while the box is ticked. Unticking it
        /// also shows a reminder toast.
        /// </summary>
        public void OnCheckBoxClicked(Toggle _toggle)
        {
            // Clearing the box disables play again.
            if (!_toggle.isOn)
            {
                ExternalParties._obj.ShowToastMessage("Please Accept Terms & Condition...");
                // Button is found by name inside the RuntimeTNC overlay.
                modeSelection.Find("RuntimeTNC").Find("playBtn").GetComponent<Button>().interactable = false;
            }
            else
            {
                modeSelection.Find("RuntimeTNC").Find("playBtn").GetComponent<Button>().interactable = true;
            }
        }

        /// <summary>
        /// Opens the terms link provided by ExternalParties.
        /// </summary>
        public void OnTNC_Clicked()
        {
            Application.OpenURL(ExternalParties._obj.tncLink);
        }

        /// <summary>
        /// Opens the social page link provided by ExternalParties.
        /// </summary>
        public void OnFBClicked()
        {
            Application.OpenURL(ExternalParties._obj.fbPageLink);
        }

        /// <summary>
        /// Has no body, so the button it is bound to does nothing.
        /// </summary>
        public void OnFBShareLB()
        {
          
        }

        /// <summary>
        /// Shares a screenshot with the leaderboard text and logs the share.
        /// </summary>
        public void OnAllShareLB()
        {
            OnShareGameClicked("lb");
            ExternalParties._obj.LogEvents("On Leaderboard Share");
        }

        /// <summary>
        /// Adjusts which shop items are visible from purchase flags and the install-promotion
        /// settings.
        /// </summary>
        public void RefreshMoreCoinScreen()
        {
            // After an ads-free purchase (either flag at 1) the ads-free button and stripe 7 are
            // hidden, stripe 6 is shown and the banner is removed.
            if (PlayerPrefs.GetInt("IsAdsFree") == 1 || PlayerPrefs.GetInt("IsCoinsAndAdsFree") == 1)
            {
                coinPurchaseScreen.Find("Container").Find("adsFreeBtn").gameObject.SetActive(false);
                coinPurchaseScreen.Find("Container").Find("coinStripes").Find("purchaseStripe_7").gameObject.SetActive(false);
                coinPurchaseScreen.Find("Container").Find("coinStripes").Find("purchaseStripe_6").gameObject.SetActive(true);
                ExternalParties._obj.HideBanner();
            }

            // Stripe 9 (earn coins by installing apps) is shown only when the promotion flag is 1
            // and the server listed at least one app.
            if(ExternalParties._obj.isInstallAppPromotionOn == 1 && ExternalParties._obj.serverAppsCount > 0)
            {
                coinPurchaseScreen.transform.Find("Container").Find("coinStripes").Find("purchaseStripe_9").gameObject.SetActive(true);
            }
            else
            {
                coinPurchaseScreen.transform.Find("Container").Find("coinStripes").Find("purchaseStripe_9").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Back handler for the shop and its sub-screens. It closes only the layer named by
        /// currentScreen, so a blank name during an animation does nothing.
        /// </summary>
        public void CoinPurchaseBackClicked()
        {
            // Each branch undoes the matching Show method: InAppScreen, AppInstallScreen,
            // AppInstallProgressScreen, RewardSuccessScreen.
            if (Utility._obj.currentScreen == "InAppScreen")
            {
                HideCoinPurchase();
            }
            else if (Utility._obj.currentScreen == "AppInstallScreen")
            {
                HideAppInstallScreen();
            }
            else if (Utility._obj.currentScreen == "AppInstallProgressScreen")
            {
                HideAppInstallProgressScreen();
            }
            else if (Utility._obj.currentScreen == "RewardSuccessScreen")
            {
                HideRewardSuccessfulPopup();
            }
        }

        /// <summary>
        /// Opens the shop. It resets every sub-layer to hidden or collapsed, then grows the item
        /// container.
        /// </summary>
        public void ShowCoinPurchase()
        {
            // The previous screen is saved; HideCoinPurchase chooses its return screen separately.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = "InAppScreen";

            // Item visibility is updated before the panel becomes visible.
            RefreshMoreCoinScreen();
            // The container is zeroed before activation so the grow animation starts from nothing.
            coinPurchaseScreen.Find("Container").DOScale(0f, 0f);
            coinPurchaseScreen.gameObject.SetActive(true);
            // Closes the app-install and reward sub-layers left from any earlier visit.
            coinPurchaseScreen.Find("AppInstallScreen").gameObject.SetActive(false);
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").transform.DOScale(0f, 0f);
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").transform.DOScale(0f, 0f);
            coinPurchaseScreen.Find("RewardSuccessScreen").transform.DOScale(0f, 0f);

            // Grows to 0.95 on an infinity display and 1 otherwise. The completion callback is
            // empty.
            coinPurchaseScreen.Find("Container").DOScale(ExternalParties._obj._isInfinityDisplay ? 0.95f : 1f, 0.25f).SetEase(Ease.OutBack).OnComplete
                (
                delegate
                {

                }
            );
        }

        /// <summary>
        /// Closes the shop. The return screen depends on whether game over is showing, not on
        /// previousScreen.
        /// </summary>
        public void HideCoinPurchase()
        {
            // With game over shown the shop returns to game over; otherwise it returns to mode
            // selection.
            if(GameManager._obj.isGameOverShown)
            {
                Utility._obj.currentScreen = "GameOverScreen";
            }
            else
            {
                Utility._obj.currentScreen = "ModeSelectScreen";
            }

            
            // History is cleared so a later back press does not jump to an older screen.
            Utility._obj.previousScreen = string.Empty;

            // The panel stays active until the 0.25 s shrink finishes.
            coinPurchaseScreen.Find("Container").DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete
                (
                delegate
                {
                    coinPurchaseScreen.gameObject.SetActive(false);
                }
            );
        }

        /// <summary>
        /// Shop item handler keyed by item number: 8 plays a rewarded video, 9 opens the
        /// app-install list, 0 to 7 buy the store product at that index in skuList. Any number
        /// above 9 does nothing.
        /// </summary>
        public void OnCoinPackClicked(int _coinPack)
        {
            // Presses made with more than one finger down are ignored.
            if (Input.touchCount > 1)
                return;
            // Every item needs a connection; without one a toast is shown and nothing else
            // happens.
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            // Number 8 is checked before the range test, so it never reaches the purchase branch.
            if (_coinPack == 8)
            {
                ExternalParties._obj.LogEvents("On Video Ads Clicked");
                ExternalParties._obj.ShowVideoAd();
            }
            else if(_coinPack == 9)
            {
                // Opens the install list of apps not yet installed.
                ShowAppInstallScreen();
            }
            else if (_coinPack <= 7)
                IABController._instance.PurchaseProduct(IABController._instance.skuList[_coinPack]._id);

        }

        /// <summary>
        /// Opens the app-install list over the shop. The list is rebuilt on each opening, so apps
        /// installed meanwhile drop out.
        /// </summary>
        public void ShowAppInstallScreen()
        {
            // Saves "InAppScreen" so HideAppInstallScreen can swap it back.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = "AppInstallScreen";

            // Built before the panel becomes visible.
            CreateAppListGrid();

            coinPurchaseScreen.Find("AppInstallScreen").gameObject.SetActive(true);
            coinPurchaseScreen.Find("AppInstallScreen").DOScale(1f, 0f);

            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").gameObject.SetActive(true);
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").transform.DOScale(1f, 0f);
            // The list is collapsed and the progress panel hidden before the list grows.
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").Find("AppList").transform.DOScale(0f, 0f);
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").transform.DOScale(0f, 0f);

            // Grows the list over 0.25 s with an overshoot ease. The completion callback is empty.
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").Find("AppList").transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete
                (
                delegate
                {

                }
            );
        }

        /// <summary>
        /// Swaps currentScreen and previousScreen. Example: previous "InAppScreen" and current
        /// "AppInstallScreen" become current "InAppScreen" and previous "AppInstallScreen".
        /// </summary>
        public void HideAppInstallScreen()
        {
            // A temporary variable holds the old previous name during the swap.
            string modalHolder = Utility._obj.previousScreen;
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = modalHolder;

            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").Find("AppList").transform.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete
                (
                delegate
                {
                    coinPurchaseScreen.Find("AppInstallScreen").DOScale(0f, 0f);
                    coinPurchaseScreen.Find("AppInstallScreen").gameObject.SetActive(false);
                }
            );
        }

        /// <summary>
        /// Returns whatever the native plugin reports for the package name.
        /// </summary>
        public bool IsAppInstalled(string _pkg)
        {
            return AndroidNativeFunctions.isInstalledApp(_pkg);
        }

        /// <summary>
        /// Rebuilds the install-offer list from ExternalParties' server app list. Apps already on
        /// the device are left out.
        /// </summary>
        public void CreateAppListGrid()
        {
            // serverAppsCount, not the list's own Count, sets the loop bound, so it must not
            // exceed serverAppsList's size.
            int appCount = ExternalParties._obj.serverAppsCount;

            //Clear The List
            AppStripeArray = new System.Collections.Generic.List<GameObject>();

            //Destroy The Existing Containers
            for (int i = 0; i < AppStripeParent.transform.childCount; i++)
            {
                // Deferred destruction keeps childCount stable while the old stripes are removed.
                Destroy(AppStripeParent.transform.GetChild(i).gameObject);
            }

            //Prefab Instantiate
            for (int i = 0; i < appCount; i++)
            {
                // Only apps the plugin reports as not installed get a stripe, so stripe order and
                // list indexes can differ.
                if (!IsAppInstalled(ExternalParties._obj.serverAppsList[i].PACKAGE_NAME))
                {
                    //Instantiate the app stripe prefab
                    GameObject app_stripe = Instantiate(AppStripe, new Vector3(0f, 0f, 0f),
                        Quaternion.identity);

                    // Reparented under the list parent. The scale reset follows because
                    // reparenting can change scale.
                    app_stripe.transform.SetParent(AppStripeParent.transform);
                            
                    app_stripe.transform.localScale = new Vector3(1f, 1f, 1f);

                    //Set the name, coin reward and icon
                    app_stripe.transform.Find("content").Find("title").GetComponent<Text>().text =
                        ExternalParties._obj.serverAppsList[i].APP_NAME;

                    // The reward is a string from the server, parsed as a double for grouping. For
                    // example "1000" shows as "1,000".
                    app_stripe.transform.Find("content").Find("coinImage").Find("coins").GetComponent<Text>().text =
                        string.Format("{0:#,###0}", double.Parse(ExternalParties._obj.installAppCoinReward));

                    app_stripe.transform.Find("icon").Find("img").GetComponent<Image>().sprite =
                    ExternalParties._obj.serverAppsList[i].APP_ICON;

                    // The stripe stores the package name, which AppInstallClicked reads back from
                    // the selected button's parent.
                    app_stripe.GetComponent<AppStripeDetails>()._packageID = ExternalParties._obj.serverAppsList[i].PACKAGE_NAME;
                    // The full-list index i is stored as text, so it still points into
                    // serverAppsList when earlier apps were skipped.
                    app_stripe.GetComponent<AppStripeDetails>()._appIndex = i.ToString();

                    // The lambda captures app_stripe, which is declared inside the loop, so each
                    // button reads its own stripe's index.
                    app_stripe.transform.Find("installBtn").GetComponent<Button>().onClick.AddListener(
                    () =>
                    {
                        AppInstallClicked(int.Parse(app_stripe.GetComponent<AppStripeDetails>()._appIndex));
                    });

                    // The icon is also clickable and runs the same handler.
                    app_stripe.transform.Find("icon").GetComponent<Button>().onClick.AddListener(
                    () =>
                    {
                        AppInstallClicked(int.Parse(app_stripe.GetComponent<AppStripeDetails>()._appIndex));
                    });

                    //Add to the aapstripe array
                    AppStripeArray.Add(app_stripe);
                }
            }
        }

        /// <summary>
        /// Opens the store page for the tapped app and shows the progress panel that waits for the
        /// install.
        /// </summary>
        private void AppInstallClicked(int _appIndex)
        {
            // The package comes from the EventSystem's selected object. Its parent must be the
            // stripe, which holds for both installBtn and icon as direct stripe children.
            string _packageID = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<AppStripeDetails>()._packageID;
            
            //Open The App Page On Google Play
            AndroidNativeFunctions.OpenGooglePlay(_packageID);

            //Show The Installing Progress Screen
            ShowAppInstallProgressScreen(_appIndex);
        }

        /// <summary>
        /// Switches to the install-progress panel, records the package as pending and starts
        /// once-per-second install checks.
        /// </summary>
        public void ShowAppInstallProgressScreen(int _appIndex)
        {
            // Saves the list screen name before switching to the progress screen name.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = "AppInstallProgressScreen";

            // The progress panel is activated and expanded at once.
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").gameObject.SetActive(true);
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").DOScale(1f, 0f);

            // A package already waiting is not added or given a second icon, so repeated taps on
            // one app do not duplicate it.
            if (!GameManager._obj.appInstallList.Contains(ExternalParties._obj.serverAppsList[_appIndex].PACKAGE_NAME))
            {
                // CheckIsAppInstalled walks appInstallList and removes entries once they are
                // rewarded.
                GameManager._obj.appInstallList.Add(ExternalParties._obj.serverAppsList[_appIndex].PACKAGE_NAME);

                // Container for pending-app icons, found by path.
                GameObject AppInstallIconContainer = coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("appIconList").Find("InstallAppIconScroller").Find("Viewport").Find("Content").gameObject;

                GameObject instApp = Instantiate(appInstallIcon, new Vector3(0f, 0f, 0f),
                        Quaternion.identity);

                // Named by package so CheckIsAppInstalled can find it with Find(installedPkg) and
                // destroy it.
                instApp.name = ExternalParties._obj.serverAppsList[_appIndex].PACKAGE_NAME;

                instApp.GetComponent<Image>().sprite = ExternalParties._obj.serverAppsList[_appIndex].APP_ICON;

                instApp.transform.SetParent(AppInstallIconContainer.transform);

                instApp.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // The list screen is collapsed. It is deactivated in OnComplete together with its
            // inner list.
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").transform.DOScale(0f, 0f).OnComplete
                (
                delegate
                {
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").Find("AppList").transform.DOScale(0f, 0f);
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppListScreen").gameObject.SetActive(false);
                }
            );


            // Only one polling loop runs. Tapping further apps while it runs just adds to
            // appInstallList.
            if (!IsInvoking("CheckIsAppInstalled"))
            {
                // Polls every second starting now. Each tick also advances the dot animation and
                // the timeout counter.
                InvokeRepeating("CheckIsAppInstalled", 0f, 1f);
            }
        }

        /// <summary>
        /// Hides the progress panel and the whole install layer, returning the shop's back handling
        /// to InAppScreen.
        /// </summary>
        public void HideAppInstallProgressScreen()
        {
            // Pending installs are kept, so reopening can resume them.
            Utility._obj.currentScreen = "InAppScreen";

            coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").transform.DOScale(0f, 0f);
            coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").gameObject.SetActive(false);

            // Deactivates the parent app-install layer along with the progress panel.
            coinPurchaseScreen.Find("AppInstallScreen").gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs once a second while installs are pending. It animates the status text, checks
        /// whether a pending package is now installed, pays the reward, and stops on an empty list
        /// or a timeout.
        /// </summary>
        private void CheckIsAppInstalled()
        {
            // Shared counter that drives both the dot animation and the timeout.
            GameManager._obj.dotCounter += 1;

            string installingText = "INSTALLING APP";

            // Plural wording once two or more apps are pending.
            if (GameManager._obj.appInstallList.Count > 1)
            {
                installingText = "INSTALLING APPS";
            }

            // (dotCounter - 1) % 5 + 1 cycles 1 to 5 as the counter rises. Example: dotCounter 7
            // gives 6 % 5 + 1 = 2, so two dots are shown.
            switch ((GameManager._obj.dotCounter - 1) % 5 + 1)
            {
                case 1:
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("installingAppText").GetComponent<Text>().text = installingText + ".";
                    break;
                case 2:
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("installingAppText").GetComponent<Text>().text = installingText + "..";
                    break;
                case 3:
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("installingAppText").GetComponent<Text>().text = installingText + "...";
                    break;
                case 4:
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("installingAppText").GetComponent<Text>().text = installingText + "....";
                    break;
                case 5:
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("installingAppText").GetComponent<Text>().text = installingText + ".....";
                    break;
                default:
                    // For positive counters the expression stays between 1 and 5, so this branch
                    // only repeats the five-dot text.
                    coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("installingAppText").GetComponent<Text>().text = installingText + ".....";
                    break;
            }

            // The size is taken before the loop, and removal happens only after the loop ends.
            int installListSize = GameManager._obj.appInstallList.Count;

            bool isInstalled = false;

            string installedPkg = string.Empty;

            // Asks ExternalParties to refresh its installed-apps data, which the check below
            // reads.
            ExternalParties._obj.GetInstalledAppsList();
            // found switches to false on the first match. The inner loop condition then stops all
            // further checks, so at most one package is rewarded per tick.
            bool found = true;

            for (int i = 0; i < installListSize; i++)
            {
                // The inner loop runs packageInfo.Count times without using j. When packageInfo is
                // empty, no package is detected on this tick.
                for (int j = 0; j < ExternalParties._obj.packageInfo.Count && found; j++)
                {
                    // Matching is a membership test of the pending package in _phoneInstalledApps.
                    if (ExternalParties._obj._phoneInstalledApps.Contains(GameManager._obj.appInstallList[i]))
                    {
                        // Records the first installed package in appInstallList order.
                        found = false;
                        installedPkg = GameManager._obj.appInstallList[i];
                        isInstalled = true;
                    }
                }
            }

            //Check for App Installed and reward the user
            if (isInstalled)
            {
                // Local reset only; the flag is a local variable that is rebuilt each tick.
                isInstalled = false;
                // Marks the package as rewarded in PlayerPrefs, using the package name as the key.
                PlayerPrefs.SetInt(installedPkg, 1);

                ExternalParties._obj.ShowToastMessage("App Installed. Rewarded " + string.Format("{0:#,###0}", double.Parse(ExternalParties._obj.installAppCoinReward)) + " coins");

                GameObject AppInstallIconContainer = coinPurchaseScreen.Find("AppInstallScreen").Find("AppInstallProgress").Find("appIconList").Find("InstallAppIconScroller").Find("Viewport").Find("Content").gameObject;
                // Finds the icon by the package name given in ShowAppInstallProgressScreen.
                Destroy(AppInstallIconContainer.transform.Find(installedPkg).gameObject);

                // The reward string is parsed as an int here, while the display parses it as a
                // double, so it must be a whole number.
                Utils.AddCoins(int.Parse(ExternalParties._obj.installAppCoinReward));

                // Removing the package lets the next tick detect any other pending install.
                GameManager._obj.appInstallList.Remove(installedPkg);

                // Starts ExternalParties' FetchJSONData coroutine by name on that object.
                ExternalParties._obj.StartCoroutine("FetchJSONData");

                // When nothing is pending, polling stops and the panel closes.
                if(GameManager._obj.appInstallList.Count == 0)
                {
                    CancelInvoke("CheckIsAppInstalled");
                    HideAppInstallProgressScreen();
                }
            }

            // At one tick per second, 720 ticks is 12 minutes. The test is for equality, so it
            // fires only on the tick that reaches 720.
            if (GameManager._obj.dotCounter == (720)) //Timeout for 12 Minutes
            {
                CancelInvoke("CheckIsAppInstalled");
                HideAppInstallProgressScreen();
                ExternalParties._obj.ShowToastMessage("App Install Timeout. Please try again later");
            }

        }

        /// <summary>
        /// Shows the rewarded-video success popup with the coins just earned and the amount the
        /// next video would give.
        /// </summary>
        public void ShowRewardSuccessfulPopup(int rewardAmount, int nextReward)
        {
            // currentScreen is blank during the pop-in so the shop's back handler ignores presses
            // until it completes.
            Utility._obj.previousScreen = Utility._obj.currentScreen;
            Utility._obj.currentScreen = string.Empty;
            // The overlay is set to full size instantly; only the inner popup animates.
            coinPurchaseScreen.Find("RewardSuccessScreen").transform.DOScale(1f, 0f);
            coinPurchaseScreen.Find("RewardSuccessScreen").Find("rewardSuccessPopup").Find("coinText").GetComponent<Text>().text = rewardAmount.ToString();
            coinPurchaseScreen.Find("RewardSuccessScreen").Find("watchAgainPrice").GetComponent<Text>().text = "( GET " + nextReward.ToString() + " COINS )";
            // When the popup finishes growing, currentScreen becomes "RewardSuccessScreen", which
            // CoinPurchaseBackClicked routes to HideRewardSuccessfulPopup.
            coinPurchaseScreen.Find("RewardSuccessScreen").Find("rewardSuccessPopup").transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete
                (
                delegate
                {
                    Utility._obj.currentScreen = "RewardSuccessScreen";
                }
            );
        }

        /// <summary>
        /// Shrinks the reward popup, then returns back handling to the shop screen.
        /// </summary>
        public void HideRewardSuccessfulPopup()
        {
            // Blank while shrinking, so a second back press during the animation does nothing.
            Utility._obj.currentScreen = string.Empty;
            coinPurchaseScreen.Find("RewardSuccessScreen").Find("rewardSuccessPopup").transform.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete
                (
                delegate
                {
                    // The shop screen name is restored only after the animation, and the overlay
                    // is then collapsed.
                    Utility._obj.currentScreen = "InAppScreen";
                    coinPurchaseScreen.Find("RewardSuccessScreen").transform.DOScale(0f, 0f);
                }
            );
        }

        /// <summary>
        /// Logs the repeat and plays another rewarded video.
        /// </summary>
        public void OnRepeatVideoAd()
        {
            ExternalParties._obj.LogEvents("On Video Ads Repeat Clicked");
            ExternalParties._obj.ShowVideoAd();
        }

        /*
         * Function to start the game
         * After the mode is selected
         */
        void LetsPlay()
        {
            // Hides the preloader shown in TNC_AcceptedAndPlay.
            Utility._obj.HidePreloader();

            // Recomputed so GameManager's charge fields match the selected mode when the play
            // handler runs. The coins were already deducted before this call.
            SetCoinsForSelectedMode();

            //Invoke play Button handler
            if (PlayButtonClicked != null)
            {
                PlayButtonClicked();
            }
        }

        /// <summary>
        /// Play button on the title. When an update is available and its popup is enabled, the
        /// update popup opens instead of mode selection.
        /// </summary>
        public void OnPlayButton()
        {
            // Both conditions are needed: a newer version and isUpdatePopupOn equal to 1.
            if (ExternalParties._obj.isNewVersionAvailable && ExternalParties._obj.isUpdatePopupOn == 1)
            {
                // Blank during the pop-in; set to "ForceUpdatePopup" once it completes.
                Utility._obj.currentScreen = string.Empty;

                updateScreen.gameObject.SetActive(true);
                updateScreen.DOScale(1f, 0f);

                updateScreen.Find("popup").DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete
                    (
                    delegate
                    {
                        Utility._obj.currentScreen = "ForceUpdatePopup";
                    }
                );
            }
            else
            {
                // Any leftover update popup is collapsed and hidden before mode selection opens.
                updateScreen.DOScale(0f, 0f);
                updateScreen.Find("popup").DOScale(0f, 0f);
                updateScreen.gameObject.SetActive(false);
                ShowModeSelectionScreen();
            }
        }

        /// <summary>
        /// Dismisses the update popup and returns to the title once the shrink finishes.
        /// </summary>
        public void OnForceUpdateNoClicked()
        {
            updateScreen.Find("popup").DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete
                (
                delegate
                {
                    updateScreen.DOScale(0f, 0f); 
                    updateScreen.gameObject.SetActive(false);
                    // IntroScreen is restored only after the popup has fully closed.
                    Utility._obj.currentScreen = "IntroScreen";
                }
            );
        }

        /// <summary>
        /// Opens the store page for GameManager's appId.
        /// </summary>
        public void OnForceUpdateYesClicked()
        {
            AndroidNativeFunctions.OpenGooglePlay(GameManager._obj.appId);
        }

        /// <summary>
        /// Replay from game over. It charges the selected mode again, using the same rules and
        /// shortfall path as OnModeClicked.
        /// </summary>
        public void OnReplayButton()
        {
            // Recomputed, since a saved slot may have been used or cleared since the last start.
            SetCoinsForSelectedMode();

            if (GameManager._obj.doCharge)
            {
                // A strict greater-than check: a balance equal to the charge is enough.
                if (GameManager._obj.coinChargeValue > (Utils.GetCoins()))
                {
                    //Show Message Popup
                    ExternalParties._obj.ShowToastMessage("No Enough Coins to Re-Play");

                    //Do Coin Purchase Now
                    ShowCoinPurchase();
                }
                else
                {
                    // The deduction happens before the replay handler runs.
                    Utils.AddCoins(-1 * GameManager._obj.coinChargeValue);
                    ExternalParties._obj.LogEvents("Game Restarted - Game Over");
                    if (ReplayButtonClicked != null)
                    {
                        ReplayButtonClicked();
                    }
                }
            }
            else
            {
                // For free modes coinChargeValue is 0, so this deduction leaves the balance
                // unchanged.
                Utils.AddCoins(-1 * GameManager._obj.coinChargeValue);
                ExternalParties._obj.LogEvents("Game Restarted - Game Over");
                if (ReplayButtonClicked != null)
                {
                    ReplayButtonClicked();
                }
            }
   
        }

        /// <summary>
        /// Logs the event and hands control to whichever main-menu handler other scripts assigned.
        /// </summary>
        public void OnMainMenuButton()
        {
            ExternalParties._obj.LogEvents("Main Menu Clicked");
            //Invoke main menu Handler
            if (MainMenuButtonClicked != null)
            {
                MainMenuButtonClicked();
            }
        }

        /// <summary>
        /// Asks for confirmation before leaving a paused game; "mainMenu" tells the popup what it
        /// is confirming.
        /// </summary>
        public void OnPauseMainMenuClicked()
        {
            GameManager._obj.ShowResetConfirmPopup("mainMenu");
        }

        /// <summary>
        /// Confirmed reset: the save flag is cleared before ResetAll. It is stored as the string
        /// "false", not as an int.
        /// </summary>
        public void OnConfirmResetYes()
        {
            // Stored as the string "false", not as an int.
            PlayerPrefs.SetString("IsSaved", "false");

            ExternalParties._obj.LogEvents("Game Restarted - Pause");
            GameManager._obj.ResetAll(true);
        }

        /// <summary>
        /// Closes the reset confirmation without changing anything else.
        /// </summary>
        public void OnConfirmResetNo()
        {
            GameManager._obj.HideResetConfirmPopup();
        }

        /// <summary>
        /// Leaving with save: both save flags are set before the main-menu handler runs, so it can
        /// read them.
        /// </summary>
        public void OnPauseMainMenuYes()
        {
            // Both flags must be set before OnMainMenuButton, because the handler may read them.
            GameManager._obj.mainMenuSaveGameDone = true;
            GameManager._obj.mainMenuSaveGame = true;
            OnMainMenuButton();
        }

        /// <summary>
        /// Leaving without save: the popup closes, then the same main-menu path is taken with the
        /// save flags untouched.
        /// </summary>
        public void OnPauseMainMenuNo()
        {
            GameManager._obj.HideResetConfirmPopup();
            OnMainMenuButton();
        }

        /// <summary>
        /// Pause, resume and restart buttons pass straight through to GameManager.
        /// </summary>
        public void OnPauseButton()
        {
            GameManager._obj.PauseGame();
        }

        /// <summary>
        /// Resumes the game through GameManager.
        /// </summary>
        public void OnResumeButton()
        {
            GameManager._obj.ResumeGame();
        }

        /// <summary>
        /// "reset" selects the restart variant of the shared confirmation popup.
        /// </summary>
        public void OnRestartButton()
        {
            GameManager._obj.ShowResetConfirmPopup("reset");
        }

        /// <summary>
        /// Spends coins on a second chance, then stops the countdown number tween.
        /// </summary>
        public void OnSaveMeCoinButton()
        {
            ExternalParties._obj.LogEvents("Save Me Completed - Coins");

            GameManager._obj.ApplySaveMe("coins");

            // The countdown tween is stopped after the save-me is applied.
            CountDown._obj.KillNumberTween();
        }

        /// <summary>
        /// Second chance by video: ignored with multiple touches or no connection; otherwise the
        /// rewarded-video check runs with the "SaveMe" context.
        /// </summary>
        public void OnSaveMeVideoButton()
        {
            // Presses made with more than one finger down are ignored.
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            ExternalParties._obj.LogEvents("Save Me Completed - Video");
            // The context string "SaveMe" separates this from the "Earn" request in
            // OnEarnStarsButton.
            SaveMeManager._obj.CheckForRewardedVideo("SaveMe");

            CountDown._obj.KillNumberTween();
        }

        /// <summary>
        /// Opens the game's own store page after the touch and connection checks.
        /// </summary>
        public void OnRateMeButton()
        {
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            ExternalParties._obj.LogEvents("Rate This App");

            AndroidNativeFunctions.OpenGooglePlay(GameManager._obj.appId);
        }

        /// <summary>
        /// Same touch and connection checks, then opens the more-games list.
        /// </summary>
        public void OnMoreGamesButton()
        {
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            ExternalParties._obj.LogEvents("More Games Clicked");
            ShowMoreGamesList();
        }

        /// <summary>
        /// Opens the more-games panel once ExternalParties has loaded more than one icon. Otherwise
        /// it shows a waiting toast.
        /// </summary>
        public void ShowMoreGamesList()
        {
            // With one icon or none the list counts as still loading.
            if(ExternalParties._obj.moreGameIconCount <= 1)
            {
                ExternalParties._obj.ShowToastMessage("Please Wait, more games list is loading...");
                return;
            }
            else
            {
                CreateMoreGameGrid();

                // Set before the animation, unlike the other screens here.
                Utility._obj.currentScreen = "MoreGamesScreen";

                moreGameScreen.gameObject.SetActive(true);
                moreGameScreen.DOScale(1f, 0f);

                moreGameScreen.Find("ScrollView").DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete(
                delegate ()
                {
                    if (ExternalParties._obj.isBannerActiveOutgame == 1)
                    {
                        ExternalParties._obj.ShowBanner();
                    }
                    else
                    {
                        ExternalParties._obj.HideBanner();
                    }
                });
            }
        }

        /// <summary>
        /// Closes the more-games panel and returns to the title once the shrink finishes.
        /// </summary>
        public void HideMoreGamesList()
        {
            ExternalParties._obj.HideBanner();

            // Blank while shrinking; IntroScreen is set in OnComplete.
            Utility._obj.currentScreen = string.Empty;

            moreGameScreen.Find("ScrollView").DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete
                (
                delegate
                {
                    moreGameScreen.gameObject.SetActive(false);
                    moreGameScreen.DOScale(0f, 0f);

                    Utility._obj.currentScreen = "IntroScreen";
                }
            );
        }

        /// <summary>
        /// Rebuilds the more-games list from ExternalParties' moreGameList, one clickable stripe
        /// per entry.
        /// </summary>
        private void CreateMoreGameGrid()
        {
            //Clear The List
            MoreGameStripeArray = new System.Collections.Generic.List<GameObject>();

            // Read once; this loop uses the list's own Count, not moreGameIconCount.
            int moreGameCount = ExternalParties._obj.moreGameList.Count;

            GameObject MoreGameListContainer = moreGameScreen.Find("ScrollView").Find("Viewport").Find("MoreGameList").gameObject;

            //Destroy The Existing Containers
            for (int i = 0; i < MoreGameListContainer.transform.childCount; i++)
            {
                // Deferred destruction keeps childCount stable while the old stripes are removed.
                Destroy(MoreGameListContainer.transform.GetChild(i).gameObject);
            }

            //Prefab Instantiate
            for (int i = 0; i < moreGameCount; i++)
            {
                //Instantiate the more game Stripe prefab
                GameObject app_stripe = Instantiate(moreGameStripe, new Vector3(0f, 0f, 0f),
                    Quaternion.identity);

                app_stripe.transform.SetParent(MoreGameListContainer.transform);

                app_stripe.transform.localScale = new Vector3(1f, 1f, 1f);

                app_stripe.transform.Find("btn").Find("gameIcon").GetComponent<Image>().sprite = ExternalParties._obj.moreGameList[i].APP_ICON;
                app_stripe.transform.Find("btn").Find("title").GetComponent<Text>().text = ExternalParties._obj.moreGameList[i].APP_NAME;

                // Copied into a variable declared inside the loop. A lambda capturing i would see
                // the loop's final value, so every button would open the same entry or go out of
                // range.
                string _appID = ExternalParties._obj.moreGameList[i].APP_ID;

                // Each button opens the store page for its own captured app id.
                app_stripe.transform.Find("btn").GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    OnGameClicked(_appID);
                });

                //Add to the more game stripe array
                MoreGameStripeArray.Add(app_stripe);
            }
        }

        /// <summary>
        /// Store id of the tapped entry, captured per stripe by CreateMoreGameGrid.
        /// </summary>
        private void OnGameClicked(string _appID)
        {
            AndroidNativeFunctions.OpenGooglePlay(_appID);
        }

        /// <summary>
        /// General share from the title screen. The text depends on the stored "IOS_LIVE" flag, and
        /// a screenshot is attached.
        /// </summary>
        public void OnAllShareButton()
        {
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            ExternalParties._obj.LogEvents("Social Share");

            // 0 selects androidText and 1 selects allShareText. Any other value, or a missing key
            // (which reads as 0 and so picks androidText), decides as shown; values other than 0
            // or 1 keep whatever shareText held before.
            if(PlayerPrefs.GetInt("IOS_LIVE") == 0)
            {
                ExternalParties._obj.shareText = ExternalParties._obj.androidText;
            }
            else if(PlayerPrefs.GetInt("IOS_LIVE") == 1)
            {
                ExternalParties._obj.shareText = ExternalParties._obj.allShareText;
            }

            OnShareGameClicked("intro");
        }

        //General All Screen Share Method
        private IEnumerator saveScreenshotToSDCard(Action<string> completionHandler)
        {
            // wait for graphics to render
            yield return new WaitForEndOfFrame();

            // create a texture to pass to encoding
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            // put buffer into texture
            tex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);

            // encode texture into PNG
            byte[] bytes = tex.EncodeToPNG();

            // destroy the texture:
            Destroy(tex);

            // write to a file in the persistent data folder
            img_path = System.IO.Path.Combine(Application.persistentDataPath, "myImage.png");

            // Written to persistentDataPath as "myImage.png", replacing the previous capture each
            // time. The same path goes to the handler.
            System.IO.File.WriteAllBytes(img_path, bytes);
            ExternalParties._obj.LogEvents("All Share Clicked");
            // The handler runs after the file is written, so it can open the path.
            completionHandler(img_path);
        }

        /// <summary>
        /// Shared share path: checks the connection, picks the text, then captures the screen at
        /// the end of the frame and passes the texture to the native share.
        /// </summary>
        private void OnShareGameClicked(string shareType)
        {

            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }

            // The text is chosen when the method is called, not when the screenshot completes;
            // "lb" switches to the leaderboard text.
            string shareText = ExternalParties._obj.shareText;

            if (shareType == "lb")
            {
                shareText = ExternalParties._obj.leaderboardShareText;
            }

            // Coroutine on this component. The lambda captures shareText, so it uses the text
            // chosen above.
            StartCoroutine(captureScreenshot((imgTexture) => {
                AndroidNativeFunctions.ShareImage(shareText, "Brick Breaker King", "Sharing Brick Breaker King...", imgTexture);
            }));
        }
        /// <summary>
        /// Waits for the end of the frame so ReadPixels reads the finished frame, then hands the
        /// texture to the handler and destroys it.
        /// </summary>
        private IEnumerator captureScreenshot(Action<Texture2D> completionHandler)
        {
            // wait for graphics to render
            yield return new WaitForEndOfFrame();

            // create a texture to pass to encoding
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            // put buffer into texture
            tex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);
            // Apply uploads the read pixels to the texture before it is handed on.
            tex.Apply();

            // The texture is destroyed as soon as the handler returns, so the handler must finish
            // with it synchronously.
            completionHandler(tex);

            // destroy the texture once the share has it:
            Destroy(tex);
        }

        /// <summary>
        /// Opens the global leaderboard after the touch and connection checks. The current screen
        /// name is saved for the leaderboard's back navigation.
        /// </summary>
        public void OnLeaderboardButton()
        {
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            //Show Leaderboard
            GameManager._obj.showLeaderBoard = true;
            ExternalParties._obj.LogEvents("Global Leaderboard Clicked");
            // Saved here; HideOurWinnersClicked checks for "LeaderboardScreen" when returning from
            // the winners popup.
            Utility._obj.previousScreen = Utility._obj.currentScreen;

            LeaderboardData._obj.ResizeLB_Btns();
            LeaderboardData._obj.SetLeaderboard();
        }

        /// <summary>
        /// Accepting the promotion logs it, closes the popup and opens the promoted app's store
        /// page, if online.
        /// </summary>
        public void PromotionYesClicked()
        {
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            ExternalParties._obj.LogEvents("Promotion Yes Clicked");
            InGamePromotion._obj.HideGamePromotion();

            AndroidNativeFunctions.OpenGooglePlay(ExternalParties._obj.gamePromotionAppID);
        }

        /// <summary>
        /// Declining the promotion logs it and closes the popup.
        /// </summary>
        public void PromotionNoClicked()
        {
            ExternalParties._obj.LogEvents("Promotion No Clicked");
            InGamePromotion._obj.HideGamePromotion();
        }

        /// <summary>
        /// Sound, name edit and instruction buttons forward directly to their owning singletons.
        /// </summary>
        public void OnSoundButton()
        {
            SoundManager._obj.soundOnOff();
        }

        public void OnEditButton()
        {
            RegisterUserScreen._obj.EditName();
        }

        public void OnEditBackButton()
        {
            RegisterUserScreen._obj.HideEnterNameScreen();
        }

        /// <summary>
        /// Exit is logged before Application.Quit, which has no effect in the editor.
        /// </summary>
        public void OnExitYesButton()
        {
            ExternalParties._obj.LogEvents("Game Exited");
            Application.Quit();
        }

        public void OnExitNoButton()
        {
            GameManager._obj.HideExitPopup();
        }

        /// <summary>
        /// The banner is hidden before the instructions open.
        /// </summary>
        public void OnInstructionButton()
        {
            ExternalParties._obj.LogEvents("Game Instruction Clicked");
            ExternalParties._obj.HideBanner();
            InstructionScreen._obj.ShowInstruction();
        }

        public void OnInstructionNextButton()
        {
            InstructionScreen._obj.NextInstruction();
        }

        public void OnInstructionPreviousButton()
        {
            InstructionScreen._obj.PreviousInstruction();
        }

        public void OnInstructionOkButton()
        {
            InstructionScreen._obj.HideInstruction();
        }

        /// <summary>
        /// Requests a rewarded video with the "Earn" context after the same touch and connection
        /// checks.
        /// </summary>
        public void OnEarnStarsButton()
        {
            if (Input.touchCount > 1)
                return;
            if (!AndroidNativeFunctions.isConnectInternet())
            {
                ExternalParties._obj.ShowToastMessage(ExternalParties._obj.noInternetText);
                return;
            }
            SaveMeManager._obj.CheckForRewardedVideo("Earn");
        }
    }
}
