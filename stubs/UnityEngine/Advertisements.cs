// Stand-in for Unity Ads, UnityEngine.Advertisements (an ad service, not rebuilt): no ad is ever ready unless a test's own call makes one so; written for this project.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool ready;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

		// Test hook of the stand-in: an ad is (or is no longer) ready to show.
		public static void SetReadyForTest(bool value) { ready = value; }

		public static bool IsReady() { return IsReady(null); }
		public static bool IsReady(string placementId) { return isInitialized && ready; }

		public static void Show() { Show(null, null); }

		public static void Show(string placementId, ShowOptions options)
		{
			Action<ShowResult> callback = options == null ? null : options.resultCallback;
			if (!IsReady(placementId))
			{
				Debug.LogWarning("Unity Ads: placement " + (placementId ?? "(default)") + " is not ready");
				if (callback != null) callback(ShowResult.Failed);
				return;
			}
			ServiceRunner.Later(() => { if (callback != null) callback(ShowResult.Finished); });
		}
	}
}
