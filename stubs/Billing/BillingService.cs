// Stand-in for the app store's billing service (no store is here): it answers unpaid. A purchase fails, a receipt does not verify, a restore finds nothing, and there are no store prices; only a test's own call (SetPaidForTest) may make a product paid.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class BillingService
	{
		static readonly HashSet<string> s_paid = new HashSet<string>();
		static readonly HashSet<string> s_owned = new HashSet<string>();

		// Test hook: the next purchase of this product is paid.
		public static void SetPaidForTest(string product_id)
		{
			s_paid.Add(product_id);
		}

		// Forgets every paid and owned product (tests start clean).
		public static void ResetForTest()
		{
			s_paid.Clear();
			s_owned.Clear();
		}

		// Asks the store to buy the product; the answer comes at once: paid or not.
		public static void Purchase(string product_id, Action<string, bool> on_result)
		{
			bool paid = product_id != null && s_paid.Remove(product_id);
			if (paid)
				s_owned.Add(product_id);
			if (on_result != null)
				on_result(product_id, paid);
		}

		// A receipt from the device's purchase flow is good only for a product that was paid.
		public static bool VerifyReceipt(string product_id, string receipt)
		{
			if (string.IsNullOrEmpty(receipt) || product_id == null || !s_paid.Remove(product_id))
				return false;
			s_owned.Add(product_id);
			return true;
		}

		// The products bought before; with no store, none.
		public static void RestorePurchases(Action<string[]> on_restored)
		{
			string[] owned = new string[s_owned.Count];
			s_owned.CopyTo(owned);
			if (on_restored != null)
				on_restored(owned);
		}

		// The store's price text for the product; empty while the store is not reachable.
		public static string GetLocalizedPrice(string product_id)
		{
			return string.Empty;
		}
	}
}
