/*
 * Describes the get_event_list request and its reply: a list of events, each with an id, a name
 * and start and end dates, plus a NoticeUrl. Connect posts the user id, api key, platform value 2
 * and package version. It returns the connection at once.
 */
namespace NetworkHelper
{
    /// <summary>
    /// イベント情報を取得する
    /// </summary>
    public class GetEventList
    {
        public class EventData
        {
            #region fields
            public uint        EventId;
            public string      EventName;
            /// <summary>
            /// Dates stay as strings; nothing here parses or checks them.
            /// </summary>
            public string      StartDate;
            public string      EndDate;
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
        /// NoticeUrl is read-only and, like Method and Status, never assigned here, so a new
        /// instance holds null.
        /// </summary>
        public readonly string                          NoticeUrl;
        public EventData[]                              EventList;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(ulong user_id, string api_key)
		{
            return Utility.Connect(
                "POST",
                "get_event_list",
                new Args(user_id, api_key),
                "http://app.game-server.example/bowling/", timeout: 30);
        }
        #endregion methods
    }
}
