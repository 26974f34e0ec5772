using UnityEngine;

/// <summary>
/// スコアテーブル.
/// </summary>
public class MasterScore : ScriptableObject
{
		/// <summary>
		/// 通常ピン得点.
		/// </summary>
		public int normalPin;

		/// <summary>
		/// ボーナスピン得点.
		/// </summary>
		public int bonusPin;

		/// <summary>
		/// ストライクボーナス.
		/// </summary>
		public int strike;

		/// <summary>
		/// スターの獲得ボーナス基礎点.
		/// </summary>
		public int rewardStar;

		/// <summary>
		/// カードの取得ボーナス基礎点.
		/// </summary>
		public int rewardCard;

		/// <summary>
		/// ツナ缶のSpecialが与えられる際のパーフェクト基礎点.
		/// </summary>
		public int perfectTuna;
}
