// Stand-in for Unity Ads, UnityEngine.Advertisements (an ad service, not rebuilt): no ad is ever ready unless a test's own call makes one so; written for this project.

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public static class Advertisement
	{
		static bool ready;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

		// Test hook of the stand-in: an ad is (or is no longer) ready to show.
		public static void SetReadyForTest(bool value) { ready = value; }

		public static bool IsReady() { return isInitialized && ready; }
	}
}
