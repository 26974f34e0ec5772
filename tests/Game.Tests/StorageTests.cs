// The game's local stores: SaveData on ZDatabase, and KPIHelper and Vault on SqliteDatabase.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using OnePF;
using UnityEngine;
using Xunit;

public class StorageTests : IDisposable
{
	/// <summary>
	/// Each test instance gets its own folder name, so its stores start empty; the constructor only
	/// points PERSISTENT_DATA_PATH at the folder and does not create it.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "storage-tests-" + Guid.NewGuid().ToString("N"));

	public StorageTests()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
	}

	public void Dispose()
	{
		// The flag is cleared here as well as set in the receipt test, so a failing assert there
		// still leaves later tests without paid purchases.
		OpenIAB.testPurchasesPaid = false;
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
	}

	[Fact]
	public void SavedIdsAndOptionsAreLoadedAfterARestart()
	{
		UserData.Instance.uuId = "4711";
		UserData.Instance.platformId = "platform-0815";
		UserData.Instance.userOption.enableBGM = false;
		UserData.Instance.userOption.enableSE = true;
		UserData.Instance.userOption.enableLocalNotification = false;
		SaveData.SaveId();
		SaveData.SaveOption();

		// The reset stands in for a restart, and the fields are then set opposite to what was
		// saved, so the asserts pass only if LoadAll overwrites them.
		Engine.Reset();
		UserData.Instance.uuId = null;
		UserData.Instance.platformId = null;
		UserData.Instance.userOption.enableBGM = true;
		UserData.Instance.userOption.enableSE = false;
		SaveData.LoadAll();

		Assert.Equal("4711", UserData.Instance.uuId);
		Assert.Equal("platform-0815", UserData.Instance.platformId);
		Assert.False(UserData.Instance.userOption.enableBGM);
		Assert.True(UserData.Instance.userOption.enableSE);
		Assert.False(UserData.Instance.userOption.enableLocalNotification);
		// The ids are written encrypted.
		Assert.DoesNotContain(Directory.GetFiles(dir), f => File.ReadAllText(f).Contains("platform-0815"));
	}

	[Fact]
	public void DialogChoicesStayInTheKpiTable()
	{
		// KPIHelper keeps its database in a static field; its table name is read from the class.
		// (KPIHelper.Send posts the rows with put_kpi_dialog and needs the server stand-in.)
		RuntimeHelpers.RunClassConstructor(typeof(KPIHelper).TypeHandle);
		// The table may already hold rows, so the test counts them first; with before = 3, the two
		// dialogs make 5, and Skip(3) yields "yes" then "no".
		int before = HomeScene.Kpi("SELECT * FROM ").Rows.Count;

		KPIHelper.AddDialog("NoActionPoint", "yes", "home");
		KPIHelper.AddDialog("NoActionPoint", "no", "home");
		// The rows are read back only after the reset, so the count shows they were kept past it.
		Engine.Reset();

		DataTable table = HomeScene.Kpi("SELECT * FROM ");
		Assert.Equal(before + 2, table.Rows.Count);
		// The column name comes from KPIHelper's private static result_ field.
		Assert.Equal(new[] { "yes", "no" }, table.Rows.Skip(before).Select(r => r[(string)Private("result_")].ToString()));
	}

	[Fact]
	public void AReceiptStaysInTheRecoveryQueueUntilDeleted()
	{
		new GameObject("Vault").AddComponent<Vault>();
		// Only this test's own call makes the store stand-in answer a purchase as paid.
		OpenIAB.testPurchasesPaid = true;
		OpenIAB.purchaseProduct("gem_pack1", string.Empty);
		Vault.RecoveryQueue.Detail bought = Vault.GetRecoveryQueue().Dequeue();
		Assert.False(bought.consumed);
		// Consuming marks the receipt consumed but keeps it: after the reset the queue still holds
		// one entry with the same OrderId.
		OpenIAB.consumeProduct(bought.purchase);

		Engine.Reset();
		new GameObject("Vault").AddComponent<Vault>();
		Vault.RecoveryQueue queue = Vault.GetRecoveryQueue();
		Assert.Equal(1, queue.Count);
		Vault.RecoveryQueue.Detail left = queue.Dequeue();
		Assert.Equal(bought.purchase.OrderId, left.purchase.OrderId);
		Assert.True(left.consumed);

		// Only DeleteReceipt removes the receipt, which takes the count from 1 to 0.
		Vault.DeleteReceipt(left.purchase);
		Assert.Equal(0, Vault.GetRecoveryQueue().Count);
	}

	/// <summary>
	/// GetField returns null for an unknown name, so a misspelled field fails at GetValue.
	/// </summary>
	static object Private(string name)
	{
		return typeof(KPIHelper).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}
}
