/*
 * Describes the put_buy_cat request, which sends the user id, api key and a cat id with platform 2
 * and the package version. The reply carries CatCoin and GoldTuna values with the CatId and its
 * Stock, the same pair that the shared Cat type holds.
 */
namespace NetworkHelper
{
	/// <summary>
	/// 猫を購入する
	/// </summary>
	public class PutBuyCat
	{
		private struct Args
		{
			public ulong        user_id;
			public string       api_key;
			public ulong        cat_id;
			public int          platform;
			public string       version;

			public Args(ulong user_id, string api_key, ulong cat_id)
			{
				this.user_id = user_id;
				this.api_key = api_key;
				this.cat_id = cat_id;
				platform = 2;
				version = PackageUtility.version;
			}
		}

		#region members
		public readonly string      Method;
		public readonly ushort      Status;
		public readonly ulong       CatCoin;
		public readonly uint		GoldTuna;
		/// <summary>
		/// CatId and Stock match the types of Cat's constructor parameters, so a caller can build a
		/// Cat from them directly.
		/// </summary>
		public readonly ulong       CatId;
		public readonly uint        Stock;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
		public static GameServer.Connection Connect(ulong user_id, string api_key, ulong cat_id)
		{
            return Utility.Connect(
                "POST",
                "put_buy_cat",
                new Args(user_id, api_key, cat_id),
                "http://app.game-server.example/bowling/", timeout: 30);
        }
        #endregion methods
    }
}
