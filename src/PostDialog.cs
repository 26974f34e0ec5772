/*
 * Shows the in-game mailbox dialog. When the base dialog finishes scaling up, WindowOpen either
 * asks the server for the message list or builds rows straight from the cached
 * UserData.Instance.message.details. Each message becomes a PostContent row under the grid, and
 * present-type rows are also kept in presentList_, which decides whether the receive-all button is
 * enabled. Receive-all goes through a yes/no confirm dialog, a bulk server request, row removal, a
 * half-second wait and a finish dialog. isPlaying_ blocks closing and receive-all while a request
 * or a row deletion is running, and PlayEnd clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//システムからのお便りダイアログ
public class PostDialog : MonoBehaviour {

	//SE
	public AudioClip SEKettei;

	//ダイアログ
	public HomeMenuDialogBase dialogBase;

	//照準重なりへの対応
	public float zPosition = 0;

	//=====他のクラスから設定されるため、スクリプトには一見使われているように見えないプロパティ定義=====//
	//ゲットからの呼び出しかどうか
	private bool isGet_ = false;
	//OnComplete
	private Action OnComplete_ = null;
	//nullでない場合ダイアログクローズ
	private Action OnClose = null;
	//取得日時
	private static DateTime getTime_;
	//=====他のクラスから設定されるため、スクリプトには一見使われているように見えないプロパティ定義 ここまで=====//

	//GameObject
	public GameObject postContentPrefab;
	//UIGrid
	public UIGrid uiGrid;
	//UIScrollView
	public UIScrollView scrollView;

	//=====なお便りデータを取得するコンポーネント=====//
	//GetPostAllデータコントローラー
	public GetPostDataController getPostDataController;
	//PutPostAllDataコントローラー
	public PutPostAllReceiveController putPostAllReceiveController;

	//プレセントのコンテンツ
	List<PostContent> presentList_;
	//全て受け取りをしているか
	private bool allReceiveFlag_ = false;
	//AllReceiveButton
	public UIButton allReceiveButton;
	//AllReceiveButtonのスプライト
	private UISprite allReceiveButtonSprite_;
	//ポストコライダー用の透明オブジェクト
	public GameObject postCollider;

	//=====他スクリプトにて判定するたえのフラグ=====//
	//再生中フラグ trueで再生中 falseで停止中
	public bool isPlaying_ = false;
	// 宣伝機能トラッキング機能を有効にするフラグ
	private bool OnAppPass_ = false;
	//Start
	void Start() {
		// Initialize builds presentList_ and caches the button sprite, both of which later
		// callbacks use.
		Initialize();
	}

	//Update
	void Update() {
	}

	//初期化
	void Initialize() {
		//照準重なり暫定対応
		transform.localPosition = new Vector3(0, 0, zPosition);

		//コライダー
		this.gameObject.collider.enabled = true;

		OnAppPass_ = false;

		//リストの初期化
		presentList_ = new List<PostContent>();
		// Cached so that AllReceiveUpdate can swap the sprite name without a lookup, which means
		// Initialize has to run before any AllReceiveUpdate call.
		allReceiveButtonSprite_ = allReceiveButton.gameObject.GetComponent<UISprite>();
		allReceiveFlag_ = false;

		// The button starts grey and untouchable; GetPostDataComplete turns it on only when at
		// least one present row exists and FB.IsLoggedIn is true.
		AllReceiveUpdate(false);
	}
	//ダイアログの作成
	public void Show(bool isGet,Action onComplete = null, Action onClose = null) {
		// Kept for WindowOpen, which reads it only after the scale-up animation ends.
		isGet_ = isGet;
		OnComplete_ = onComplete;
		OnClose = onClose;

		// The hooks are set before ShowStart so that the end of the open and close animations
		// reaches WindowOpen and WindowClose.
		dialogBase.OnCompleteScaleUp = WindowOpen;
		dialogBase.OnCompleteScaleDown = WindowClose;

		dialogBase.ShowStart();
	}

	//クローズヴオタンが押された時
	public void OnClickClose() {
		//再生中か
		if (isPlaying_) {
			// Keeps the dialog from closing and being destroyed while a request or a row deletion
			// is still running.
			return;
		}

		dialogBase.OnClickClose();
	}

	//ダイアログが開かれた時
	private void WindowOpen() {
		isPlaying_ = false;
		//投稿がない場合
		if(UserData.Instance.message.details.Count == 0) {
			GetPostDeta();

		} else {
			//ゲットが呼ばれた時はなお便りの値を取得しにいく
			if(isGet_) {
				GetPostDeta();
			}else {
				//取得してから設定の分の間があいていなかったらAPIを通信しない
				if(getTime_.AddMinutes(GameData.Instance.messageWaitTime) > DateTime.Now) {
					// The cached path still ends in PlayEnd, which stops the indicator even though
					// no request was started.
					GetPostDataComplete();
				}else {
					GetPostDeta();
				}
			}
		}
	}

	//ダイアログが閉じられた時
	private void WindowClose() {
		// OnComplete_ runs before OnClose, and both run before the object is destroyed.
		if(OnComplete_ != null) {
			OnComplete_();
		}

		if (OnClose != null)
		{
			OnClose();
		}

		//============================
		//広告調整部分
		//============================
		if (OnAppPass_) {
			//App-Passトラック終了
			SingletonMonoBehaviour<MitanexAdManager>.Instance.HideContent();
		}
		else {
			// Hides the banner that GetPostDataComplete showed.
			AdMobManager.Instance.AdHide();
		}

		// Destroy is deferred to the end of the frame, so the collider is turned off first to stop
		// touches reaching the dialog in the meantime.
		this.gameObject.collider.enabled = false;
		UnityEngine.Object.Destroy(this.gameObject);
	}

	//ゲットAPI
	private void GetPostDeta() {

		// Escape stays locked during the request. ErrorAfterProcess closes this dialog after the
		// manager's error handling.
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ErrorAfterProcess = () => { dialogBase.OnClickClose(); };
		// On success GetPostDataComplete builds the rows. Error, Maintenance and Title each end in
		// PlayEnd.
		getPostDataController.RequestGetPostData(GetPostDataComplete, Error, Maintenance, Title);

		//取得時刻を保存
		getTime_ = DateTime.Now;
	}

	//API呼び出し成功時
	private void GetPostDataComplete() {

		//ローカルのポストデータを参照して生成
		foreach (UserData.MessageDetail messageDetail in UserData.Instance.message.details) {
			// Each cached message gets its own row instantiated as a child of the grid.
			GameObject createObj = NGUITools.AddChild(uiGrid.gameObject, postContentPrefab);
			PostContent postContent = createObj.GetComponent<PostContent>();
			// These delegates let each row report its collider changes, its delete start and end,
			// and its reposition requests back to this dialog.
			postContent.OnCollider = ChangeCollider;
			postContent.OnDelete = OnMessageDelete;
			postContent.OnReposition = OnMessageReposition;
			postContent.SettingMessage(messageDetail);
			postContent.OnDeleteStart = OnMessageDeleteStart;
			// Presents are recognised by comparing postType with the enum's index value.
			if (messageDetail.postType == TypeMessageExtension.ToIndex(TypeMessage.Present))
			{
				presentList_.Add(postContent);
			}

		}

		//全て受け取りの更新
		if(presentList_.Count > 0 && FB.IsLoggedIn) {
			AllReceiveUpdate(true);
		}

		//更新
		uiGrid.Reposition();
		// Reposition lays out the new children, and ResetPosition then moves the scroll view back
		// to its start.
		scrollView.ResetPosition();

		//============================
		//広告調整部分
		//============================
		if (OnAppPass_) {
			//App-Pass表示
			SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowBanner();
		} else {
			//広告を表示
			AdMobManager.Instance.ShowNendBanner();
		}

		//通信可能に設定
		PlayEnd();
	}

	//メッセージ動作開始時
	private void OnMessageDeleteStart() {
		// Locks the dialog while a row runs its delete; OnMessageDelete releases it.
		isPlaying_ = true;
	}

	//メッセージが消去された時
	private void OnMessageDelete(PostContent content) {
		//プレセントの場合
		if(content.message_.postType == TypeMessageExtension.ToIndex(TypeMessage.Present)) {
			//リストから削除
			//配列内にあるかチェック
			PostContent result = presentList_.Find((obj) => {
				// Rows are matched by message id.
				return obj.message_.id == content.message_.id;
			});

			//あったら削除
			if(result != null) {
				presentList_.Remove(content);
			}
			//プレセントがすべてない場合
			if(presentList_.Count == 0) {
				// When the last present is gone, the receive-all button goes grey and stops taking
				// touches.
				AllReceiveUpdate(false);
			}
		}
		//消去が終了していることを示すフラグ
		isPlaying_ = false;
	}

	//なお便りのデータが消えた事によるリポジション
	private void OnMessageReposition() {
		// Closes the gap that a removed row leaves.
		uiGrid.Reposition();
		scrollView.ResetPosition();
	}

	//すべて受け取りを押された時
	public void OnClickAllReceive() {
		//再生中か
		if (isPlaying_) {
			return;
		}
		// The lock stays set through the confirm dialog. It is released by PlayEnd on the No path,
		// or once the finish dialog closes.
		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		// Also blocks repeated taps; a No answer turns it back on.
		allReceiveButton.gameObject.collider.enabled = false;
		//本当にすべて受け取りするかを確認するダイアログを作成
		//生成するダイアログのパラメーター
		MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();

		detail.title = string.Empty;
		detail.message = "[000000]他のプレイヤーからもらった\n[E85D86]行動力[000000]を全て受け取るかにゃ？";

		//ボタンの種類
		detail.type = MenuCommonDialog.ButtonType.YesNo;
		//ボタンが選択された時のデリゲートメソッドを登録
		detail.onClickButtonHandler = OpenAllReceiveConfirm;
		//ダイアログが閉じた直後のデリゲートメソッドを登録
		detail.onCloseComplete = DoAllReceive;

		detail.position = -300;
		//ダイアログの生成
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
	}

	//全て受け取りの確認ダイアログが閉じられた時
	private void OpenAllReceiveConfirm(MenuCommonDialog.ClickButton clickButton) {
		// The button handler only records the choice. DoAllReceive acts on it after the confirm
		// dialog has finished closing.
		if(clickButton == MenuCommonDialog.ClickButton.Yes) {
			allReceiveFlag_ = true;
		}
		if(clickButton == MenuCommonDialog.ClickButton.No) {
			allReceiveFlag_ = false;
			allReceiveButton.gameObject.collider.enabled = true;
		}
	}

	//全て受け取りが受け取る場合
	private void DoAllReceive() {
		// Yes leads to the bulk request; any other answer ends in PlayEnd.
		if (allReceiveFlag_) {
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
			SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);
			//post_idのリストの作成
			//APIに渡すパラメーター
			NetworkHelper.PutPostAllReceive.RequestPostList[] requestApi = new NetworkHelper.PutPostAllReceive.RequestPostList[presentList_.Count];
			// Builds one entry per tracked present, in list order, using postId rather than the id
			// that OnMessageDelete matches on.
			for (int i = 0; i < presentList_.Count; i++)
			{
				requestApi[i] = new NetworkHelper.PutPostAllReceive.RequestPostList();
				requestApi[i].post_id = (uint)presentList_[i].message_.postId;
			}
			// DoAllReceiveComplete runs on success; the error paths go through PlayEnd.
			putPostAllReceiveController.RequestPutPostAllReceive(requestApi, DoAllReceiveComplete, Error, Maintenance, Title);

		}else {
			//通信を可に
			PlayEnd();
		}
	}

	//全て受け取りが受け取られた時
	private void DoAllReceiveComplete() {
		//ポストを消す演出
		foreach (PostContent content in presentList_) {
			// Each received present row starts its removal effect.
			content.ContentDestroy();
		}

		// The indicator and escape are released here, but isPlaying_ stays true until the finish
		// dialog closes.
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		// The coroutine is started by its name, so the string has to match the method name.
		StartCoroutine("OpenFinishDialogWait");
	}

	//受け取り確認メッセージが表示されるまで時間を開ける
	IEnumerator OpenFinishDialogWait() {
		// Waits half a second before the finish message appears.
		yield return new WaitForSeconds(0.5f);
		OpenFinishDialog();
		yield return null;
	}
	//受け取り確認メッセージを表示
	private void OpenFinishDialog() {
		// This is an OK-only dialog, and its close leads to PlayEnd.
		MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();

		detail.title = string.Empty;
		detail.message = "[E85D86]行動力[000000]を受け取ったにゃ！";

		//ボタンの種類
		detail.type = MenuCommonDialog.ButtonType.OKOnly;
		//ダイアログが閉じた直後のデリゲートメソッドを登録
		detail.onCloseComplete = OpenFinishDialogEnd;

		detail.position = -300;
		//ダイアログの生成
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
	}

	//受け取り確認メッセージが閉じられた時
	private void OpenFinishDialogEnd() {
		//通信を可能に
		PlayEnd();
	}

	//AllReceive更新
	private void AllReceiveUpdate(bool flag = false) {
		//コライダー
		allReceiveButton.gameObject.collider.enabled = flag;
		//スプライトの切り替え
		allReceiveButtonSprite_.spriteName = flag ? "button_01"
			: "button_gray";
		//UIButtonの通常時spriteの切り替え
		allReceiveButton.normalSprite = flag ? "button_01"
			: "button_gray";
	}

	//コライダーの切り替え
	private void ChangeCollider(bool flag) {
		// postCollider may be left unassigned, so it is switched only when present.
		if (postCollider != null) {
			postCollider.SetActive(flag);
		}
	}

	//タイトル画面へ遷移する
	private void Title() {
		// Title, Error and Maintenance each hand off to the dialog manager and then release this
		// dialog's lock.
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
		PlayEnd();
	}

	//エラー
	private void Error() {
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
		PlayEnd();
	}
	//メンテナンスエラー
	private void Maintenance() {
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
		PlayEnd();
	}

	/// <summary>
	/// The shared end of every request or confirm flow: it re-enables escape, stops the indicator,
	/// hides postCollider and clears the lock.
	/// </summary>
	private void PlayEnd() {
		//エラーダイアログを閉じられるように設定
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

		//コライダーの切り替え
		ChangeCollider(false);
		//動作ストップ
		isPlaying_ = false;
	}
}
