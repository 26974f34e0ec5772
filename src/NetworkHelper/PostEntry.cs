/*
 * Describes the post_entry request, whose reply holds only Method and Status. Connect sends pid
 * and uuid with platform value 2 and the package version, but no user id or api key. It uses a
 * timeout of 60.
 */
namespace NetworkHelper
{
    /// <summary>
    /// アカウント連携権限確認.
    /// </summary>
    public class PostEntry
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
        /// <summary>
        /// The reply has no other data, so the caller can read the outcome only from Status.
        /// </summary>
        public readonly string        Method;
        public readonly ushort        Status;
        #endregion members

        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(string pid, string uuid)
		{
			return Utility.Connect(
                "POST", 
                "post_entry", 
				new Args(pid, uuid),
				"http://app.game-server.example/bowling/", timeout: 60);
        }
        #endregion methods
    }
}
