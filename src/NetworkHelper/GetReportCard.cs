/*
 * Describes the get_report_card request, which fetches stage records for the friend_id passed in.
 * Connect posts the caller's user id and api key with that friend id, platform 2 and the package
 * version. Each reply entry holds a stage's score, achievement, unlock and extra-mission values
 * and a pin count.
 */
namespace NetworkHelper
{
    /// <summary>
    /// 通信簿を取得する
    /// </summary>
    public class GetReportCard
    {
        /// <summary>
        /// Has the same fields as GetStageList.StageListList except ClearReward, which this reply
        /// lacks.
        /// </summary>
        public class ReportCardData
        {
            #region fields
            public ulong       StageId;
            public ulong       Score;
            public ushort      Achievement;
            public ushort      Unlock;
            public ushort      ExtraMissionClear;
            public uint        PinCount;
            #endregion fields
		}

        /// <summary>
        /// Only Success and Maintenance are named. Status is a ushort and needs a cast to be
        /// compared with them.
        /// </summary>
        public enum StatusCode
        {
            Success = 0,
            Maintenance = 9500,
        }

        private struct Args
        {
            public ulong        user_id;
            public string       api_key;
            public string       friend_id;
            public int          platform;
            public string       version;

            public Args(ulong user_id, string api_key, string friend_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.friend_id = friend_id;
                platform = 2;
                version = PackageUtility.version;
            }
        }
		
        #region members
        public readonly string                          Method;
        public readonly ushort                          Status;
        public ReportCardData[]                         ReportCard;
        #endregion members
		
        #region methods
        /// <summary>
        /// Connect
        /// </summary>
		public static GameServer.Connection Connect(ulong user_id, string api_key, string friend_id)
        {
            return Utility.Connect(
                "POST",
                "get_report_card",
                new Args(user_id, api_key, friend_id),
                "http://app.game-server.example/bowling/", timeout: 30);
        }
        #endregion methods
    }
}
