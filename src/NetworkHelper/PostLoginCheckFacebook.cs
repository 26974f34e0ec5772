/*
 * Describes the post_login_check_facebook request, which sends pid, uuid and a Facebook id with
 * platform 2 and the package version. The reply holds a Login value beside Method and Status.
 */
namespace NetworkHelper
{
    /// <summary>
    /// FacebookのアカウントがGameServer側に登録済であるか
    /// </summary>
    public class PostLoginCheckFacebook
    {
        private struct Args
        {
            public string       pid;
            public string       uuid;
            public string       facebook_id;
            public int          platform;
            public string       version;

            /// <summary>
            /// facebook_id is stored as given, including null or empty text.
            /// </summary>
            public Args(string pid, string uuid, string facebook_id)
            {
                this.pid = pid;
                this.uuid = uuid;
                this.facebook_id = facebook_id;
                platform = 2;
                version = PackageUtility.version;
            }
        }

        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
        /// <summary>
        /// Login is a uint; this class gives it no meaning beyond the number the reply carries.
        /// </summary>
        public readonly uint                            Login;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
		public static GameServer.Connection Connect(string pid, string uuid, string facebook_id)
		{
			
			// DEBUG : デバッグ用サーバを使用する場合はここを変更してください.
			return Utility.Connect(
				"POST",
				"post_login_check_facebook",
				new Args(pid, uuid, facebook_id),
				"http://app.game-server.example/bowling/", timeout: 30);
		}
        #endregion methods
    }
}
