namespace GameDataEditor
{
	/// <summary>
	/// Shared settings of the server requests: attempts per request, as the sibling controllers count them.
	/// </summary>
	public static class Global
	{
		public const int NETWORK_CONNECT_RETRY_COUNT = 3;
	}

	/// <summary>
	/// Status codes of the server's responses.
	/// </summary>
	public static class NetworkStatus
	{
		public enum RESPONSE_STATUS : ushort
		{
			SUCCESS = 0,
			ERR_SERVER_MAINTENANCE = 9500,
			ERR_NEED_RELOGIN = 9800,
			ERR_ADMIN_MAINTENANCE = 9900,
		}
	}
}
