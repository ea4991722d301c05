using UnityEngine;
using UnityEngine.UI;

namespace WellaVik.BB
{
	/// <summary>
	/// The save-me countdown: at zero the offer closes and the game is over.
	/// </summary>
	public class CountDown : MonoBehaviour
	{
		public static CountDown _obj;

		public Text numberText;
		public int startNumber = 5;
		int number;

		void Awake ()
		{
			_obj = this;
		}

		public void StartCountDown ()
		{
			number = startNumber;
			numberText.text = number.ToString ();
			KillNumberTween ();
			InvokeRepeating ("CountOne", 1f, 1f);
		}

		void CountOne ()
		{
			number--;
			numberText.text = number.ToString ();
			if (number <= 0) {
				KillNumberTween ();
				GameManager._obj.ShowGameOverScreen ();
			}
		}

		public void KillNumberTween ()
		{
			CancelInvoke ("CountOne");
		}
	}
}
