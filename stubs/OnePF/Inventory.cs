// Stand-in for OpenIAB's (OnePF) Inventory and SkuDetails: the inventory the stand-in store gives is
// empty (no purchases, no details of any sku).
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>();
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			return null;
		}
	}

	public class SkuDetails
	{
		public string Title { get; private set; }
		public string Price { get; private set; }
	}
}
