/*
 * Describes the get_user_data request, the broadest reply among these helpers. It bundles the
 * user's currencies, energy, codes and post counts; the stage, card, cat, barricade and share
 * lists; and the Facebook friend and pester data. Connect sends the user id, api key, Facebook id
 * and access token with platform 2 and the package version, using a timeout of 60. Several nested
 * list types repeat those of GetStageList, GetCardList and GetFacebookFriend field for field, but
 * they are distinct types.
 */
namespace NetworkHelper
{
    /// <summary>
    /// ユーザー情報を取得する
    /// </summary>
    public class GetUserData
    {
        /// <summary>
        /// One share entry: a ShareId and its Shared value.
        /// </summary>
        public class ShareDataListList
        {
            #region fields
            public ushort      ShareId;
            public ushort      Shared;
            #endregion fields
		}

        public class StageListList
        {
            #region fields
            public ulong StageId;
            public ulong Score;
            public ushort Achievement;
            public ushort Unlock;
            public ushort ExtraMissionClear;
            public ushort ClearReward;
            public uint PinCount;
            #endregion fields
		}

        public class CardListList
        {
            #region fields
            public uint CardId;
            public ushort Unlock;
            #endregion fields
        }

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
            public int          platform;
            public string       version;

            /// <summary>
            /// The Facebook id and access token are stored as given; null strings go into Args
            /// without checks.
            /// </summary>
            public Args(ulong user_id, string api_key, string facebook_id, string access_token)
            {
                this.user_id = user_id;
                this.api_key = api_key;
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
        /// CatCoin, Energy and EnergyMax are ulong, while GoldTuna is uint.
        /// </summary>
        public readonly ulong                           CatCoin;
        public readonly ulong                           StageId;
        public readonly ulong                           LatestStageId;
        public readonly uint                            GoldTuna;
        public readonly ulong                           Energy;
        public readonly ulong                           EnergyMax;
        /// <summary>
        /// EnergyChangeDate and ServerDate stay as strings; nothing in this class parses them.
        /// </summary>
        public readonly string                          EnergyChangeDate;
        public readonly string                          ServerDate;
        public readonly string                          InviteCode;
        /// <summary>
        /// EnterInviteCode is a ushort, not a bool, and this class gives no meaning to its values.
        /// </summary>
        public readonly ushort                          EnterInviteCode;
        public readonly string                          InquiryCode;
        public readonly uint                            NewPostCount;
        public readonly uint                            PostCount;
        public ShareDataListList[]                      ShareDataList;
        public StageListList[]                          StageList;
        /// <summary>
        /// CatList uses the shared Cat type and is read-only. BarricadeList below uses the shared
        /// Barricade type, whose ulong id differs from the uint barricade_id that
        /// PutBarricadeUnlock sends.
        /// </summary>
        public readonly Cat[]                           CatList;
        public CardListList[]                           CardList;
        public readonly ushort                          PesterCount;
        public readonly ushort                          OnePageFriendNum;
        public PesterUserListList[]                     PesterUserList;
        public FacebookFriendListList[]                 FacebookFriendList;
        public Barricade[]                              BarricadeList;
        #endregion members

        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(ulong user_id, string api_key, string facebook_id, string access_token)
		{
            return Utility.Connect(
                "POST",
                "get_user_data",
                new Args(user_id, api_key, facebook_id, access_token),
                "http://app.game-server.example/bowling/", timeout: 60);
        }
        #endregion methods
    }
}
