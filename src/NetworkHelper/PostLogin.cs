/*
 * Describes the post_login request. It sends pid and uuid with platform 2 and the package version,
 * and its reply holds a UserId and ApiKey. Connect returns the pending connection without waiting.
 */
namespace NetworkHelper
{
    /// <summary>
    /// ユーザーIDを発行する
    /// </summary>
    public class PostLogin
    {
        private struct Args
        {
            public string       pid;
            public string       uuid;
            public int          platform;
            public string       version;

            public Args(string pid, string uuid)
            {
                this.pid = pid;
                this.uuid = uuid;
                platform = 2;
                version = PackageUtility.version;
            }
        }

        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
        /// <summary>
        /// UserId is a uint, while most requests take user_id as a ulong, so passing it on widens
        /// it without loss.
        /// </summary>
        public readonly uint                            UserId;
        public readonly string                          ApiKey;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(string pid, string uuid)
		{
			
			// DEBUG : デバッグ用サーバを使用する場合はここを変更してください.
			return Utility.Connect(
				"POST",
				"post_login",
				new Args(pid, uuid),
				"http://app.game-server.example/bowling/", timeout: 30);
		}
        #endregion methods
    }
}
