using UnityEngine;

/// <summary>
/// カードEXTRAステージテーブル.
/// </summary>
public class MasterCardStage : ScriptableObject
{
		/// <summary>
		/// カードEXTRAステージ詳細情報.
		/// </summary>
		[System.Serializable]
		public class Detail
		{
				/// <summary>
				/// 必要枚数.
				/// </summary>
				public int		amount;

				/// <summary>
				/// 解放レベル.
				/// </summary>
				public int		level;
		}

		/// <summary>
		/// カードEXTRAステージ詳細一覧.
		/// </summary>
		public Detail[] details;

		/// <summary>
		/// ターゲットレベルから詳細情報を取得する.
		/// </summary>
		/// <returns>The by level.</returns>
		/// <param name="level">目当てのレベル.</param>
		public Detail FindByLevel(int level)
		{
				// Linear scan: the first entry with an equal level wins, and null is returned when
				// no entry has that level.
				foreach (Detail detail in details) {
					if (detail.level == level) {
						return detail;
					}
				}
				return null;
		}
}
