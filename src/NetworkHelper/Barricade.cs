namespace NetworkHelper
{
	/// <summary>
	/// バリケードデータ
	/// </summary>
	public class Barricade
	{
		/// <summary>
		/// バリケードID
		/// </summary>
		public readonly ulong BarricadeId;
		/// <summary>
		/// アンロック状況
		/// </summary>
		public readonly uint UnlockStatus;

		/// <summary>
		/// Both fields are readonly, so an instance is fixed once built.
		/// </summary>
		public Barricade(ulong barricadeId, uint unlockStatus)
		{
			BarricadeId = barricadeId;
			UnlockStatus = unlockStatus;
		}
	}
}
