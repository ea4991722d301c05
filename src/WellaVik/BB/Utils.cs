using UnityEngine;

namespace WellaVik.BB
{
	public static class Utils
	{
		public static int GetCoins ()
		{
			return PlayerPrefs.GetInt ("Coins");
		}

		/// <summary>
		/// A negative amount takes coins. The HUD and store coin texts follow the new total.
		/// </summary>
		public static void AddCoins (int coins)
		{
			PlayerPrefs.SetInt ("Coins", GetCoins () + coins);
			if (UIManager._obj) {
				UIManager._obj.SetHUDCoins (GetCoins ());
				UIManager._obj.ShowCurrentCoins ();
			}
		}
	}
}
