using UnityEngine;
using System;

/// <summary>
/// 課金テーブル.
/// </summary>
public class MasterPayment : ScriptableObject
{
		/// <summary>
		/// キャラクター課金情報.
		/// </summary>
		[Serializable]
		public class Character
		{
				/// <summary>
				/// キャラクターID.
				/// </summary>
				public TypeCharacter id;

				/// <summary>
				/// マスターに設定されている通貨の種類.
				/// </summary>
				public TypePayment payment;

				/// <summary>
				/// マスターに設定されている通貨からみた価格.
				/// </summary>
				public int price;
		}



		/// <summary>
		/// バリケード課金情報.
		/// </summary>
		[Serializable]
		public class Barricade
		{
				/// <summary>
				/// バリケードID.
				/// </summary>
				public int id;

				/// <summary>
				/// マスターに設定されている通貨の種類.
				/// </summary>
				public TypePayment payment;

				/// <summary>
				/// マスターに設定されている通貨からみた価格.
				/// </summary>
				public int price;
		}



		/// <summary>
		/// アクションポイント課金情報.
		/// </summary>
		[Serializable]
		public class ActionPoint
		{
				/// <summary>
				/// アクションポイントID.
				/// </summary>
				public int id;

				/// <summary>
				/// マスターに設定されている通貨の種類.
				/// </summary>
				public TypePayment payment;

				/// <summary>
				/// マスターに設定されている通貨からみた価格.
				/// </summary>
				public int price;
		}



		/// <summary>
		/// キャラクター課金テーブル.
		/// </summary>
		public Character[] characters;

		/// <summary>
		/// アクションポイント回復情報
		/// </summary>
		public ActionPoint actionPoint;

		/// <summary>
		/// バリケード課金テーブル.
		/// </summary>
		public Barricade barricade;



		/// <summary>
		/// キャラクターを取得する.
		/// </summary>
		/// <returns>課金情報.</returns>
		/// <param name="id">キャラクターID.</param>
		public Character FindById(TypeCharacter id)
		{
				// Searches only characters. actionPoint and barricade are single entries with no
				// lookup. Returns the first match, or null when a character has no payment entry.
				foreach (Character character in characters) {
						if (character.id == id) {
								return character;
						}
				}
				return null;
		}

}
