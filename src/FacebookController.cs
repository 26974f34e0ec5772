using UnityEngine;
using System.Collections;
using System.Collections.Generic; // List<>, Dictionary<,>
using Facebook.MiniJSON;          // The Unity SDK doesn't provide a JSON parser, but it does include the Facebook.MiniJSON namespace
using Facebook;

/// <summary>
///  FaceBook連携処理Class
/// </summary>
public class FacebookController : SingletonMonoBehaviour<FacebookController>
{
    /// <summary>
    /// 更新処理
    /// </summary>
    private delegate void Updator();
    /// <summary>
    /// Update calls updator_ once per frame. Each step clears or replaces it, so an SDK callback
    /// only schedules the next step, and that step runs on the following frame.
    /// </summary>
    private Updator updator_;

	/// <summary>
	/// 投稿内容
	/// </summary>
	public class FacebookFeedDetail
	{
		public string linkiPhone = null;		// リンク先(iPhone)
		public string linkAndroid = null;		// リンク先(Android)
		public string title = null;				// 投稿タイトル
		public string titleDescription = null;	// 投稿タイトル説明文
		public string gameDescription = null;	// ゲーム説明文
		public string pictureURL = null;		// 画像URL
	};

	private int errorCount_;						// エラーカウント
	private string errorMessage_;					// エラーメッセージ

	private bool isProcessing_;						// Facebook通信中

	private bool facebookLoginStatus_;				// Facebookログイン状態 （true:ログインOK, false:ログインNG）
	private bool facebookInviteStatus_;				// Facebook友達招待結果 （true:送信OK, false:送信失敗 or キャンセル）
	private bool facebookFeedStatus_;				// Facebook投稿結果     （true:送信OK, false:送信失敗 or キャンセル）

	private System.Action Error = null;				// エラー後に処理
	private System.Action InitEnd = null;			// Init完了
	private System.Action LoginEnd = null;			// ログイン処理終了
	private System.Action InviteEnd = null;			// 招待送信終了
	private System.Action FeedEnd = null;			// 投稿終了

	private string facebookMyPicture_;				// ユーザ写真URL
	private string facebookMyNickname_;				// ユーザ名

    private string[] facebookInviteList_ = null;	// 友達招待送信済みの一覧（処理結果格納用）

	private bool initToLoginFlag_;					// 初期化→ログイン連続処理フラグ

	/// <summary>
	/// 処理中？
	/// </summary>
	/// <value>The is processing.</value>
	public bool isProcessing { get{ return this.isProcessing_; } }

	/// <summary>
	/// Facebookログインステータス取得
	/// </summary>
	/// <value>The facebook login status.</value>
	public bool facebookLoginStatus { get { return this.facebookLoginStatus_; } }

	/// <summary>
	/// Facebook招待ステータス取得
	/// </summary>
	/// <value>The facebook invite status.</value>
	public bool facebookInviteStatus { get { return this.facebookInviteStatus_; } }

	/// <summary>
	/// Facebook投稿ステータス取得
	/// </summary>
	/// <value>The facebook feed status.</value>
	public bool facebookFeedStatus { get { return this.facebookFeedStatus_; } }

	/// <summary>
	/// ログインしているユーザ画像
	/// </summary>
	/// <value>The faceboook my picture.</value>
	public string faceboookMyPicture { get { return this.facebookMyPicture_; } }
	
	/// <summary>
	/// ログインしているユーザ名
	/// </summary>
	/// <value>The facebook my nickname.</value>
	public string facebookMyNickname { get { return this.facebookMyNickname_; } }

	/// <summary>
	/// 招待者リスト
	/// </summary>
	/// <value>The facebook invite list.</value>
	public string[] facebookInviteList { get { return this.facebookInviteList_; } }

   /// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update()
	{
        // 更新ハンドラ呼び出し
        if (this.updator_ != null) this.updator_();
	}

	/// <summary>
	/// Facebookを初期化する
	/// </summary>
	public void FacebookInit(System.Action onComplete = null)
	{
		this.InitEnd = onComplete;
		// Clearing the flag makes FacebookInitCallBack call InitEnd instead of starting login.
		this.initToLoginFlag_ = false;

		this.isProcessing_ = true;
		base.StartCoroutine("FBInit");
	}

	/// <summary>
	/// Facebook
	/// プラグイン初期化→ログイン処理
	/// </summary>
	public void FacebookInitToLogin(System.Action onComplete = null, System.Action onError = null)
	{
		// Join、Error処理登録
		LoginEnd = onComplete;
		Error = onError;
		// Drops any step still pending from an earlier flow so it cannot run before init finishes.
		this.updator_ = null;

		this.initToLoginFlag_ = true;
		// Login retries count from zero for this flow.
		this.errorCount_ = 0;

		this.isProcessing_ = true;
		StartCoroutine( "FBInit" );
	}

	/// <summary>
	/// FacebookのSdkを初期化
	/// </summary>
	IEnumerator FBInit()
	{
		// Init completes later through FacebookInitCallBack. The coroutine only makes the call and
		// yields once.
		FB.Init(FacebookInitCallBack,OnHideUnity,null);
		yield return null;
	}

	/// <summary>
	/// Facebookの初期化完了
	/// </summary>
	private void FacebookInitCallBack()
	{
		// 処理終了
		this.isProcessing_ = false;

		// In the init-then-login flow, login starts on the next frame through updator_, and
		// InitEnd is not called.
		if (this.initToLoginFlag_)
		{	// 連続処理
			this.updator_ = FacebookLoginStart;
		}
		else
		{	// 初期化完了
			if (this.InitEnd != null) this.InitEnd();
		}
	}

	// Unityが非表示になる時に呼ばれる
	void OnHideUnity(bool isGameShown)
	{
	}

	/// <summary>
	/// Facebookにログインする(タイミング指定あり)
	/// </summary>
	public void FacebookLogin(System.Action onComplete = null, System.Action onError = null)
	{
		// Join、Error処理登録
		this.LoginEnd = onComplete;
		this.Error = onError;
		this.errorCount_ = 0;

		// isProcessing_ stays unchanged until FacebookLoginStart runs on the next frame.
		this.updator_ = FacebookLoginStart;
	}

	/// <summary>
	/// ログイン処理開始
	/// </summary>
	private void FacebookLoginStart()
	{
		// Cleared first so this step runs once. FBLoginCallback sets the next one.
		this.updator_ = null;

		this.isProcessing_ = true;

		this.errorMessage_ = null;
		StartCoroutine("FBLogin");
	}

	/// <summary>
	/// ユーザログイン
	/// </summary>
	IEnumerator FBLogin()
	{
		// publish_actionsのパーミッションを要求する->info,basic_infoのパーミッションを得ない
		FB.Login("email,publish_actions,user_friends", FBLoginCallback);
		yield return null;
	}

	/// <summary>
	/// ログイン結果確認
	/// </summary>
	/// <param name="result">Login result.</param>
	private void FBLoginCallback(FBResult result)
	{
		// エラー発生
		if(result.Error != null)
		{
            errorCount_++;
            // Errors one to three restart login. The fourth in a row ends the flow through Error.
            // errorCount_ is reset only by FacebookLogin and FacebookInitToLogin.
            if (errorCount_ > 3)
            {	// エラーが続いたら終了
                this.updator_ = ShowFacebookError;
                errorMessage_ = result.Error;
            }
            else
            {	// エラー時は処理を再実行
                this.updator_ = FacebookLoginStart;
            }
        }
		// ログインキャンセル検出
		else if (!FB.IsLoggedIn) this.updator_ = FacebookLoginCancel;
        // ログイン成功
		else this.updator_ = FacebookGetMyInfo;
	}

	/// <summary>
	/// Facebookログイン結果取得
	/// </summary>
	private void FacebookGetMyInfo()
	{
		this.updator_ = null;
		StartCoroutine("FBGetMyInfo");
	}

	/// <summary>
	/// ユーザ名とプロフィール画像取得
	/// </summary>
	IEnumerator FBGetMyInfo()
	{
        // Asks for id, name and an 80x80 profile picture.
        string   ApiQuery = "me?fields=id,name,picture.width(80).height(80)&locale=ja_JP";
		FB.API (ApiQuery , HttpMethod.GET , this.FBGetMyInfoCallBack);
		yield return null;
	}

	/// <summary>
	/// Facebookのユーザ情報取得 finish
	/// </summary>
	/// <param name="result">Result.</param>
	private void FBGetMyInfoCallBack(FBResult result)
	{
		// The response must have "name" and "picture" → "data" → "url". The dictionary indexer
		// throws if any of them is missing.
		if( result.Error == null )
		{
			// Jsonをパース
			Dictionary<string , object> dict = Json.Deserialize( result.Text ) as Dictionary<string , object>;

			// ユーザ画像取得
			IDictionary d = (IDictionary)dict["picture"];
			IDictionary t = (IDictionary)d["data"];
			this.facebookMyPicture_ = ( string ) t["url"];

			// ユーザ名取得
			this.facebookMyNickname_ = ( string ) dict["name"];

			this.updator_ = FacebookLoginComplete;
		}
		else
		{
			// An API error ends the flow through Error. LoginEnd is not called.
			this.updator_ = ShowFacebookError;
			errorMessage_ = result.Error;
		}
	}

	/// <summary>
	///  フェイスブックログイン成功
	/// </summary>
	private void FacebookLoginComplete()
	{
		this.updator_ = null;
		this.isProcessing_ = false;

		this.initToLoginFlag_ = false;

		this.facebookLoginStatus_ = true;

		if( this.LoginEnd != null )
			this.LoginEnd();
	}

	/// <summary>
	/// フェイスブックログインキャンセル
	/// </summary>
	private void FacebookLoginCancel()
	{
		this.updator_ = null;
		this.isProcessing_ = false;

        this.initToLoginFlag_ = false;

        this.facebookLoginStatus_ = false;

        // LoginEnd runs on both success and cancel, so callers tell them apart with
        // facebookLoginStatus.
        if( this.LoginEnd != null )
            this.LoginEnd();
	}

	/// <summary>
	/// Facebookログアウト
	/// </summary>
	public void FacebookLogout()
	{
        // Does nothing when not logged in. Otherwise the cached name and picture are cleared
        // before the SDK logout.
        if( !FB.IsLoggedIn ) return;

		this.facebookLoginStatus_ = false;
        this.facebookMyPicture_ = null;
        this.facebookMyNickname_ = null;
        FB.Logout();
    }


	/// <summary>
	///  Facebook 友達招待
	/// </summary>
	public void FacebookFriendInvite(string title,string message, System.Action onComplete = null, System.Action onError = null)
	{
        // Returns without calling either callback when not logged in.
        if( !FB.IsLoggedIn ) return;

        // Join、Error処理登録
        this.InviteEnd = onComplete;
		this.Error = onError;

		this.facebookInviteStatus_ = false;

		// The "app_non_users" filter limits the picker to friends who do not use the app yet.
		string toInvite = "app_non_users";
		List<object> filters = new List<object>();
		filters.Add( toInvite );

		FB.AppRequest( message,null, filters , null , null , string.Empty , title , FacebookFriendInviteCallback);
	}

	/// <summary>
	///  Facebookの友達招待コールバック
	/// </summary>
	private void FacebookFriendInviteCallback(FBResult result)
	{
		if(result.Error == null)
		{
			// Jsonをパース
			Dictionary<string , object> dict = Json.Deserialize( result.Text ) as Dictionary<string , object>;

			// 全項目の存在チェック
			if(dict.ContainsKey("request") && dict.ContainsKey("to" ))
			{	// 招待送信OK
				string request = (string)dict["request"];

				// 招待送信された数だけ取得
				IList id_list = (IList)dict["to"];
				// Sized to the recipient count, e.g. three ids give a length-3 array. A failed
				// invite leaves the previous list in place.
				this.facebookInviteList_ = new string[id_list.Count];
				int i = 0;
				// Each element is cast to string, so a non-string entry throws.
				foreach(string id in id_list)
				{
					this.facebookInviteList_[i] = id;
					++i;
				}
				this.facebookInviteStatus_ = true;
			}
			else
			{	// 招待送信NG
				this.facebookInviteStatus_ = false;
			}
			// 処理終了
			if(InviteEnd !=null) InviteEnd();
		}
		else
		{
			// On error InviteEnd is not called, and Error runs on the next frame.
			this.updator_ = ShowFacebookError;
			errorMessage_ = result.Error;
		}
	}


	/// <summary>
	///  Facebook 投稿
	/// </summary>
	public void FacebookFeed(FacebookFeedDetail detail, System.Action onComplete = null, System.Action onError = null)
	{
        if( !FB.IsLoggedIn ) return;

        // Join、Error処理登録
        this.FeedEnd = onComplete;
		this.Error = onError;

		this.facebookFeedStatus_ = false;

		string link = null;

		// リンク先URL
#if UNITY_IPHONE
		link = detail.linkiPhone;
#else
		link = detail.linkAndroid;
#endif

		// Both null and empty links fall back to the site top.
		if(string.IsNullOrEmpty(link))
		{	// リンク先が指定されていない時はトップへ誘導
			link = "http://www.game-site.example";
		}

		string linkName = link;

		FB.Feed(string.Empty , linkName , detail.title , detail.titleDescription , detail.gameDescription , detail.pictureURL , string.Empty , string.Empty , string.Empty , string.Empty , null , FacebookFeedCallBack);
	}

	/// <summary>
	///  Facebook 投稿の結果受け取り
	/// </summary>
	private void FacebookFeedCallBack(FBResult result)
	{
		if(result.Error == null)
		{
			Dictionary<string , object> dict = Json.Deserialize( result.Text ) as Dictionary<string , object>;

			// Success is recognised by either "post_id" or "id". With neither, the status is
			// false, and FeedEnd still runs.
			if( dict.ContainsKey( "post_id" ) )
			{	// 投稿成功（PCのみ）
				string id = (string) dict["post_id"];
				this.facebookFeedStatus_ = true;
			}
			else if( dict.ContainsKey( "id" ) )
			{	// 投稿成功（Mobilのみ）
				string id = (string) dict["id"];
				this.facebookFeedStatus_ = true;
			}
			else
			{
				this.facebookFeedStatus_ = false;
			}

			// 処理終了
			if(FeedEnd !=null) FeedEnd();
		}
		else
		{	// 投稿エラー
			this.updator_ = ShowFacebookError;
			errorMessage_ = result.Error;
		}
	}

	/// <summary>
	/// ネットワークエラーを表示
	/// </summary>
	private void ShowFacebookError()
	{
		// Cleared before calling Error so the handler runs once per failure.
		this.updator_ = null;
		this.isProcessing_ = false;
		
		if( this.Error != null )
            this.Error();
    }
}
