// Part of the SQLite wrapper stand-in (see SqliteDatabase.cs): the database templates the app ships,
// read from this assembly's resources. It also gives the `Database` namespace that KPIHelper.cs names
// in a using line.
using System.IO;

namespace Database
{
	internal static class StreamingAssets
	{
		// The SQL that creates the database <dbName>, or null when the app ships none.
		public static string Read(string dbName)
		{
			using (Stream stream = typeof(StreamingAssets).Assembly.GetManifestResourceStream("StreamingAssets/" + dbName + ".sql"))
			{
				if (stream == null) return null;
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
