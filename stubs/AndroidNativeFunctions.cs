// Stand-in for the device plug-in (AndroidNativeFunctions): the connection, the installed packages, store pages, sharing and toasts of a device that is not here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AndroidNativeFunctions
{
	public class PackageInfo
	{
		public string packageName;
	}

	/// <summary>The device's state, set by the host or a test: the connection and the packages the user installed.</summary>
	public static bool online = true;
	public static readonly List<string> installedPackages = new List<string> ();

	public static bool isConnectInternet () => online;

	public static bool isInstalledApp (string package) => installedPackages.Contains (package);

	public static PackageInfo[] GetInstalledApps () => installedPackages.Select (p => new PackageInfo { packageName = p }).ToArray ();

	public static void OpenGooglePlay (string id) => Debug.Log ("open store page: " + id);

	public static void ShareImage (string text, string subject, string title, Texture2D image) =>
		Debug.Log ("share: " + subject + ": " + text + " [" + image.width + "x" + image.height + " image]");

	public static void ShowToast (string text) => Debug.Log ("toast: " + text);
}
