/*
 * Describes the get_facebook_friend request, which fetches one page of Facebook friends. Connect
 * sends the user id and api key, the Facebook id and access token, a limit and a page number, plus
 * platform 2 and the package version. The reply carries the friend list, each friend with a
 * StageId. It also carries a pester list, a PesterCount and OnePageFriendNum.
 */
namespace NetworkHelper
{
    /// <summary>
    /// Facebookフレンドを取得する
    /// </summary>
    public class GetFacebookFriend
    {
        /// <summary>
        /// Holds only a user id string; the entries arrive in PesterUserList.
        /// </summary>
        public class PesterUserListList
        {
            #region fields
            public string      PesterUserId;
            #endregion fields
        }

        public class FacebookFriendListList
        {
            #region fields
            public string      FacebookId;
            public string      FacebookName;
            public string      FacebookPicture;
            public ulong       StageId;
            #endregion fields
		}

        private struct Args
        {
            public ulong        user_id;
            public string       api_key;
            public string       facebook_id;
            public string       access_token;
            /// <summary>
            /// limit and page are passed through unchecked, so a limit or page of 0 goes to the
            /// server as is.
            /// </summary>
            public uint         limit;
            public uint         page;
            public int          platform;
            public string       version;

            public Args(ulong user_id, string api_key, string facebook_id, string access_token, uint limit, uint page)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.access_token = access_token;
                this.limit = limit;
                this.page = page;
                platform = 2;
                version = PackageUtility.version;
            }
        }

        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
        public readonly ushort                          PesterCount;
        public readonly ushort                          OnePageFriendNum;
        public PesterUserListList[]                     PesterUserList;
        public FacebookFriendListList[]                 FacebookFriendList;
        #endregion members

        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(ulong user_id, string api_key, string facebook_id, string access_token, uint limit, uint page)
        {
            // The timeout here is 60, double the 30 that most of these requests use.
            return Utility.Connect(
                "POST",
                "get_facebook_friend",
                new Args(user_id, api_key, facebook_id, access_token, limit, page),
                "http://app.game-server.example/bowling/", timeout: 60);
        }

        #endregion methods
    }
}
