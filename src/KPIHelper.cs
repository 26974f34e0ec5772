/*
 * Queues KPI dialog entries in a local SQLite table and uploads them to the game server in
 * batches. AddDialog writes each entry with the current local time. Send reads every stored row
 * and passes them to a KPIHelperObject, whose coroutine posts them. Only a successful reply raises
 * onFinish, which the static constructor wires to Sent. Sent deletes the uploaded rows by time
 * stamp, while a failed batch stays stored for the next Send.
 */
using UnityEngine;
using Database;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using NetworkHelper;

/// <summary>
/// KPIヘルパー.
/// </summary>
public class KPIHelper
{
		/// <summary>
		/// DBファイル名.
		/// </summary>
		private const string		db_ = "aKrh68M96GNv6LxZ";

		/// <summary>
		/// テーブル名.
		/// </summary>
		private const string		table_ = "brZQBL3FgNqJ";

		/// <summary>
		/// 日付カラム.
		/// </summary>
		private const string		date_ = "QGThLsJ9UUv5";

		/// <summary>
		/// 役職カラム.
		/// </summary>
		private const string		role_ = "ps9gPbYv2Gum";

		/// <summary>
		/// 結果カラム.
		/// </summary>
		private const string		result_ = "GsqeXNpM5Pof";

		/// <summary>
		/// 入手場所カラム.
		/// </summary>
		private const string		from_ = "MPHYArij7CiC";



		/// <summary>
		/// データベース.
		/// </summary>
		private static SqliteDatabase database;

		/// <summary>
		/// KPI送信ヘルパーオブジェクト.
		/// </summary>
		private static KPIHelperObject		helperObject;



		/// <summary>
		/// データ.
		/// </summary>
		public class DialogData
		{
				public string		date;
				public string		role;
				public string		result;
				public string		from;

				public DialogData (string date, string role, string result, string from)
				{
						this.date = date;
						this.role = role;
						this.result = result;
						this.from = from;
				}
		}



		/// <summary>
		/// ダイアログカテゴリー追加.
		/// </summary>
		public static void AddDialog (string role, string result, string from)
		{
				// Escape doubles any quote inside each value, so it's is written as it''s. A null
				// value concatenates as an empty string. REPLACE also overwrites a row that
				// clashes on a unique key of the table.
				string insert = "REPLACE INTO " + table_ + "(" + date_ + ", " + role_ + ", " + result_ + ", " + from_ + ") VALUES" + 
					"('" + MakeDate () + "', '" + Escape (role) + "', '" + Escape (result) + "', '" + Escape (from) + "')";

				database.ExecuteNonQuery (insert);
		}

		/// <summary>
		/// KPIの送信.
		/// </summary>
		public static void Send ()
		{
				string select = "SELECT * FROM " + table_;
				DataTable dataTable = database.ExecuteQuery (select);
				if (dataTable.Rows.Count > 0) {
						List<DialogData> dataList = new List<DialogData> ();
						foreach (DataRow row in dataTable.Rows) {
								dataList.Add (new DialogData (row [date_].ToString (), row [role_].ToString (), row [result_].ToString (), row [from_].ToString ()));
						}

						// The helper object ignores this call while an earlier upload is still
						// running; the rows stay stored and go out on a later Send.
						helperObject.Send (dataList.ToArray ());
				}
		}

		/// <summary>
		/// 日付生成 "YYYY-MM-DD HH:mm:ss".
		/// </summary>
		private static string MakeDate ()
		{
				DateTime now = DateTime.Now;
				// Zero padding makes the text always 19 characters long, for example month 3
				// becomes 03. DoSend keeps only the first 10 characters, the date part.
				return now.Year.ToString ("D4") + "-" + now.Month.ToString ("D2") + "-" + now.Day.ToString ("D2") + " " + now.Hour.ToString ("D2") + ":" + 
						now.Minute.ToString ("D2") + ":" + now.Second.ToString ("D2");
		}

		/// <summary>
		/// SQL文字列リテラル用のエスケープ.
		/// </summary>
		private static string Escape (string value)
		{
				return value == null ? null : value.Replace ("'", "''");
		}

		/// <summary>
		/// 削除.
		/// </summary>
		private static void Remove (string date)
		{
				// Matches on the stored time stamp, so every entry written within the same second
				// is deleted together.
				string delete = "DELETE FROM " + table_ + " WHERE " + date_ + "='" + Escape (date) + "'";
				database.ExecuteNonQuery (delete);
		}

		/// <summary>
		/// 送信完了コールバック.
		/// </summary>
		private static void Sent (DialogData[] data)
		{
				// サーバー送信が完了したので、送信に成功したデータをローカルから削除する.
				foreach (DialogData helperData in data) {
						Remove (helperData.date);
				}
		}



		/// <summary>
		/// 静的コンストラクタ.
		/// </summary>
		static KPIHelper ()
		{
				// データベースを生成する.
				database = new SqliteDatabase (db_);

				// GameObjectを生成し、あるオブジェクトをアタッチ(1回だけ呼ぶこと).
				GameObject helperObj = new GameObject ();
				helperObject = helperObj.AddComponent<KPIHelperObject> ();

				// シーンをまたいでオブジェクトが存在するようにする.
				helperObj.name = helperObject.GetType ().ToString ();
				// Surviving scene loads lets an upload coroutine run to its end when the scene
				// changes.
				UnityEngine.Object.DontDestroyOnLoad (helperObj);

				// 送信成功時に呼ばれるコールバックハンドラを登録.
				helperObject.onFinish += new Action<DialogData[]>(Sent);
		}
}

/// <summary>
/// KPI送信ヘルパーオブジェクト.
/// </summary>
public class KPIHelperObject : MonoBehaviour
{
		/// <summary>
		/// True while DoSend runs; Send checks it so that only one upload is in flight at a time.
		/// </summary>
		private bool		processing = false;

		/// <summary>
		/// 送信完了通知.
		/// </summary>
		public event Action<KPIHelper.DialogData[]>		onFinish;

		/// <summary>
		/// KPIをサーバーに投げる.
		/// </summary>
		public void Send (KPIHelper.DialogData[] data)
		{
				// 処理中でなければ、ダイアログ区分をサーバーに送信する.
				if (!processing) {
						// The coroutine is started by method name, so DoSend must keep that name
						// and take exactly one argument, or the coroutine will not start.
						StartCoroutine ("DoSend", data);
				}
		}

		/// <summary>
		/// KPIをサーバーに投げる.
		/// </summary>
		private IEnumerator DoSend (KPIHelper.DialogData[] data)
		{
				processing = true;

				// サーバーに送るダイアログリストの配列を生成.
				PutKpiDialog.DialogList[] dialogList = new PutKpiDialog.DialogList[data.Length];
				for (int i = 0; i < data.Length; i++) {
						dialogList [i] = new PutKpiDialog.DialogList ();
						// MakeDate stores YYYY-MM-DD HH:mm:ss, so the first 10 characters are the
						// date alone and the time of day is not sent.
						dialogList [i].date = data [i].date.Substring(0, 10);
						dialogList [i].dialog_id = data [i].role;
						dialogList [i].come_id = data [i].from;
						dialogList [i].select_id = data [i].result;
				}

				// HTTP通信.
				GameServer.Connection connection = PutKpiDialog.Connect (UserData.Instance.userId, UserData.Instance.apiKey, dialogList);
				// Yields one frame at a time until the request completes.
				while (!connection.isDone)
						yield return null;

				// レスポンス取得.
				if (connection.isValidResponse) {
						PutKpiDialog response = NetworkHelper.Utility.UnpackResponse<PutKpiDialog> (connection);
						// An invalid response or a nonzero Status skips onFinish, so the rows
						// remain stored and are sent again later.
						if (response.Status == 0) {
								// 送信完了通知.
								if (onFinish != null)
										onFinish (data);
						}
				}

				// Cleared after both success and failure, so a later Send can start a new upload.
				processing = false;
		}
}
