/*
 * Keeps a local SQLite record of OpenIAB purchase receipts so unfinished purchases can be read
 * back. While enabled it saves each purchase from OpenIAB's inventory, purchase and consume events
 * under its order id with a consumed flag, then re-raises the event through its own static events.
 * The database is opened in Awake, so the static API needs an awakened instance first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Data;
using OnePF;

public class Vault : MonoBehaviour
{
	/// <summary>
	/// Holds receipts read back from the database, in table row order, for the caller to work
	/// through.
	/// </summary>
	public class RecoveryQueue
	{
		public class Detail
		{
			public Purchase purchase;
			public bool consumed;
		}

		Queue<Detail> queue;

		public RecoveryQueue()
		{
			queue = new Queue<Detail>();
		}

		public void Enqueue(Detail detail)
		{
			queue.Enqueue(detail);
		}

		public Detail Dequeue()
		{
			return queue.Dequeue();
		}

		public int Count{ get{ return queue.Count;} }
	}
	
	/// <summary>
	/// Database name, then the table and column names used in every SQL string below.
	/// </summary>
	const string db_		= "DHZyVmg8pt1HXTsi";
	const string table_		= "LbNtb5v9quBe";
	const string id_		= "mhmytEh7E9xT";
	const string receipt_	= "E1sA4UQnG8PJ";
	const string state_		= "yDpgMdu6k89S";
	
	static SqliteDatabase database;

	#region Event		

	public static event Action<Inventory>	queryInventorySucceededEvent	= null;	
	public static event Action<Purchase>	purchaseSucceededEvent			= null;	
	public static event Action<Purchase>	consumePurchaseSucceededEvent	= null;	

	#endregion

	#region API

	public static RecoveryQueue GetRecoveryQueue()
	{
		string command = "SELECT * FROM " + table_;
		
		DataTable table = database.ExecuteQuery(command);
		
		RecoveryQueue queue = new RecoveryQueue();

		// Rows that fail to parse come back null from CreateRecoveryDetail and are skipped, so the
		// queue can be shorter than the table.
		foreach(DataRow row in table.Rows)
		{
			RecoveryQueue.Detail detail = CreateRecoveryDetail(row);
			if(detail != null)
			{
				queue.Enqueue(detail);
			}
		}

		return queue;
	}

	public static void DeleteReceipt(Purchase purchase)
	{
		string command = "DELETE FROM " + table_ + " WHERE " + id_ + "='" + Escape(purchase.OrderId) + "'";
		
		database.ExecuteNonQuery(command);
	}

	#endregion

	#region Event Handler

	static void SaveReceipt(Purchase purchase, bool consumed)
	{
		// consumed is stored as the text of bool.ToString(), which CreateRecoveryDetail compares
		// with true.ToString() when reading back.
		string command =	"REPLACE INTO " + table_ +
							"(" + id_ + ", " + receipt_ + ", " + state_ + ") " +
							"VALUES('" + Escape(purchase.OrderId) + "', '" + Escape(purchase.Serialize()) + "', '" + consumed.ToString() + "')";

		database.ExecuteNonQuery(command);
	}

	/// <summary>
	/// Doubles single quotes so a value stays inside its quoted SQL literal, e.g. it's becomes
	/// it''s; null becomes an empty string.
	/// </summary>
	static string Escape(string value)
	{
		return value == null ? string.Empty : value.Replace("'", "''");
	}

	/// <summary>
	/// Any exception from a missing column, a non-string cell or an unparsable receipt is swallowed
	/// and yields null.
	/// </summary>
	static RecoveryQueue.Detail CreateRecoveryDetail(DataRow row)
	{
		try
		{
			return new RecoveryQueue.Detail()
			{
				purchase = new Purchase((string)row[receipt_]),
				consumed = (string)row[state_] == true.ToString()
			};
		}
		catch(Exception)
		{
		}

		return null;
	}

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		database = new SqliteDatabase(db_);
	}
		
	void OnEnable()
	{
		// Handlers are attached only while enabled; OnDisable detaches the same ones, so
		// re-enabling does not handle an event twice.
		OpenIABEventManager.queryInventorySucceededEvent	+= queryInventorySucceededEvent_;
		OpenIABEventManager.purchaseSucceededEvent			+= purchaseSucceededEvent_;
		OpenIABEventManager.consumePurchaseSucceededEvent	+= consumePurchaseSucceededEvent_;
	}

	void OnDisable()
	{
		OpenIABEventManager.queryInventorySucceededEvent	-= queryInventorySucceededEvent_;
		OpenIABEventManager.purchaseSucceededEvent			-= purchaseSucceededEvent_;
		OpenIABEventManager.consumePurchaseSucceededEvent	-= consumePurchaseSucceededEvent_;
	}
	#endregion

	#region Event Handler

	void queryInventorySucceededEvent_(Inventory inventory)
	{
		if(inventory != null)
		{
			List<Purchase> purchases = inventory.GetAllPurchases();

			foreach(Purchase purchase in purchases)
			{
				// Every purchase in a queried inventory is saved as unconsumed.
				SaveReceipt(purchase, false);
			}
		}

		if(queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(inventory);
		}
	}

	void purchaseSucceededEvent_(Purchase purchase)
	{
		SaveReceipt(purchase, false);

		if(purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}		
	}

	void consumePurchaseSucceededEvent_(Purchase purchase)
	{
		// A consumed purchase is saved again with the flag set rather than removed; removal is
		// left to DeleteReceipt.
		SaveReceipt(purchase, true);
	
		if(consumePurchaseSucceededEvent != null)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}

	#endregion
}
