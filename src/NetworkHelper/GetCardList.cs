/*
 * Describes the get_card_list request and its reply, a list of card ids each with an Unlock value.
 * Connect sends the user id and api key together with platform 2 and the package version. It
 * returns the connection without waiting.
 */
namespace NetworkHelper
{
    /// <summary>
    /// カード情報を取得する
    /// </summary>
    public class GetCardList
    {
        public class CardListList
        {
            #region fields
            public uint        CardId;
            public ushort      Unlock;
            #endregion fields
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
        /// CardList is the only reply-specific member. Method and Status are never assigned here,
        /// so a fresh instance holds null and 0.
        /// </summary>
        public CardListList[]                           CardList;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(ulong user_id, string api_key)
        {
            return Utility.Connect(
                "POST",
                "get_card_list",
                new Args(user_id, api_key),
                "http://app.game-server.example/bowling/", timeout: 30);
        }
        #endregion methods
    }
}
