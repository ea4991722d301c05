// Stand-in for the ad service (UnityEngine.Advertisements): no ads are fetched; it prints what it would show and answers a shown video as watched.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Whether the service has a video to show, once initialized; a test or the host may set it.</summary>
		public static bool hasVideo = true;
		public static bool isSupported => true;
		public static bool isInitialized { get; private set; }

		public static void Initialize (string gameId, bool testMode)
		{
			isInitialized = true;
			Debug.Log ("ads: initialized " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady () => isInitialized && hasVideo;

		public static bool IsReady (string placementId) => IsReady ();

		public static void Show () => Debug.Log ("ads: interstitial shown");

		public static void Show (string placementId, ShowOptions options)
		{
			Debug.Log ("ads: " + placementId + " shown and watched");
			options.resultCallback?.Invoke (ShowResult.Finished);
		}

		public static class Banner
		{
			public static bool visible { get; private set; }

			public static void Show () => visible = true;

			public static void Hide () => visible = false;
		}
	}
}
