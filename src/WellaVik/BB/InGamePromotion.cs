using UnityEngine;

namespace WellaVik.BB
{
	/// <summary>
	/// Once a run, a popup for the app that the remote settings promote, unless it is installed.
	/// </summary>
	public class InGamePromotion : MonoBehaviour
	{
		public static InGamePromotion _obj;

		public GameObject promotionPopup;
		bool isShown;
		string screenBefore = string.Empty;

		void Awake ()
		{
			_obj = this;
		}

		public void CheckForGamePromotion ()
		{
			string appID = ExternalParties._obj.gamePromotionAppID;
			if (isShown || appID == string.Empty || AndroidNativeFunctions.isInstalledApp (appID)) {
				return;
			}
			isShown = true;
			promotionPopup.SetActive (true);
			// The title display sets its own screen after checking for the promotion.
			Invoke ("TakeScreen", 0f);
		}

		void TakeScreen ()
		{
			if (promotionPopup.activeSelf) {
				screenBefore = Utility._obj.currentScreen;
				Utility._obj.currentScreen = "PromotionPopup";
			}
		}

		public void HideGamePromotion ()
		{
			promotionPopup.SetActive (false);
			Utility._obj.currentScreen = screenBefore;
		}
	}
}
