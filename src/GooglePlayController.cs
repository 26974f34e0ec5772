using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

/// <summary>
///  GooglePlayController Class
/// </summary>
public class GooglePlayController : SingletonMonoBehaviour<GooglePlayController> 
{
	private bool isProcessing_;						// Google通信中
	private System.Action LoginEnd_ = null;			// ログイン処理終了
	private System.Action IncrementAchievementEnd_ = null;	// アチーブメント投稿終了
	
	private	bool googlePlayLoginStatus_;            // Google Playログイン状態 （true:ログインOK, false:ログインNG）
	private bool googlePlayAchievementStatus_;		// アチーブメント投稿結果     （true:処理OK, false:投稿失敗 or キャンセル）

	/// <summary>
	/// 処理中？
	/// </summary>
	/// <value>The is processing.</value>
	public bool isProcessing { get{ return this.isProcessing_; } }

	/// <summary>
	/// Google Play Serviceログインステータス取得
	/// </summary>
	/// <value>The google play login status.</value>
	public bool googlePlayLoginStatus { get { return this.googlePlayLoginStatus_; } }
	
	/// <summary>
	/// Google Play アチーブメントステータス取得
	/// </summary>
	/// <value>The google play achievement status.</value>
	public bool googlePlayAchievementStatus { get { return this.googlePlayAchievementStatus_; } }
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	/// <summary>
	/// Google Playの初期化
	/// </summary>
	public void Initialize()
	{
		// Activate makes Play Games the Social provider, so Social.localUser.Authenticate in
		// Authenticate goes to Google Play. Call it before GooglePlayLogin.
		PlayGamesPlatform.Activate();
	}
	
	/// <summary>
	/// Google Playにログインする
	/// </summary>
	public void GooglePlayLogin(System.Action OnComplete = null)
	{
		// Join処理登録
		this.LoginEnd_ = OnComplete;
		
		this.isProcessing_ = true;
		// Reset before authenticating so a stale true cannot be read while the request is in
		// flight.
		this.googlePlayLoginStatus_ = false;
		base.StartCoroutine("Authenticate");
	}
	
	/// <summary>
	/// ログインサービス開始
	/// </summary>
	IEnumerator Authenticate()
	{
		Social.localUser.Authenticate(GooglePlayLoginComplete);
		yield return null;
	}
	
	/// <summary>
	///  Google Playログイン完了
	/// </summary>
	private void GooglePlayLoginComplete(bool result)
	{
		this.isProcessing_ = false;
		// LoginEnd runs on both success and failure. Callers read googlePlayLoginStatus for the
		// result.
		this.googlePlayLoginStatus_ = result;

		if( this.LoginEnd_ != null )
            this.LoginEnd_();
	}
	
	/// <summary>
	/// アチーブメント確認
	/// </summary>
	public void GooglePlayShowAchievementsUI()
	{
		// ログイン状態取得
		if(!PlayGamesPlatform.Instance.IsAuthenticated()) return;
		
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	/// <summary>
	/// アチーブメント(所得数)数設定
	/// </summary>
	public void GooglePlayIncrementAchievement(string achievement,int point,System.Action OnComplete = null)
	{
		// ログイン状態取得
		if(!PlayGamesPlatform.Instance.IsAuthenticated()) return;
	
		// 処理設定
		this.IncrementAchievementEnd_ = OnComplete;

		// Returns without any callback when not signed in. Increment and Complete share one
		// completion callback, so a second request before the first finishes replaces it.
		this.isProcessing_ = true;
		this.googlePlayAchievementStatus_ = false;
			
		// 送信
		PlayGamesPlatform.Instance.IncrementAchievement(achievement,point,AchievementProcessComplete);
	}
	
	/// <summary>
	/// アチーブメント（100％） 数設定
	/// </summary>
	public void GooglePlayCompleteAchievement(string achievement,System.Action OnComplete = null)
	{
		// ログイン状態取得
		if(!PlayGamesPlatform.Instance.IsAuthenticated()) return;
		
		// 処理設定
		this.IncrementAchievementEnd_ = OnComplete;

		this.isProcessing_ = true;
		// Reporting 100.0 progress unlocks the achievement in one step.
		this.googlePlayAchievementStatus_ = false;
		
		// 送信
		PlayGamesPlatform.Instance.ReportProgress(achievement,100.0,AchievementProcessComplete);
	}

	/// <summary>
	/// アチーブメント処理終了
	/// </summary>
	private void AchievementProcessComplete(bool result)
	{
		this.isProcessing_ = false;
		// The callback fires for both outcomes. googlePlayAchievementStatus holds the result.
		this.googlePlayAchievementStatus_ = result;
		
		if( this.IncrementAchievementEnd_ != null )
            this.IncrementAchievementEnd_();
	}
	
	/// <summary>
	///  Google Playログアウト
	/// </summary>
	public void GooglePlayLogout()
	{
		PlayGamesPlatform.Instance.SignOut();
	}
}
