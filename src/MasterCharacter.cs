using UnityEngine;
using System;

/// <summary>
/// キャラクタテーブル.
/// </summary>
public class MasterCharacter : ScriptableObject
{
		/// <summary>
		/// キャラクタ詳細情報.
		/// </summary>
		[Serializable]
		public class Detail
		{
				/// <summary>
				/// キャラクタID.
				/// </summary>
				public TypeCharacter		id;

				/// <summary>
				/// ゲーム中の表示名.
				/// </summary>
				public string			displayName;

				/// <summary>
				/// キャラクタパラメータ.
				/// </summary>
				public CharacterAttributes	attributes;

				/// <summary>
				/// 説明.
				/// </summary>
				public string			description;

				/// <summary>
				/// キャラクターのパーク.
				/// 要素数は必ず3.
				/// </summary>
				public TypePerk[]			perks;
		}

		/// <summary>
		/// 詳細一覧.
		/// </summary>
		public Detail[] details;
		
		/// <summary>
		/// 並び順.
		/// </summary>
		public TypeCharacter[] index;

		/// <summary>
		/// キャラクタIDから詳細情報を取得する.
		/// </summary>
		/// <param name="id">キャラクタID.</param>
		public Detail FindById(TypeCharacter id)
		{
				// Returns the first entry with the id, or null. Each detail's perks array is
				// expected to hold numberOfPerks (3) entries.
				foreach (Detail detail in details) {
					if (detail.id == id) {
						return detail;
					}
				}
				return null;
		}
		
		/// <summary>
		/// キャラクターのパーク数.
		/// </summary>
		public const int numberOfPerks = 3;
}
