/*
 * Describes the get_post_data request and the MessageDetail entries of its reply. Connect posts
 * the user id, api key and Facebook id, with platform value 2 and the package version, and returns
 * the pending connection. MessageDetail is an immutable record: every field is read-only and set
 * only through its constructor.
 */
namespace NetworkHelper
{
    public class MessageDetail
    {
        public readonly uint   Id;
        public readonly ushort PostType;
        public readonly uint   PostId;
        public readonly string FriendFacebookId;
        public readonly string Title;
        public readonly string Message;
        public readonly ushort MailType;
        public readonly ushort ItemType;
        public readonly uint   ItemId;
        public readonly uint   ItemQunantity;
        public readonly ushort PostRead;

        
        /// <summary>
        /// Parameters map one to one onto fields in declaration order. Swapping two arguments of
        /// the same type, such as the ushort posttype and mailtype, is not caught by the compiler.
        /// </summary>
        public MessageDetail(uint id, ushort posttype, uint postid, string friendid, string title, string message, ushort mailtype, ushort itemtype, uint itemid, uint itemqunantity, ushort postread)
        {
            Id               = id;
            PostType         = posttype;
            PostId           = postid;
            FriendFacebookId = friendid;
            Title            = title;
            Message          = message;
            MailType         = mailtype;
            ItemType         = itemtype;
            ItemId           = itemid;
            ItemQunantity    = itemqunantity;
            PostRead         = postread;
		}
    }


    /// <summary>
    /// ポスト情報を取得する
    /// </summary>
    public class GetPostData
    {
        private struct Args
        {
            public ulong        user_id;
            public string       api_key;
            public string       facebook_id;
            public int          platform;
            public string       version;

            public Args(ulong user_id, string api_key, string facebook_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                platform = 2;
                version = PackageUtility.version;
            }
        }

        #region members
        public readonly string          Method;
        public readonly ushort          Status;
        /// <summary>
        /// PostList is writable, unlike the header fields. Method and Status are never assigned
        /// here, so a new instance holds null and 0.
        /// </summary>
        public MessageDetail[]         PostList;
        #endregion members

        #region methods
        /// <summary>
        /// Connect
        /// </summary>
        public static GameServer.Connection Connect(ulong user_id, string api_key, string facebook_id)
        {
            return Utility.Connect(
                "POST",
                "get_post_data",
                new Args(user_id, api_key, facebook_id),
                "http://app.game-server.example/bowling/", timeout: 30);
        }
        #endregion methods
    }
}
