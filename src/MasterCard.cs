using UnityEngine;
using System;

/// <summary>
/// カードテーブル.
/// </summary>
public class MasterCard : ScriptableObject
{
		/// <summary>
		/// カード詳細情報.
		/// </summary>
		[Serializable]
		public class Detail
		{
				/// <summary>
				/// カードID.
				/// </summary>
				public int      id;

				/// <summary>
				/// カード属性.
				/// </summary>
				public TypeArea area;

				/// <summary>
				/// カード名.
				/// </summary>
				public string   name;

				/// <summary>
				/// 説明.
				/// </summary>
				public string   description;

				/// <summary>
				/// ファイル名.
				/// </summary>
				public string   location;
		}

		/// <summary>
		/// カード詳細一覧.
		/// </summary>
		public Detail[] details;


		/// <summary>
		/// 属性からカード詳細一覧を取得する.
		/// </summary>
		/// <param name="i">一致させるパラメータ属性</param>
		public Detail[] this[TypeArea i] {
				get {
						// Returns a new array, which is empty when no card has the attribute. It
						// is not null while details is set.
						return Array.FindAll (details, delegate(Detail detail) {
								return detail.area == i;
						});
				}
		}

		/// <summary>
		/// カードIDからカード詳細情報を取得する.
		/// </summary>
		/// <param name="i">一致させるカードID</param>
		public Detail this[int i] {
				get {
						// Returns the first card with the id, or null when no card has it, so
						// callers must check.
						return Array.Find (details, delegate(Detail detail) {
								return detail.id == i;
						});
				}
		}
}
