// Stand-in for OpenIAB's (OnePF) Inventory and SkuDetails: the inventory the stand-in store gives holds
// no purchases, and details of each sku it was asked about (the sku as its title, no price).
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		readonly List<string> skus_ = new List<string>();

		internal Inventory(string[] skus)
		{
			if (skus != null) skus_.AddRange(skus);
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>();
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			return skus_.Contains(sku) ? new SkuDetails { Title = sku, Price = string.Empty } : null;
		}
	}

	public class SkuDetails
	{
		public string Title { get; internal set; }
		public string Price { get; internal set; }
	}
}
