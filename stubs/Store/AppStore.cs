// Stand-in for the app store's purchase service (not rebuilt): every purchase answers unpaid unless a test's own call says otherwise; written for this project.
using System;

namespace Store
{
	public static class AppStore
	{
		static bool paid;

		public static string LastProductId { get; private set; }

		// Test hook of the stand-in: later purchases are paid (true) or not (false).
		public static void SetPaidForTest(bool value) { paid = value; }

		public static void Purchase(string productId, Action<bool> onFinished)
		{
			LastProductId = productId;
			bool result = paid;
			ServiceRunner.Later(() => { if (onFinished != null) onFinished(result); });
		}
	}
}
