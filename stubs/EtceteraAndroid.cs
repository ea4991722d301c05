// Stand-in for the native alert plug-in (EtceteraAndroid): prints the alert it would show.
using UnityEngine;

public class EtceteraAndroid
{
	public static void showAlert (string title, string message, string positiveButton, string negativeButton) =>
		Debug.Log ("alert: " + title + ": " + message + " [" + positiveButton + " / " + negativeButton + "]");
}
