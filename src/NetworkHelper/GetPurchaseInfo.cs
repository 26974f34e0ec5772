/*
 * Describes the get_purchase_info request and its reply, which holds GoldTuna and GoldTunaFree
 * counts. Connect posts the user id, api key, platform value 2 and package version. It returns the
 * connection without waiting.
 */
namespace NetworkHelper
{
    /// <summary>
    /// 購入額情報を取得する
    /// </summary>
    public class GetPurchaseInfo
    {
        /// <summary>
        /// Named values for comparing against Status; Status is a ushort, so the comparison needs a
        /// cast.
        /// </summary>
        public enum StatusCode
        {
            Success = 0,
            Maintenance = 9500,
        }

        private struct Args
        {
            public ulong        user_id;
            public string       api_key;
            public int          platform;
            public string       version;

            public Args(ulong user_id, string api_key)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                platform = 2;
                version = PackageUtility.version;
            }
        }

        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
		/// <summary>
		/// Both counts are uint, so neither can be negative.
		/// </summary>
		public readonly uint							GoldTuna;
		public readonly uint							GoldTunaFree;
		#endregion members

        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(ulong user_id, string api_key)
        {
            return Utility.Connect(
                "POST",
                "get_purchase_info",
                new Args(user_id, api_key),
                "http://app.game-server.example/bowling/", timeout: 30);
        }
        #endregion methods
    }
}
