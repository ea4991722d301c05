/*
 * Sends the selected mode's stored best score to the game server and fetches that mode's ranked
 * list, both as coroutines that post through Post to one address. The list screen opens only when
 * its request succeeds; the back button then returns to the screen held in the utility's
 * previous-screen field.
 */
using System.Collections;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace WellaVik.BB
{
	/// <summary>
	/// The mode's leaderboard on the game server: the best score goes up, the list comes down.
	/// </summary>
	public class LeaderboardData : MonoBehaviour
	{
		public static LeaderboardData _obj;

		public GameObject leaderboardScreen;
		public Text listText;
		public RectTransform backBtn;
		public RectTransform shareBtn;

		void Awake ()
		{
			_obj = this;
		}

		/// <summary>
		/// Posts this device's ID and the selected mode, with one more field that says what is asked.
		/// </summary>
		WWW Post (string key, int value)
		{
			JSONObject json = new JSONObject ();
			json.Add ("uid", SystemInfo.deviceUniqueIdentifier);
			json.Add ("mode", Utility._obj.modeSelected);
			json.Add (key, value);
			return new WWW (ServerRequest._obj.baseAddress + ServerRequest._obj.updateEntryLink_android, Encoding.ASCII.GetBytes (json.ToString ()));
		}

		public void DJ_SubmitScore ()
		{
			StartCoroutine (SubmitScore ());
		}

		IEnumerator SubmitScore ()
		{
			// The score sent is the stored best for the mode, not the current run; a failed post
			// is only logged and never retried.
			WWW request = Post ("highscore", GameManager._obj.BestScore ());
			yield return request;
			if (request.error != null) {
				ExternalParties._obj.LogEvents ("Score Not Submitted: " + request.error);
			}
		}

		/// <summary>
		/// The back and share buttons fit the display as the HUD does.
		/// </summary>
		public void ResizeLB_Btns ()
		{
			foreach (RectTransform btn in new[] { backBtn, shareBtn }) {
				// Phones lower both buttons and shrink them; an iPad only spreads them apart, to x
				// -220 and 220.
				if (!ExternalParties._obj.iPad) {
					btn.anchoredPosition = new Vector2 (btn.anchoredPosition.x, ExternalParties._obj._isInfinityDisplay ? -125 : -80);
					btn.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
				} else {
					btn.anchoredPosition = new Vector2 (btn == backBtn ? -220 : 220, btn.anchoredPosition.y);
				}
			}
		}

		public void SetLeaderboard ()
		{
			StartCoroutine (LoadLeaderboard ());
		}

		IEnumerator LoadLeaderboard ()
		{
			// The value 1 only marks this as a list request; the reply is read as an array under
			// "list".
			WWW request = Post ("list", 1);
			yield return request;
			if (request.error != null) {
				ExternalParties._obj.ShowToastMessage ("Leaderboard Not Available");
				yield break;
			}
			StringBuilder list = new StringBuilder ();
			int rank = 1;
			foreach (JSONNode entry in JSON.Parse (request.text) ["list"]) {
				string you = entry ["uid"].Value == SystemInfo.deviceUniqueIdentifier ? " (YOU)" : string.Empty;
				// Ranks follow the server's order from 1, and the format groups thousands, so
				// 12345 prints as 12,345 and 0 prints as 0.
				list.AppendLine (rank++ + ". " + entry ["name"].Value + you + "  " + string.Format ("{0:#,###0}", entry ["highscore"].AsInt));
			}
			// TrimEnd drops the newline that AppendLine leaves after the last entry.
			listText.text = list.ToString ().TrimEnd ();
			leaderboardScreen.SetActive (true);
			Utility._obj.currentScreen = "LeaderboardScreen";
		}

		public void OnBackButton ()
		{
			leaderboardScreen.SetActive (false);
			Utility._obj.currentScreen = Utility._obj.previousScreen;
			Utility._obj.previousScreen = string.Empty;
		}
	}
}
