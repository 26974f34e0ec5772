/*
 * Describes the get_maintenance_info request, whose reply holds a MaintenanceStatus and a
 * MaintenanceBody text. It needs no user id or api key, only the platform and the package version.
 * It goes to a different base address from the other requests here.
 */
namespace NetworkHelper
{
    /// <summary>
    /// メンテナンス情報を取得する
    /// </summary>
    public class GetMaintenanceInfo
    {
        private struct Args
        {
            public int          platform;
            public string       version;

            /// <summary>
            /// Unlike most Args here, this one takes the platform as a parameter; Connect passes 2.
            /// </summary>
            public Args(int platform)
            {
                this.platform = platform;
                version = PackageUtility.version;
            }
        }

        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
        public readonly ushort                          MaintenanceStatus;
        public readonly string                          MaintenanceBody;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect()
		{
			
			// DEBUG : デバッグ用サーバを使用する場合はここを変更してください.
			return Utility.Connect(
				"POST",
				"get_maintenance_info",
				new Args(2),
				"http://notice.game-server.example/bowling/", timeout: 30);
		}
        #endregion methods
    }
}
