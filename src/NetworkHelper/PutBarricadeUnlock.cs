/*
 * Describes the put_barricade_unlock request, which sends the user id, api key and a barricade id
 * with platform 2 and the package version. The reply returns an UnlockStageId, a GoldTuna value
 * and a BarricadeList.
 */
namespace NetworkHelper
{
	/// <summary>
	/// ステージのバリケードの解放
	/// </summary>
	public class PutBarricadeUnlock
	{
		/// <summary>
		/// NoGem and Maintenance are the named failures. Status is a ushort, so compare it through
		/// a cast.
		/// </summary>
		public enum StatusCode
		{
			Success = 0,
			NoGem = 5102,
			Maintenance = 9500,
		}

		private struct Args
		{
			public ulong        user_id;
			public string       api_key;
			public uint         barricade_id;
			public int          platform;
			public string       version;

			public Args(ulong user_id, string api_key, uint barricade_id)
			{
				this.user_id = user_id;
				this.api_key = api_key;
				this.barricade_id = barricade_id;
				platform = 2;
				version = PackageUtility.version;
			}
		}

		#region members
		public readonly string      Method;
		public readonly ushort      Status;
		/// <summary>
		/// UnlockStageId is a ushort, though stage ids elsewhere in these replies are ulong.
		/// </summary>
		public readonly ushort      UnlockStageId;
		public readonly uint		GoldTuna;
		public Barricade[]			BarricadeList;
		#endregion members
		
		#region methods
		/// <summary>
		/// Connect
		/// </summary>
		public static GameServer.Connection Connect(ulong user_id, string api_key, uint barricade_id)
		{
			return Utility.Connect(
				"POST",
				"put_barricade_unlock",
				new Args(user_id, api_key, barricade_id),
				"http://app.game-server.example/bowling/", timeout: 30);
		}
		#endregion methods
	}
}
