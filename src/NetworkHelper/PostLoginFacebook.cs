/*
 * Describes the post_login_facebook request. pid, uuid and a Facebook id go out with platform 2
 * and the package version, and the reply returns a UserId and ApiKey like PostLogin. Connect
 * returns the connection at once.
 */
namespace NetworkHelper
{
    /// <summary>
    /// ユーザーIDを発行する(Facebook情報付き)
    /// </summary>
    public class PostLoginFacebook
    {
        private struct Args
        {
            public string       pid;
            public string       uuid;
            public string       facebook_id;
            public int          platform;
            public string       version;

            /// <summary>
            /// Takes the same arguments as PostLoginCheckFacebook and PostReloginFacebook; only the
            /// endpoint name differs.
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
        /// UserId and ApiKey are read-only and never assigned here, so a new instance holds 0 and
        /// null.
        /// </summary>
        public readonly uint                            UserId;
        public readonly string                          ApiKey;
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
				"post_login_facebook",
				new Args(pid, uuid, facebook_id),
				"http://app.game-server.example/bowling/", timeout: 30);
		}
        #endregion methods
    }
}
