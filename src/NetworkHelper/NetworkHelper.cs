/*
 * Each Put* class pairs a set of reply fields with a static Connect that copies its arguments into
 * a private Args struct and hands it to Utility.Connect under a fixed API name, always with the
 * POST method. Every Args constructor also stamps the Android platform code and
 * PackageUtility.version, so callers never supply those two values. Utility.Connect serializes the
 * struct with a MsgPack ObjectPacker, configures and sends a GameServer.Connection, and returns
 * it. UnpackResponse later turns that connection's responseBytes into a typed object. No reply
 * field is assigned anywhere in this file, so the fields hold values only when an instance comes
 * out of the unpacker.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NetworkHelper
{
    /// <summary>
    /// Reply shape and request builder for put_cat_consume: the request names a play and a cat by
    /// id, and the reply reports Stock and ConsumptionStock as unsigned 32-bit counts next to
    /// Status.
    /// </summary>
    public class PutCatConsume
    {
        /// <summary>
        /// Method appears in every reply class here; like the readonly fields beside it, it has a
        /// value only when the unpacker builds the instance.
        /// </summary>
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // CatID
        public readonly ulong CatId;

        // 耐久力
        public readonly uint Stock;

        public readonly uint ConsumptionStock;

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="play_id">プレイID</param>
        /// <param name="cat_id">CatID</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string play_id, ulong cat_id)
        {
            // Args is a struct, so this is a value copy of the four arguments plus the platform
            // and version stamps; passing it to Utility.Connect as object boxes it, and later
            // changes to the caller's variables do not reach it.
            var arg = new Args(user_id, api_key, play_id, cat_id);
            // No host or timeout is passed, so Utility.Connect's defaults apply: the standard host
            // and 30 seconds.
            return Utility.Connect("POST", "put_cat_consume", arg);
        }

        #region -- Append infrastructure
        /// <summary>
        /// Private, so Connect is the only way to build this request body; the struct exists only
        /// to be packed.
        /// </summary>
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public string play_id;
            public ulong cat_id;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key, string play_id, ulong cat_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.play_id = play_id;
                this.cat_id = cat_id;
                // The platform code is fixed to Android whatever device runs the game, and the
                // version is read from PackageUtility.version when the struct is built.
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;

            }
        }
        #endregion
    }
    /// <summary>
    /// Reply shape and request for put_check_energy: only the user id and key are sent, and the
    /// reply carries current and maximum energy plus EnergyChangeDate and ServerDate, both kept as
    /// text rather than parsed.
    /// </summary>
    public class PutCheckEnergy
    {
        public readonly string Method;
        // ステータス
        public readonly ushort Status;
        // エネルギー
        public readonly UInt64 Energy;
        // エネルギーの最大値
        public readonly UInt64 EnergyMax;
        // エネルギーを配ったデイト
        public readonly string EnergyChangeDate;
        // サーバタイム
        public readonly string ServerDate;

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key)
        {
            // Only the user id and key vary between calls; the platform and version are added by
            // the Args constructor.
            var arg = new Args(user_id, api_key);
            return Utility.Connect("POST", "put_check_energy", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Same request body as PutCheckEnergy but sent to put_energy_recovery; its reply adds a
    /// GoldTuna count to the energy fields and both date strings.
    /// </summary>
    public class PutEnergyRecovery
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // モスの数
        public readonly UInt32 GoldTuna;

        // エネルギー
        public readonly UInt64 Energy;

        // エネルギーの最大値
        public readonly UInt64 EnergyMax;

        // エネルギーを配ったデイト
        public readonly string EnergyChangeDate;

        // サーバタイム
        public readonly string ServerDate;

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key)
        {
            // The API name is the only thing that separates this call from PutCheckEnergy on the
            // client side.
            var arg = new Args(user_id, api_key);
            return Utility.Connect("POST", "put_energy_recovery", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Sends the invitation code string unchanged to put_enter_invite_code; the reply carries a
    /// CatCoin value as a 64-bit number next to Status.
    /// </summary>
    public class PutEnterInviteCode
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // キャットコイン
        public readonly UInt64 CatCoin;

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="invitation_code">招待コード</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string invitation_code)
        {
            // The invitation code goes out as given, with no trimming or validation on this side.
            var arg = new Args(user_id, api_key, invitation_code);
            return Utility.Connect("POST", "put_enter_invite_code", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public string invitation_code;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key, string invitation_code)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.invitation_code = invitation_code;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Sends the player's Facebook id and an array of InviteList entries to put_facebook_invite;
    /// the reply returns new-post and total post counts.
    /// </summary>
    public class PutFacebookInvite
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // 新規ポスト数
        public readonly UInt32 NewPostCount;

        // ポスト数
        public readonly UInt32 PostCount;

        /// <summary>
        /// Each entry holds a single friend_id; Args keeps the caller's array itself, and
        /// Utility.Connect packs it before returning.
        /// </summary>
        public class InviteList
        {
            // FacebookID
            public string friend_id;
        }

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="invite_list">FriendIDリスト</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, InviteList[] invite_list)
        {
            // A null or empty invite_list is passed through unchanged to the packer.
            var arg = new Args(user_id, api_key, facebook_id, invite_list);
            return Utility.Connect("POST", "put_facebook_invite", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public string facebook_id;
            public InviteList[] invite_list;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, InviteList[] invite_list)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.invite_list = invite_list;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Sends the player's Facebook id and name with a PostList array of friend ids to
    /// put_give_energy; the reply has only Method and Status.
    /// </summary>
    public class PutGiveEnergy
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        /// <summary>
        /// Each entry carries just one friend_id string; the array is stored in Args as given.
        /// </summary>
        public class PostList
        {
        // FacebookID
        public string friend_id;	        //0:data-type,1:object
        }

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="facebook_name">Facebook名</param>
        /// <param name="post_list">FriendIDリスト</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, string facebook_name, PostList[] post_list)
        {
            // facebook_name is sent alongside facebook_id, unlike PutFacebookInvite, which sends
            // only the id.
            var arg = new Args(user_id, api_key, facebook_id, facebook_name, post_list);
            return Utility.Connect("POST", "put_give_energy", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public string facebook_id;
            public string facebook_name;
            public PostList[] post_list;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, string facebook_name, PostList[] post_list)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.facebook_name = facebook_name;
                this.post_list = post_list;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Reports dialog usage records to put_kpi_dialog; each DialogList entry carries its date and
    /// the dialog, origin and selected ids, all as strings.
    /// </summary>
    public class PutKpiDialog
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        /// <summary>
        /// Every field is a string, including the date, so formatting the date is the caller's job.
        /// </summary>
        public class DialogList
        {
            // 日付
            public string date;

            // ダイアログID
            public string dialog_id;

            // 来た場所ID
            public string come_id;

            // 押した場所ID
            public string select_id;
        }

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="dialog_list">ダイアログリスト</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, DialogList[] dialog_list)
        {
            var arg = new Args(user_id, api_key, dialog_list);
            return Utility.Connect("POST", "put_kpi_dialog", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public DialogList[] dialog_list;
            /// <summary>
            /// Unlike most requests here, platform is a ushort in this struct, while PutPurchase
            /// and PutReceiptCheck use uint and the rest int; the Android code is cast to match
            /// each declaration.
            /// </summary>
            public ushort platform;
            public string version;

            public Args(UInt64 user_id, string api_key, DialogList[] dialog_list)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.dialog_list = dialog_list;
                this.platform = (ushort)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Calls put_login_bonus; the reply carries the whole bonus table, the lap and day position,
    /// what this call granted, updated CatCoin and GoldTuna totals, post counts and a CatList of
    /// Cat entries.
    /// </summary>
    public class PutLoginBonus
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        /// <summary>
        /// One LoginTableList row per table day; each row names a reward by type, id and count,
        /// using the type numbering in RewardType's comment. Unlike the fields below it, this array
        /// is not readonly.
        /// </summary>
        public LoginTableList[] LoginTable    ;	//0:data-type,1:array
        public class LoginTableList
        {
        // 経験日数
        public ushort Days ;	//0:data-type,1:num

        // 1:キャットチップ、2:ツナ、3:ケーキ(カード)、4:キャット、5:道具
        public ushort RewardType ;	//0:data-type,1:num

        // 報酬のID
        public ulong RewardId ;	//0:data-type,1:num

        // 配布数
        public ushort RewardCount ;	//0:data-type,1:num
        }

        // 取得週(0から)
        public readonly ushort LoginLap;            //0:data-type,1:num

        // 取得日数(0から)、ログインボーナスの獲得をおこなったらここをアップしてください
        public readonly ushort LoginDays;            //0:data-type,1:num

        // 今回のボーナスを受け取ったかどうか
        public readonly ushort BonusReceive;            //0:data-type,1:num

        // 今回の報酬タイプ
        public readonly ushort BonusType;            //0:data-type,1:num

        // 今回の報酬ID
        public readonly ulong BonusItem;            //0:data-type,1:num

        // 今回の報酬数
        public readonly ushort BonusCount;            //0:data-type,1:num

        // キャットコイン
        public readonly ulong CatCoin;            //0:data-type,1:num

        // ツナ
        public readonly uint GoldTuna;            //0:data-type,1:num

        // 新規ポスト数
        public readonly uint NewPostCount;            //0:data-type,1:num

        // ポスト数
        public readonly uint PostCount;            //0:data-type,1:num

        // キャット1～3
        public readonly Cat[] CatList    ;	//0:data-type,2:map

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id)
        {
            var arg = new Args(user_id, api_key, facebook_id);
            // Sent with the default host and 30-second timeout, like the other non-purchase calls.
            return Utility.Connect("POST", "put_login_bonus", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;	//0:data-type,1:num
            public string api_key;	//0:data-type,4:text
            public string facebook_id;	//0:data-type,4:text
            public int platform;	//0:data-type,1:num
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Receives a batch of posts through put_post_all_receive: the caller lists post ids in
    /// RequestPostList entries, and the reply returns energy, the two date strings and a PostList
    /// of MessageDetail entries.
    /// </summary>
    public class PutPostAllReceive
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // エネルギー
        public readonly UInt64 Energy;

        // エネルギーを配ったデイト
        public readonly string EnergyChangeDate;

        // サーバタイム
        public readonly string ServerDate;

        /// <summary>
        /// PostList is a public, non-readonly array, unlike the readonly fields above it.
        /// </summary>
        public MessageDetail[] PostList;	//0:data-type,2:map
        /// <summary>
        /// Request-side entry holding a 32-bit post id; only this type goes out in the request,
        /// while the reply uses MessageDetail.
        /// </summary>
        public class RequestPostList
        {
            // ポストID
            public UInt32 post_id;	//0:data-type,1:num
        }

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="post_lis">ポストリスト</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, RequestPostList[] post_lis)
        {
            // The parameter is spelled post_lis, but it lands in the Args field post_list.
            var arg = new Args(user_id, api_key, facebook_id, post_lis);
            return Utility.Connect("POST", "put_post_all_receive", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;	//0:data-type,1:num
            public string api_key;	//0:data-type,4:text
            public string facebook_id;	//0:data-type,4:text
            public RequestPostList[] post_list;	//0:data-type,1:array
            public int platform;	//0:data-type,1:num
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, RequestPostList[] post_list)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.post_list = post_list;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Targets one post by type and id through put_post_delete; the reply returns a PostList of
    /// MessageDetail entries.
    /// </summary>
    public class PutPostDelete
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // posuto dato
        public MessageDetail[] PostList;	//0:data-type,2:map

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="post_type">ポストタイプ</param>
        /// <param name="post_id">ポストID</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, ushort post_type, uint post_id)
        {
            var arg = new Args(user_id, api_key, facebook_id, post_type, post_id);
            return Utility.Connect("POST", "put_post_delete", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;	//0:data-type,1:num
            public string api_key;	//0:data-type,4:text
            public string facebook_id;	//0:data-type,4:text
            /// <summary>
            /// post_type is a ushort and post_id a uint, the same widths PutPostRead uses.
            /// </summary>
            public ushort post_type;	//0:data-type,, ポストタイプ
            public uint post_id;	//0:data-type,, ポストID
            public int platform;	//0:data-type,1:num
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, ushort post_type, uint post_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.post_type = post_type;
                this.post_id = post_id;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Same request shape as PutPostDelete, sent to put_post_read; its reply is the broadest of the
    /// post calls, carrying energy, dates, GoldTuna, CatCoin, a CatList and a PostList.
    /// </summary>
    public class PutPostRead
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // エネルギー
        public readonly UInt64 Energy;

        // エネルギーを配ったデイト
        public readonly string EnergyChangeDate;

        // サーバタイム
        public readonly string ServerDate;

        // ツナ
        public readonly uint GoldTuna;

        // キャットコイン
        public readonly ulong CatCoin;

        public Cat[] CatList;	//0:data-type,2:map
        public MessageDetail[] PostList;	//0:data-type,2:map

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="post_type">ポストタイプ</param>
        /// <param name="post_id">ポストID</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, ushort post_type, uint post_id)
        {
            // Only the API name differs from PutPostDelete's Connect.
            var arg = new Args(user_id, api_key, facebook_id, post_type, post_id);
            return Utility.Connect("POST", "put_post_read", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;	//0:data-type,1:num
            public string api_key;	//0:data-type,4:text
            public string facebook_id;	//0:data-type,4:text
            public ushort post_type;	//0:data-type,1:num
            public uint post_id;	//0:data-type,1:num
            public int platform;	//0:data-type,1:num
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, ushort post_type, uint post_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.post_type = post_type;
                this.post_id = post_id;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Forwards a store purchase receipt and its signature string to put_purchase; the reply
    /// carries a GoldTuna count and ProductIdList, an array of product id strings.
    /// </summary>
    public class PutPurchase
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // モスの数
        public readonly uint GoldTuna;

        public readonly string[] ProductIdList;	//0:data-type,1:array

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="purchase">レシート</param>
        /// <param name="signature">署名キー</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string purchase, string signature)
        {
            var arg = new Args(user_id, api_key, purchase, signature);
            // Purchase-related calls pass the host explicitly, the same string as
            // Utility.Connect's default, and double the timeout from 30 to 60 seconds.
            return Utility.Connect("POST", "put_purchase", arg, "http://app.game-server.example/bowling/", 60.0f);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;	//0:data-type,1:num
            public string api_key;	//0:data-type,4:text
            public uint platform;	//0:data-type,1:num
            public string purchase;	//0:data-type,4:text
            public string signature;	//0:data-type,4:text
            public string version;

            public Args(UInt64 user_id, string api_key, string purchase, string signature)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.purchase = purchase;
                this.platform = (uint)Platform.Android;
                this.signature = signature;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Request identical to PutPurchase in fields, host and 60-second timeout but sent to
    /// put_receipt_check; the reply has only Method and Status.
    /// </summary>
    public class PutReceiptCheck
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="purchase">レシート</param>
        /// <param name="signature">署名キー</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string purchase, string signature)
        {
            var arg = new Args(user_id, api_key, purchase, signature);
            // The receipt and signature go out exactly as passed in.
            return Utility.Connect("POST", "put_receipt_check", arg, "http://app.game-server.example/bowling/", 60.0f);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;	//0:data-type,1:num
            public string api_key;	//0:data-type,4:text
            public uint platform;	//0:data-type,1:num
            public string purchase;	//0:data-type,4:text
            public string signature;	//0:data-type,4:text
            public string version;

            public Args(UInt64 user_id, string api_key, string purchase, string signature)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.purchase = purchase;
                this.platform = (uint)Platform.Android;
                this.signature = signature;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Reports a share action by share_id through put_share; the reply lists ShareDataList rows of
    /// a ShareId and a Shared value, plus post counts.
    /// </summary>
    public class PutShare
    {
        public readonly string Method	;	//0:data-type,1:str	,method

        // ステータス
        public readonly ushort Status	;	//0:data-type,1:num	, ステータス

        /// <summary>
        /// Public and non-readonly, unlike the count fields around it.
        /// </summary>
        public ShareDataListList[] ShareDataList ;	//0:data-type,1:array	,

        public class ShareDataListList
        {
            public UInt16 ShareId	;	//0:data-type,1:num
            public UInt16 Shared	;	//0:data-type,1:num
        }

        // 新規ポスト数
        public readonly UInt32 NewPostCount	;	//0:data-type,1:num	, 新規ポスト数

        // ポスト数
        public readonly UInt32 PostCount	;	//0:data-type,1:num	, ポスト数

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="share_id">Share ID</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, UInt16 share_id)
        {
            // Connect takes facebook_id before share_id, matching the Args constructor, even
            // though the struct declares share_id first.
            var arg = new Args(user_id, api_key, facebook_id, share_id);
            return Utility.Connect("POST", "put_share", arg);
        }

        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id	;	//0:data-type,1:num
            public string api_key	;	//0:data-type,4:text
            public UInt16 share_id	;	//0:data-type,1:num
            public string facebook_id	;	//0:data-type,4:text
            public int platform	;	//0:data-type,1:num
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, UInt16 share_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.share_id = share_id;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }

    /// <summary>
    /// Submits a finished stage through put_stage_result, sending result values both plainly and as
    /// SHA-1 digests that include api_key; the reply reports unlocks, card gains, first-clear and
    /// perfect values, currency totals, score and post counts.
    /// </summary>
    public class PutStageResult
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // 解除していきます
        public readonly ushort UnlockStageId;

        // 解除していきます
        public readonly uint UnlockSpecialStageId;

        // カードID
        public readonly uint Card;

        // 新しいカードをゲット
        public readonly ushort NewCard;

        // 初クリア情報
        public readonly ushort FrstClear;

        // キャットコイン
        public readonly ulong CatCoin;

        // ツナ
        public readonly uint GoldTuna;

        // スコア
        public readonly ulong Score;

        // Perfect匿名
        public readonly ushort FrstPerfect;

        // 新規ポスト数
        public readonly uint NewPostCount;

        // ポスト数
        public readonly uint PostCount;

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="facebook_id">FacebookID</param>
        /// <param name="play_id">プレイID</param>
        /// <param name="stage_id">ステージID</param>
        /// <param name="retire">リタイア数</param>
        /// <param name="pick_up_card">カードゲット</param>
        /// <param name="score">スコア</param>
        /// <param name="achievement">実績</param>
        /// <param name="extra_mission">EXTRAミッション</param>
        /// <param name="pin_count">Pin Count</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, string facebook_id, string play_id, ulong stage_id, ushort retire, ushort pick_up_card, ulong score, ushort achievement, ushort extra_mission, uint pin_count)
        {
            // Each digest is SHA-1 of api_key followed by the decimal text of the value, because +
            // between a string and a number concatenates; a score of 1200 hashes api_key + "1200"
            // into 40 lowercase hex characters.
            var score_h = Utility.HashSHA1(api_key + score);
            var achievement_h = Utility.HashSHA1(api_key + achievement);
            var extra_mission_h = Utility.HashSHA1(api_key + extra_mission);
            // Only score, achievement, extra_mission and pin_count get a digest; stage_id, retire
            // and pick_up_card are sent plain only.
            var pin_count_h = Utility.HashSHA1(api_key + pin_count);

            // Each plain value travels next to its digest, so anyone holding api_key can recompute
            // a digest from its value and compare.
            var arg = new Args(user_id, api_key, facebook_id, play_id, stage_id, retire, pick_up_card, score, achievement, extra_mission, pin_count, score_h, achievement_h, extra_mission_h, pin_count_h);
            // Uses the explicit host and 60-second timeout, like the purchase calls.
            return Utility.Connect("POST", "put_stage_result", arg, "http://app.game-server.example/bowling/", 60.0f);
        }
        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public string facebook_id;
            public string play_id;
            public ulong stage_id;
            public ushort retire;
            public ushort pick_up_card;
            public ulong score;
            public ushort achievement;
            public ushort extra_mission;
            public uint pin_count;

            /// <summary>
            /// Digest strings, each paired by name with the plain field of the same stem above.
            /// </summary>
            public string score_h;
            public string achievement_h;
            public string extra_mission_h;
            public string pin_count_h;

            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key, string facebook_id, string play_id, ulong stage_id, ushort retire, ushort pick_up_card, ulong score, ushort achievement, ushort extra_mission, uint pin_count, string score_h, string achievement_h, string extra_mission_h, string pin_count_h)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.facebook_id = facebook_id;
                this.play_id = play_id;
                this.stage_id = stage_id;
                this.retire = retire;
                this.pick_up_card = pick_up_card;
                this.score = score;
                this.achievement = achievement;
                this.extra_mission = extra_mission;
                this.pin_count = pin_count;

                this.score_h = score_h;
                this.achievement_h = achievement_h;
                this.extra_mission_h = extra_mission_h;
                this.pin_count_h = pin_count_h;

                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Starts a stage through put_stage_start with just the stage id; the reply returns a PlayId
    /// string along with currency and energy totals, two card values, special-area and
    /// extra-mission state, pin count and a CatList. PutCatConsume and PutStageResult each send a
    /// play_id.
    /// </summary>
    public class PutStageStart
    {
        public readonly string Method;

        // ステータス
        public readonly ushort Status;

        // プレイID
        public readonly string PlayId;

        // キャットコイン
        public readonly UInt64 CatCoin;

        // ツナ
        public readonly UInt32 GoldTuna;

        // エネルギー
        public readonly UInt64 Energy;

        // エネルギーの最大値
        public readonly UInt64 EnergyMax;

        // エネルギーを配ったデイト
        public readonly string EnergyChangeDate;

        // サーバタイム
        public readonly string ServerDate;

        // 出現カード1
        public readonly UInt16 Card1;

        // 出現カード2
        public readonly UInt16 Card2;

        // カードID
        public readonly UInt32 CardId;

        // 特殊エリア
        public readonly UInt16 SpecialArea;

        // エクストラミッションクリア
        public readonly UInt16 ExtraMissionClear;

        // Pin Count
        public readonly UInt32 PinCount;

        // キャット1～3
        public readonly Cat[] CatList	;	//0:data-type,2:map

        /// <summary>
        /// 通信
        /// </summary>
        /// <returns>The connect.</returns>
        /// <param name="user_id">ユーザID</param>
        /// <param name="api_key">APIキー</param>
        /// <param name="stage_id">ステージID</param>
        public static GameServer.Connection Connect(UInt64 user_id, string api_key, ulong stage_id)
        {
            // Default host and 30-second timeout apply.
            var arg = new Args(user_id, api_key, stage_id);
            return Utility.Connect("POST", "put_stage_start", arg);
        }
        #region -- Append infrastructure
        private struct Args
        {
            public UInt64 user_id;
            public string api_key;
            public ulong stage_id;
            public int platform;
            public string version;

            public Args(UInt64 user_id, string api_key, ulong stage_id)
            {
                this.user_id = user_id;
                this.api_key = api_key;
                this.stage_id = stage_id;
                this.platform = (int)Platform.Android;
				this.version  = PackageUtility.version;
            }
        }
        #endregion
    }
    /// <summary>
    /// Status numbers shared with Utility.ResultCode: 9800, 9900 and 9999 appear in both, so a
    /// Status of 9800 matches ReLoginCheck and RELOGIN_REQUIRED alike.
    /// </summary>
    public enum StatusCode
    {
        ReLoginCheck = 9800,
        ServerMaintenance = 9900,
        ParseError = 9999,
    }

    /// <summary>
    /// A separate numbering; 9999 is UnityGuiError here but ParseError in StatusCode and
    /// CLIENT_ERROR in ResultCode, so the enum used decides which name a value gets.
    /// </summary>
    public enum ErrorCode
    {
        Normal = 0,
        ClientUpdate = 500,
        Maintenance = 900,
        GodError = 9000,
        UnityGuiError = 9999,
    }

    public class Utility
    {
        /// <summary>
        /// GOLD_TUNA_NO_MONEY sits at 5102, apart from the 9xxx codes, and TITLE_REQUIRED at 9500
        /// has no counterpart in StatusCode.
        /// </summary>
        public enum ResultCode
        {
            TITLE_REQUIRED = 9500,
            RELOGIN_REQUIRED = 9800,
            SERVER_MAINTENANCE_ERROR = 9900,
            CLIENT_ERROR = 9999,
            GOLD_TUNA_NO_MONEY = 5102,
        }

        /// <summary>
        /// Encodes the UTF-8 bytes of source, not its UTF-16 code units; for example "ab" gives
        /// "YWI=". A null source makes GetBytes throw.
        /// </summary>
        public static string Base64Encoding(string source)
        {
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(source));
        }

        /// <summary>
        /// Returns the SHA-1 of str's UTF-8 bytes as lowercase hex, two characters per byte, so the
        /// result is always 40 characters long.
        /// </summary>
        public static string HashSHA1(string str)
        {
            SHA1 objSHA1 = SHA1.Create();
            Byte[] bytValue = System.Text.Encoding.UTF8.GetBytes(str);
            Byte[] bytHash = objSHA1.ComputeHash(bytValue);
            // Clear releases the hash object once the digest is computed; the bytes already copied
            // into bytHash are unaffected.
            objSHA1.Clear();

            // ret starts as null, and null concatenated with a string yields that string, so the
            // first byte needs no special case.
            string ret = null;
            foreach (byte x in bytHash)
            {
                // x2 pads to two lowercase hex digits, so byte 10 becomes "0a" rather than "a",
                // keeping every byte at a fixed width.
                ret += String.Format("{0:x2}", x);
            }

            return ret;
        }

        /// <summary>
        /// Shared send path for every Put* request: arg is packed to bytes, the connection is
        /// configured with method, API name, body, host and timeout, then sent. Callers override
        /// host and timeout only for the slower calls.
        /// </summary>
        public static GameServer.Connection Connect(string method, string api, object arg, string hostURL = "http://app.game-server.example/bowling/", float timeout = 30f)
        {
            GameServer.Connection connection = new GameServer.Connection();
            // A new packer is made per call, so no packer state carries over between requests.
            var packer = new MsgPack.ObjectPacker();
            // Pack receives the boxed Args struct and produces the request body bytes.
            var binary = packer.Pack(arg);

            connection.Connect(method, api, binary, hostURL, timeout);
            connection.Send();

            // The connection is returned right after Send; its reply is read later through
            // UnpackResponse on the same object.
            return connection;
        }
        /// <summary>
        /// Turns a connection's responseBytes into a T, such as one of the reply classes above,
        /// using a new ObjectPacker.
        /// </summary>
        public static T UnpackResponse<T>(GameServer.Connection connection)
        {
            var packer = new MsgPack.ObjectPacker();
            var result = packer.Unpack<T>(connection.responseBytes);
            return result;
        }

    }
}
