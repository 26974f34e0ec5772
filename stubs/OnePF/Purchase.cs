// Stand-in for OpenIAB's (OnePF) Purchase: an order as the store reports it. Serialize() gives JSON
// that the Purchase(string) constructor reads back.
using System.Collections.Generic;
using System.Text.Json;

namespace OnePF
{
	public class Purchase
	{
		/// <summary>
		/// This stub keeps only these three fields, unlike the real Purchase, which also carries
		/// the sku, developer payload, token and more.
		/// </summary>
		public string OrderId { get; private set; }
		public string OriginalJson { get; private set; }
		public string Signature { get; private set; }

		Purchase()
		{
		}

		public Purchase(string jsonString)
		{
			Dictionary<string, string> fields = JsonSerializer.Deserialize<Dictionary<string, string>>(jsonString);
			string value;
			OrderId = fields.TryGetValue("orderId", out value) ? value : null;
			OriginalJson = fields.TryGetValue("originalJson", out value) ? value : null;
			Signature = fields.TryGetValue("signature", out value) ? value : null;
		}

		public string Serialize()
		{
			return JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "orderId", OrderId },
				{ "originalJson", OriginalJson },
				{ "signature", Signature },
			});
		}

		// The order OpenIAB.testPurchasesPaid makes.
		internal static Purchase ForTest(string orderId, string sku, string developerPayload)
		{
			return new Purchase
			{
				OrderId = orderId,
				OriginalJson = JsonSerializer.Serialize(new Dictionary<string, string>
				{
					{ "orderId", orderId },
					{ "productId", sku },
					{ "developerPayload", developerPayload },
				}),
				Signature = string.Empty,
			};
		}
	}
}
