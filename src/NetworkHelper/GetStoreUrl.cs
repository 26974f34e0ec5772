/*
 * Describes the get_store_url request, whose reply carries a StoreUrl. No user id or api key is
 * sent; Connect passes platform 2 and the package version straight to the Args constructor.
 */
namespace NetworkHelper
{
	/// <summary>
	/// ストアURLを取得する
	/// </summary>
	public class GetStoreUrl
	{
		private struct Args
		{
			public int          platform;
			public string       version;

			/// <summary>
			/// Both values come from the caller, so Connect alone decides them.
			/// </summary>
			public Args(int platform, string version)
			{
				this.platform = platform;
				this.version = version;
			}
		}

		#region members
		public readonly string                          Method;
		public readonly ushort                          Status;
		public readonly string                          StoreUrl;
		#endregion members
		
		#region methods
		/// <summary>
		/// Connect
		/// </summary>
		public static GameServer.Connection Connect()
		{
			return Utility.Connect(
				"POST",
				"get_store_url",
				new Args(2, PackageUtility.version),
				"http://app.game-server.example/bowling/", timeout: 30);
		}
		#endregion methods
	}
}
