/*
 * Describes the put_campaign_code request, which sends the user id, api key, Facebook id, a
 * campaign id and a campaign code with platform 2 and the package version. The reply holds
 * NewPostCount and PostCount.
 */
namespace NetworkHelper
{
    /// <summary>
    /// キャンペーンコードから報酬を取得する
    /// </summary>
	public class PutCampaignCode
	{
		/// <summary>
		/// Names the status codes: id and code errors in the 6000 range, and Maintenance. Status is
		/// a ushort, so compare it via a cast.
		/// </summary>
		public enum StatusCode
		{
			Success = 0,
			Id_error = 6001,
			Id_limit = 6002,
			Code_error = 6003,
			Code_used = 6004,
			Maintenance = 9500,
		}

		private struct Args
		{
			public ulong        user_id;
			public string       api_key;
			public string       facebook_id;
			/// <summary>
			/// campaign_id is a ulong here, while GetCampaignList reports CampaignId as a uint.
			/// </summary>
			public ulong        campaign_id;
			public string       campaign_code;
			public int          platform;
			public string       version;

			public Args(ulong user_id, string api_key, string facebook_id, ulong campaign_id, string campaign_code)
			{
				this.user_id = user_id;
				this.api_key = api_key;
				this.facebook_id = facebook_id;
				this.campaign_id = campaign_id;
				this.campaign_code = campaign_code;
				platform = 2;
				version = PackageUtility.version;
			}
		}

		#region members
		public readonly string	Method;
		public readonly ushort	Status;
		public readonly uint NewPostCount;
		public readonly uint PostCount;
		#endregion members
		
		#region methods
		/// <summary>
		/// Connect
		/// </summary>
		public static GameServer.Connection Connect(ulong user_id, string api_key, string facebook_id, ulong campaign_id, string campaign_code)
		{
			return Utility.Connect(
				"POST",
				"put_campaign_code",
				new Args(user_id, api_key, facebook_id, campaign_id, campaign_code),
				"http://app.game-server.example/bowling/", timeout: 30);
		}
		#endregion methods
	}
}
