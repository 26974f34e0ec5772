// Stand-in for the SQLite wrapper's SqliteDatabase (src holds the rest of that wrapper: DataTable,
// DataRow, SqliteException), on Microsoft.Data.Sqlite. The database is a file under
// Application.persistentDataPath; the first time it is opened it is made from the template the app
// ships for it (src/StreamingAssets/<name>.sql), as the wrapper copies its database out of
// StreamingAssets. Results fill the project's DataTable; errors throw the project's SqliteException.
using System;
using System.IO;
using UnityEngine;
using Sql = Microsoft.Data.Sqlite;

public class SqliteDatabase
{
	readonly string path_;

	public SqliteDatabase(string dbName)
	{
		path_ = Path.Combine(Application.persistentDataPath, dbName);
		if (!File.Exists(path_))
		{
			string template = Database.StreamingAssets.Read(dbName);
			Run(connection =>
			{
				if (template != null)
				{
					using (Sql.SqliteCommand command = connection.CreateCommand())
					{
						command.CommandText = template;
						command.ExecuteNonQuery();
					}
				}
				return 0;
			});
		}
	}

	public void ExecuteNonQuery(string query)
	{
		Run(connection =>
		{
			using (Sql.SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = query;
				return command.ExecuteNonQuery();
			}
		});
	}

	public DataTable ExecuteQuery(string query)
	{
		return Run(connection =>
		{
			DataTable table = new DataTable();
			using (Sql.SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = query;
				using (Sql.SqliteDataReader reader = command.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						table.Columns.Add(reader.GetName(i));
					}
					while (reader.Read())
					{
						object[] values = new object[reader.FieldCount];
						for (int i = 0; i < reader.FieldCount; i++)
						{
							values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
						}
						table.AddRow(values);
					}
				}
			}
			return table;
		});
	}

	// One connection per call, closed afterwards (no pooling keeps no file open between calls).
	T Run<T>(Func<Sql.SqliteConnection, T> work)
	{
		try
		{
			Sql.SqliteConnectionStringBuilder settings = new Sql.SqliteConnectionStringBuilder { DataSource = path_, Pooling = false };
			using (Sql.SqliteConnection connection = new Sql.SqliteConnection(settings.ToString()))
			{
				connection.Open();
				return work(connection);
			}
		}
		catch (Sql.SqliteException e)
		{
			throw new SqliteException(e.Message);
		}
	}
}
