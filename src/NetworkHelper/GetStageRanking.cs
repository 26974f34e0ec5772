/*
 * Describes the get_stage_ranking request, which fetches the ranking for one stage. Connect sends
 * the user id and api key, the stage id, the Facebook id and access token, platform 2 and the
 * package version, with a timeout of 60. The reply echoes StageId and carries a Ranking list, each
 * entry with a Rank, Facebook id, name, picture and Score. It also carries a pester list and
 * count.
 */
namespace NetworkHelper
{
    /// <summary>
    /// ステージごとのランキングを取得する
    /// </summary>
    public class GetStageRanking
    {
        /// <summary>
        /// Same shape as the pester entries of GetFacebookFriend and GetUserData, yet a distinct
        /// type.
        /// </summary>
        public class PesterUserListList
        {
            #region fields
            public string      PesterUserId;
            #endregion fields
        }

        public class RankingList
        {
            #region fields
            /// <summary>
            /// Rank is a ushort, so it cannot hold a rank above 65535.
            /// </summary>
            public ushort      Rank;
            public string      FacebookId;
            public string      FacebookName;
            public string      FacebookPicture;
            public ulong       Score;
            #endregion fields
		}

        private struct Args
        {
            public ulong        user_id;
            public string       api_key;
            public ulong        stage_id;
            public string       facebook_id;
            public string       access_token;
            public int          platform;
            public string       version;

            public Args(ulong user_id, string api_key, ulong stage_id, string facebook_id, string access_token)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.stage_id = stage_id;
                this.facebook_id = facebook_id;
                this.access_token = access_token;
                platform = 2;
                version = PackageUtility.version;
            }
        }
		
        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
        /// <summary>
        /// The StageId in the reply is separate from the stage_id argument; nothing here checks
        /// that they match.
        /// </summary>
        public readonly ulong                           StageId;
        public readonly ushort                          PesterCount;
        public PesterUserListList[]                     PesterUserList;
        public RankingList[]                            Ranking;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
		public static GameServer.Connection Connect(ulong user_id, string api_key, ulong stage_id, string facebook_id, string access_token)
        {
            return Utility.Connect(
                "POST",
                "get_stage_ranking",
                new Args(user_id, api_key, stage_id, facebook_id, access_token),
                "http://app.game-server.example/bowling/", timeout: 60);
        }
        #endregion methods
    }
}
