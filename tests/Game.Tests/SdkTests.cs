// The game with the billing stand-in: a purchase answers unpaid.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SdkTests : IDisposable
{
	public SdkTests()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N")));
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
	}

	[Fact]
	public void BuyingGemsEndsUnpaidWithNoGemsCredited()
	{
		// (The shop's list comes from get_shop_list through MitanexIAB.GetProducts, which needs the
		// server stand-in; buying starts from a sku the shop shows.)
		new GameObject("Vault").AddComponent<Vault>();
		MitanexIAB iab = new GameObject("MitanexIAB").AddComponent<MitanexIAB>();
		UserData.Instance.gem = 5;
		MitanexIAB.Result? failed = null;
		bool paid = false;
		Action<MitanexIAB.Result> onFailed = r => failed = r;
		Action onPaid = () => paid = true;
		MitanexIAB.purchaseProductFailed += onFailed;
		MitanexIAB.purchaseProductSuccess += onPaid;
		try
		{
			iab.PurchaseProduct("gem_pack1");
			Engine.RunUntil(() => failed != null, 2f);
		}
		finally
		{
			MitanexIAB.purchaseProductFailed -= onFailed;
			MitanexIAB.purchaseProductSuccess -= onPaid;
		}

		Assert.Equal(MitanexIAB.Result.Canceled, failed);
		Assert.False(paid);
		Assert.Equal(5, UserData.Instance.gem);
		Assert.Equal(0, Vault.GetRecoveryQueue().Count);
	}
}
