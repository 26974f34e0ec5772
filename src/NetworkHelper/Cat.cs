namespace NetworkHelper
{
	/// <summary>
	/// 猫データ
	/// </summary>
	public class Cat
	{
		/// <summary>
		/// 猫ID
		/// </summary>
		public readonly ulong CatId;
		/// <summary>
		/// 保有数
		/// </summary>
		public readonly uint Stock;
		
		/// <summary>
		/// The fields are readonly, so a changed stock needs a new Cat.
		/// </summary>
		public Cat(ulong catId, uint stock)
		{
			CatId = catId;
			Stock = stock;
		}
	}
}
