/*
 * Wraps Unity Ads. Awake initializes the SDK once, using the ID and test flag from
 * ExternalParties. ShowVideoAd plays a plain ad if one is ready. CheckForRewardedVideo records
 * which reward is wanted and then plays the "rewardedVideo" placement. HandleShowResult grants the
 * reward only when the ad finishes: "SaveMe" revives through GameManager, and "Earn" adds coins
 * and records when they were claimed.
 */
using System;
using UnityEngine;
using WellaVik.BB;
using UnityEngine.Advertisements;

namespace WellaVik.BB
{
    public class SaveMeManager : MonoBehaviour
    {
        public static SaveMeManager _obj;
        public Transform SaveMeScreen;

        /// <summary>
        /// Set by CheckForRewardedVideo and read by the result callback. It is cleared only after a
        /// finished ad grants its reward.
        /// </summary>
        string RewardType = string.Empty;

        void Awake()
        {
            _obj = this;
            // Initialize Unity Ads
            if (Advertisement.isSupported && !Advertisement.isInitialized)
            {
                Advertisement.Initialize(ExternalParties._obj.unityAndroidAdID, ExternalParties._obj.isTestMode);
            }

        }
        // Use this for initialization
        void Start()
        {
            
        }

        public void ShowVideoAd()
        {
            // If no ad is ready, nothing is shown and nothing else happens.
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }

        #region RewardedVideo
        public void CheckForRewardedVideo(string reward)
        {
            RewardType = reward;
            if (Advertisement.IsReady("rewardedVideo"))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                // With no rewarded video available, the player gets a toast and goes straight to
                // the game-over screen, so a failed "SaveMe" still ends the round.
                ExternalParties._obj.ShowToastMessage("Video not available");
                GameManager._obj.ShowGameOverScreen();
            }
        }

        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    // case Ad Finished.
                    if (RewardType == "SaveMe")
                    {
                        GameManager._obj.ApplySaveMe("video");
                        RewardType = string.Empty;
                    }
                    else if (RewardType == "Earn")
                    {
                        Utils.AddCoins(ExternalParties._obj.earnCoinsAmount);
                        UIManager._obj.SetGameOverCoins(Utils.GetCoins());
                        RewardType = string.Empty;
                        // Stores the claim time as UTC shifted back 6.5 hours, formatted with
                        // DateTime's default culture-dependent ToString.
                        PlayerPrefs.SetString("EARNCOINS_LAST_DATE", DateTime.UtcNow.AddHours(-6.5).ToString());
                        GameManager._obj.earnStarsButton.SetActive(false);
                        ExternalParties._obj.LogEvents("Game Over - Coins Earned");
                    }
                    break;
                // On a skipped or failed ad no reward is given, and RewardType keeps its value
                // until the next CheckForRewardedVideo overwrites it.
                case ShowResult.Skipped:
                    // case Ad Skipped.
                    break;
                case ShowResult.Failed:
                    // case Ad Failed.
                    break;
            }
        }
        #endregion
    }
}
