// Stand-in for OpenIAB (OnePF) billing: init succeeds and billing is supported, the inventory holds
// no purchases (only details of the skus asked about), and every purchase is answered unpaid
// (purchaseFailedEvent with the user-cancelled code -1005); consuming fails. Answers come through
// OpenIABEventManager's events, at once.
namespace OnePF
{
	public static class OpenIAB
	{
		// Test hook, off by default: only a test's own call turns it on. While on, a purchase is
		// answered as paid (purchaseSucceededEvent with a new order) and consuming succeeds.
		public static bool testPurchasesPaid = false;

		static int orders_ = 0;

		public static void init(Options options)
		{
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
		}

		public static void queryInventory(string[] skus)
		{
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(skus));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (testPurchasesPaid)
			{
				orders_++;
				OpenIABEventManager.RaisePurchaseSucceeded(Purchase.ForTest("test-order-" + orders_, sku, developerPayload));
				return;
			}
			OpenIABEventManager.RaisePurchaseFailed(-1005, "Purchase cancelled: no store in this build");
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (testPurchasesPaid)
			{
				OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
				return;
			}
			OpenIABEventManager.RaiseConsumePurchaseFailed("Consume failed: no store in this build");
		}
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public static class OpenIAB_iOS
	{
		public const string STORE = "appstore";
	}

	public class Options
	{
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public int checkInventoryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public string[] availableStoreNames;
		public string[] prefferedStoreNames;
	}

	public enum OptionsVerifyMode
	{
		VERIFY_SKIP = 1,
	}

	public enum SearchStrategy
	{
		INSTALLER_THEN_BEST_FIT = 2,
	}
}
