using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  SQLite3 DataRow
/// </summary>
public class DataRow: Dictionary<string, object>
{
	
	/// <summary>
	/// Find a value by using indexer
	/// </summary>
	/// <param name="column">column name</param>
	/// <value></value>
	/// <returns>The row</returns>
	public new object this[string column]
	{
		// This hides the base indexer, so it applies only through a DataRow reference. An unknown
		// column returns null instead of throwing.
		get
		{
			if(ContainsKey(column))
			{
				return base[column];
			}
			return null;
		}
		set
		{
			// The setter adds a new column or overwrites an existing one.
			if(ContainsKey(column))
			{
				base[column]=value;
			}
			else
			{
				Add(column, value);
			}
		}
	}
}
