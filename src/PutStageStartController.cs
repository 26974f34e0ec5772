/*
 * Tells the server that a stage is starting. On success it copies the play id, cat list,
 * currencies and pin energy into user data and keeps the card, pin and extra-mission results in
 * stageStartResponse. RequestStageStart only stores the stage id and callbacks; Update then runs
 * StartPutStageStart, which starts a coroutine that polls the connection and tries up to three
 * times. The outcome callback waits in execute_ until ProcessEnd invokes it from Update. Status
 * 1804 routes to the not-enough-pins callback, and a re-login status hands off to
 * ReLoginController with DoRetry as its success path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージ開始処理のコントローラ
/// 
/// PutStageStartController.cs
/// </summary>
public class PutStageStartController : MonoBehaviour
{
	public class StageStartResponse
	{
		public bool card1;
		public bool card2;
		public int cardId;
		public int getPin;
		public bool special;
		public ExtraMission.State extraMittonClear;
	}
	
	// メソッドリスト
	private Action updator_;
	
	// 通信プロセス中フラグ
	private bool isProcessing_ = false;
	public bool isProcessing { get { return isProcessing_; } }
	
	// ゲームコード
	private int gameErrorCode_ = 0;
	public int gameErrorCode { get { return gameErrorCode_; } }
	
	// ゲームエラーフラグ
	private bool gameErrorStatus_ = false;
	public bool gameErrorStatus { get { return gameErrorStatus_; } }
	
	// リトライメソッド
	private Action retry_;
	
	// ゲームエラーメソッド
	private Action gameError_;
	
	// ゲームメンテメソッド
	private Action gameMaintenance_;
	
	// 正常終了メソッド
	private Action normalEnd_;
	
	// ピンたりないメソッド
	private Action noActionPoint_;
	
	// タイトル再生成メソッド
	private Action goTitle_;
	private Action execute_;
	
	private int stageId_;
	/// <summary>
	/// A new object replaces it on each successful start; it stays null until the first success.
	/// </summary>
	public StageStartResponse stageStartResponse { get; private set; }

	//____________________
	// メソッド
	
	private void Awake()
	{
	}
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (updator_ != null) {
			updator_();
		}
	}
	
	//____________________
	// リクエスト
	public void RequestStageStart(int id, Action normal = null, Action noactionpoint = null, Action error = null
									, Action maintenance = null, Action title = null)
	{
		// Stored now and read by every attempt the coroutine makes.
		stageId_ = id;
		normalEnd_ = normal;
		goTitle_ = title;
		noActionPoint_ = noactionpoint;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartPutStageStart;
		
		updator_ = StartPutStageStart;
	}
	
	// ステージ開始プロセスの開始
	private void StartPutStageStart()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		
		StartCoroutine("PutStageStart");
	}
	
	// ステージ開始プロセス
	private IEnumerator PutStageStart()
	{
		int retryCount = 4;
		// At most three attempts: the pre-decrement takes 4 to 3, 2 and 1, then stops at 0.
		while (--retryCount > 0) {
			GameServer.Connection connection = NetworkHelper.PutStageStart.Connect(UserData.Instance.userId, UserData.Instance.apiKey, (ulong)stageId_);
			
			while (!connection.isDone) {
				yield return null;
			}
			
			if (connection.isValidResponse) {
				NetworkHelper.PutStageStart response =
					NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutStageStart>(connection);
				
				if (response.Status == 0) {
					// 正常終了
					BowlingManager.playId = response.PlayId;
					
					// 所持ねこ
					UserData.Instance.ownership.Import(response.CatList);
					// ちゅーるくん
					UserData.Instance.gem = (int)response.GoldTuna;
					// ごはん
					UserData.Instance.money = (int)response.CatCoin;
					// The header displays refresh only after gem and money are written, so they
					// show the new values.
					HeaderGem.Instance.UpdateGem();
					HeaderCoin.Instance.UpdateCoin();
					// ピンMAX
					UserData.Instance.actionPointMax = (int)response.EnergyMax;
					// ピン
					UserData.Instance.userActionPoint.Value = (int)response.Energy;
					// Rebuilds the pin recovery timing from the server's energy change date and
					// its clock.
					UserData.Instance.userActionPoint.MakeRecoveryBaseDateTime(
						response.EnergyChangeDate, response.ServerDate, (int)response.Energy);

					stageStartResponse = new StageStartResponse();
					stageStartResponse.card1 = (response.Card1 != 0);
					stageStartResponse.card2 = (response.Card2 != 0);
					stageStartResponse.cardId = (int)response.CardId;
					stageStartResponse.getPin = (int)response.PinCount;
					stageStartResponse.special = (response.SpecialArea != 0);
					// Any nonzero clear flag maps to state 1, and zero maps to state 0.
					stageStartResponse.extraMittonClear = (ExtraMission.State)((response.ExtraMissionClear == 0) ? 0 : 1);

					execute_ = normalEnd_;
					updator_ = PutStageStartEnd;

					break;
				} else if (response.Status == 1804) {
					// ピンが足りない
					execute_ = noActionPoint_;
					// Too few pins ends the process without a retry and runs the noactionpoint
					// callback.
					updator_ = PutStageStartEnd;
					break;
				} else if (response.Status == 9500) {
					// 別端末からの同一ログインの可能性があるのでタイトルから起動
					execute_ = goTitle_;
					updator_ = PutStageStartEnd;
					break;
				} else if (response.Status == 9800) {
					// 再ログインの必要がある
					SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(
						DoRetry
						, HomeMenuDialogManager.Instance.Error
						, HomeMenuDialogManager.Instance.Maintenance
						, HomeMenuDialogManager.Instance.Title);
					execute_ = null;
					updator_ = ReLogin;
					break;
				} else if (response.Status == 9900) {
					// メンテ中
					execute_ = gameMaintenance_;
					// There is no break here, so maintenance and other errors are tried again;
					// after the third failure ShowGameError runs with the last callback and code.
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else {
				execute_ = gameError_;
				// 9999 records an invalid response, as opposed to a status the server returned.
				gameErrorCode_ = 9999;
			}
		}
		
		if (retryCount == 0) {
			updator_ = ShowGameError;
		}
	}
	
	// ステージ開始プロセスの終了
	private void PutStageStartEnd()
	{
		updator_ = null;
		// Dropping retry_ makes DoRetry do nothing once the request has finished.
		retry_ = null;
		
		ProcessEnd();
	}
	
	// 再ログイン受
	private void ReLogin()
	{
		updator_ = null;
	}
	
	// リトライするメソッド
	public void DoRetry()
	{
		if (retry_ != null) {
			retry_();
		}
	}

	// プロセスの終了
	private void ProcessEnd()
	{
		isProcessing_ = false;
		
		if (execute_ != null) {
			execute_();
		}
	}
	
	// ゲームエラー表示
	private void ShowGameError()
	{
		updator_ = null;
		
		// retry_ is left set on this path, so DoRetry can restart the request after the error.
		gameErrorStatus_ = true;
		
		ProcessEnd();
	}
}
