using UnityEngine;
using UnityEngine.UI;

namespace WellaVik.BB
{
	/// <summary>
	/// The player's name: asked on a fresh login, shown on the title, editable later.
	/// </summary>
	public class RegisterUserScreen : MonoBehaviour
	{
		public static RegisterUserScreen _obj;

		public GameObject enterNameScreen;
		public InputField nameInput;
		public Text userNameText;

		void Awake ()
		{
			_obj = this;
		}

		public void ShowUserName (bool isShown)
		{
			string userName = PlayerPrefs.GetString ("m_pname");
			if (isShown && userName == string.Empty) {
				GameManager._obj.isFreshLogin = true;
				ShowEnterNameScreen ();
			}
			userNameText.text = userName;
			userNameText.gameObject.SetActive (isShown && userName != string.Empty);
		}

		public void EditName ()
		{
			nameInput.text = PlayerPrefs.GetString ("m_pname");
			ShowEnterNameScreen ();
		}

		void ShowEnterNameScreen ()
		{
			enterNameScreen.SetActive (true);
			// The title display sets its own screen after asking for this one.
			Invoke ("TakeScreen", 0f);
		}

		void TakeScreen ()
		{
			if (enterNameScreen.activeSelf) {
				Utility._obj.currentScreen = "EnterNameScreen";
			}
		}

		/// <summary>
		/// A fresh login keeps the screen until a name is given.
		/// </summary>
		public void HideEnterNameScreen ()
		{
			if (GameManager._obj.isFreshLogin) {
				return;
			}
			enterNameScreen.SetActive (false);
			Utility._obj.currentScreen = "IntroScreen";
		}

		public void OnSubmitName ()
		{
			string userName = nameInput.text.Trim ();
			if (userName == string.Empty) {
				ExternalParties._obj.ShowToastMessage ("Please Enter Your Name");
				return;
			}
			PlayerPrefs.SetString ("m_pname", userName);
			GameManager._obj.isFreshLogin = false;
			ServerRequest._obj.UpdateNameToServer ();
			HideEnterNameScreen ();
			ShowUserName (true);
		}
	}
}
