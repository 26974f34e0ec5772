// The game-server stand-in's Facebook parts. The Facebook users are the setting FACEBOOK_USERS ("id:name,..."),
// the table the Facebook stand-in (stubs/Facebook) reads too; each of them is a friend of all the others.
// - Linking: an account holds at most one Facebook id. post_login_check_facebook answers Login 1 when no account
//   holds the id or this device's account does, 0 when another account does (the game then asks whether to
//   switch). post_relogin_facebook ties a free id to this device's account, or moves the device to the account
//   that holds the id (the device's former account is left without a device).
// - Friends who play: the friends of the Facebook id a request sends whose ids an account holds, in the setting's
//   order (none without an id). get_user_data lists them all, get_facebook_friend the page `page` of `limit`
//   plus the first of the next page (the game shows its next button when the list is longer than a page):
//   FacebookName, FacebookPicture, StageId (their newest unlocked normal stage). PesterUserList and PesterCount:
//   the friends this player sent an action point to today.
// - put_give_energy gives each friend who plays a Present (PostType 1) of 1 action point, sent today.
// - get_stage_ranking: the player and the friends who play with a score on that stage, best first; equal scores
//   share a rank (100, 100, 50 rank 1, 1, 3).
// - put_facebook_invite records the invited ids.
// - Pictures: every GET of a path ending in /picture answers an 80x80 blank PNG. The picture URLs both stand-ins
//   give, https://graph.facebook.example/<id>/picture, reach it through GAME_SERVER_URL.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServerStandIn
{
	public partial class GameServerHost
	{
		/// <summary>An 80x80 blank greyscale PNG: the answer to every picture URL.</summary>
		public static readonly byte[] Picture = Convert.FromBase64String (
			"iVBORw0KGgoAAAANSUhEUgAAAFAAAABQCAAAAACreq1xAAAAMUlEQVR42u3MQREAAAwCIPuX1hJ77SAA6bEIhUKhUCgUCoVCoVAoFAqFQqFQKBT+Cgcp8uhpVdq6HgAAAABJRU5ErkJggg==");

		/// <summary>FACEBOOK_USERS: Facebook id to name, in the setting's order.</summary>
		static Dictionary<string, string> FacebookUsers ()
		{
			var setting = Environment.GetEnvironmentVariable ("FACEBOOK_USERS") ?? "";
			return setting.Split (',').Select (u => u.Split (':')).Where (u => u.Length == 2).ToDictionary (u => u [0].Trim (), u => u [1].Trim ());
		}

		Map LoginCheckFacebook (Args a)
		{
			var holder = FindByFacebook (a.Str ("facebook_id"));
			return new Map { { "Login", holder == null || holder == FindByDevice (a) ? 1u : 0u } };
		}

		Map PostReloginFacebook (Args a)
		{
			var facebookId = a.Str ("facebook_id");
			var device = FindByDevice (a);
			var holder = FindByFacebook (facebookId);
			if (holder == null) {
				if (device != null && !string.IsNullOrEmpty (facebookId))
					device.FacebookId = facebookId;
				return Login (device);
			}
			if (device != null && device != holder)
				device.Pid = device.Uuid = null;
			holder.Pid = a.Str ("pid");
			holder.Uuid = a.Str ("uuid");
			return Login (holder);
		}

		List<User> FriendsWhoPlay (string facebookId)
		{
			if (string.IsNullOrEmpty (facebookId))
				return new List<User> ();
			return FacebookUsers ().Keys.Where (id => id != facebookId).Select (FindByFacebook).Where (f => f != null).ToList ();
		}

		List<Map> FriendList (IEnumerable<User> friends)
		{
			var names = FacebookUsers ();
			return friends.Select (f => new Map { { "FacebookId", f.FacebookId }, { "FacebookName", names [f.FacebookId] },
				{ "FacebookPicture", PictureUrl (f.FacebookId) }, { "StageId", NewestStage (f) } }).ToList ();
		}

		static string PictureUrl (string facebookId)
		{
			return "https://graph.facebook.example/" + facebookId + "/picture";
		}

		/// <summary>Adds PesterCount and PesterUserList: the friends this player sent an action point to today.</summary>
		Map Pester (User u, Map map)
		{
			var today = Now ().Date;
			var sent = u.Gifts.Where (g => g.Value == today).Select (g => new Map { { "PesterUserId", g.Key } }).ToList ();
			map.Add ("PesterCount", (ushort)sent.Count);
			map.Add ("PesterUserList", sent);
			return map;
		}

		Map GetFacebookFriend (User u, Args a)
		{
			var limit = (int)a.Num ("limit");
			var page = Math.Max (1, (int)a.Num ("page"));
			var map = Pester (u, new Map { { "OnePageFriendNum", (ushort)limit } });
			map.Add ("FacebookFriendList", FriendList (FriendsWhoPlay (a.Str ("facebook_id")).Skip ((page - 1) * limit).Take (limit + 1)));
			return map;
		}

		Map PutGiveEnergy (User u, Args a)
		{
			foreach (var item in a.List ("post_list")) {
				var friendId = new Args (item as Dictionary<string, object>).Str ("friend_id");
				var friend = FindByFacebook (friendId);
				if (friend == null || friend == u)
					continue;
				AddPost (friend, new Post { PostType = 1, FriendFacebookId = u.FacebookId ?? "", Title = a.Str ("facebook_name") ?? "", Message = "行動力のプレゼント", ItemType = 2, ItemQunantity = 1 });
				u.Gifts [friendId] = Now ().Date;
			}
			return new Map ();
		}

		Map GetStageRanking (User u, Args a)
		{
			var stageId = a.Num ("stage_id");
			var me = a.Str ("facebook_id") ?? "";
			var names = FacebookUsers ();
			var scores = new[] { u }.Concat (FriendsWhoPlay (me)).Select (p => {
				StageRow row;
				p.Stages.TryGetValue (stageId, out row);
				return new KeyValuePair<string, ulong> (p == u ? me : p.FacebookId, row == null ? 0 : row.Score);
			}).Where (s => s.Value > 0).OrderByDescending (s => s.Value).ToList ();
			var ranking = scores.Select (s => {
				string name;
				names.TryGetValue (s.Key, out name);
				return new Map { { "Rank", (ushort)(1 + scores.Count (o => o.Value > s.Value)) }, { "FacebookId", s.Key }, { "FacebookName", name ?? "" },
					{ "FacebookPicture", PictureUrl (s.Key) }, { "Score", s.Value } };
			}).ToList ();
			return Pester (u, new Map { { "StageId", stageId }, { "Ranking", ranking } });
		}

		Map PutFacebookInvite (User u, Args a)
		{
			foreach (var item in a.List ("invite_list"))
				u.Invited.Add (new Args (item as Dictionary<string, object>).Str ("friend_id"));
			return PostCounts (u, new Map ());
		}
	}
}
