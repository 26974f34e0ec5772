/*
 * Shows the login bonus calendar and stamps today's slot before opening the result dialog.
 * LoginBonusSettings stores the close callback, sets isPlaying_ and blocks the menu's escape, and
 * both stay that way until ShowLoginBonusResult. Start builds one LoginBonusContent per bonus day,
 * waits one second and plays today's stamp. It then waits another half second before opening the
 * result dialog and releasing the OK button. Show hooks only the scale-down end, so WindowClose
 * runs the callbacks, clears the open flag and destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusDialog : MonoBehaviour
{
	//SE設定
	public AudioClip SEKettei;
	//インスタンス追加用のプレハブ格納
	public GameObject loginBonusContentPrefab;
	//シート登録用
	public UITable bonusTable;
	//ボーナスラベル
	public UILabel bonusLabel;
	//ウィンドウオープンクローズ管理
	public HomeMenuDialogBase dialogBase;
	//Z座標
	public float zPosition;
	//アニメーション終了時処理
	private System.Action OnComplete;
	//ウィンドウが閉じきったら呼ばれる
	private System.Action OnClose_;

	//現在のコンテンツへのInfo
	private LoginBonusContent bonusTarget_;
	
	//連打防止
	private bool isPlaying_;

	// ------------------------------------------------------------------------
	// MonoBehaviour

	// 初期化。
	void Start () {
		Initialize();
		LoginBonusCreate();
	}
	
	void Update()
	{
	}

	public void LoginBonusSettings(System.Action onClose)
	{
		OnClose_ = onClose;
		
		// Set here because Show registers no scale-up handler, so nothing else clears it before
		// the stamp sequence ends.
		isPlaying_ = true;
		
		// メニューシーンのエスケープを無効にしておく
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
	}

	void LoginBonusCreate()
	{
		for(int i = 0; i < GameData.Instance.loginBonusList.Length; i++)
		{
			int Days = i+1;
			//プレハブ格納
			GameObject addContent = NGUITools.AddChild(bonusTable.gameObject, loginBonusContentPrefab);
			LoginBonusContent bonusContent = addContent.GetComponent<LoginBonusContent>();
			//ユーザーのログイン日数が現在のTableのログイン日数と同じなら押印アニメ発動
			bool pressed = UserData.Instance.loginDays > Days? true:false ;
			bonusContent.SpriteSettings(Days,pressed);
			// Only a loginDays between 1 and the list length selects a target.
			if (UserData.Instance.loginDays == Days)
			{
				bonusTarget_ = bonusContent ;
			}
		}
		//各テーブル再配置
		bonusTable.Reposition ();
		//ラベル
		bonusLabel.text = string.Format("[000000]ログインボーナス {0:G}回目！",UserData.Instance.loginDays);

		//一定時間後押印アニメ
		PlayStampAction();

	}
	//初期設定
	void Initialize()
	{
		// 位置調整
		this.transform.localPosition = new Vector3(0.0f, 0.0f, zPosition);
		// コライダーの有効化
		this.gameObject.collider.enabled = true;

	}
//---------------------------
//外部呼び出し用
//---------------------------
/// <summary>
/// Shows the login bonus dialog.
/// </summary>
/// <param name="onComplete">On complete.</param>
	public void Show(System.Action onComplete = null)
	{
		OnComplete = onComplete;
		dialogBase.OnCompleteScaleDown = WindowClose;

		dialogBase.ShowStart();
	}
	//コンプリート（Scale縮小後
	void WindowClose()
	{
		if(OnComplete != null)
		{
			OnComplete();
		}
		if(OnClose_ != null)
		{
			OnClose_();
		}

		//ボーナスディスプレイフラグを下げる
		UserData.Instance.openLoginBonusDialogFlag = false;
		// コライダーを無効化
		this.gameObject.collider.enabled = false;
		Destroy(this.gameObject);
	}
//---------------------------
//イベントコールバック
//---------------------------
	/// <summary>
	/// 毎日の報酬アクションを再生する
	/// </summary>
	private void PlayStampAction()
	{
		// Coroutines here are started by name, so the strings must match the method names.
		StartCoroutine("StartStampAction");
	}
	//押印アニメ発動前のちょっとウェイト処理
	private IEnumerator StartStampAction() {
		// 待機処理
		yield return new WaitForSeconds(1f);
		//演出アニメーション発動（完了処理を登録 
		//この場合は押印アニメ完了＝＞報酬受け取りへ直行
		bonusTarget_.PlayScale(StartStampActionComplete);
	}
	/// <summary>
	/// アニメ兼報酬受け取り処理（起動用
	/// </summary>
	private void StartStampActionComplete()
	{
		//ゲットアイテム結果はちょっとウェイトしてから表示したい
		StartCoroutine("ShowLoginBonusResultWait");
	}
	//結果ダイアログの表示処理
	private IEnumerator ShowLoginBonusResultWait() {
		// 待機処理
		yield return new WaitForSeconds(0.5f);
		ShowLoginBonusResult();
	}
	/// <summary>
	/// 結果ダイアログ表示
	/// </summary>
	private void ShowLoginBonusResult()
	{
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowLoginBonusResultDialog(null);
		
		// メニューシーンのエスケープを解除しておく
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		
		isPlaying_ = false;
	}
	
	/// <summary>
	/// OKボタンDialog押下時のイベントコールバック
	/// </summary>
	public void OnClickOK()
	{
		// OK does nothing until ShowLoginBonusResult clears isPlaying_.
		if (isPlaying_) {
			return;
		}

		TinyAudio.PlaySE(SEKettei);
		dialogBase.OnClickClose(false);
		
	}
}
