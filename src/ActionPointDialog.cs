/*
 * Runs the stamina dialog: it shows the current and maximum stamina, refreshes the current value
 * and recovery countdown every frame, and offers a paid full recovery and a share-for-recovery on
 * Facebook, LINE or Twitter. Each button sets isPlaying_ to block further taps, and each flow ends
 * in PlayEnd, which clears that lock, turns back navigation on again through isEscape and stops
 * the connecting indicator. Server calls go through PutEnergyRecoveryController and
 * PutShareController, whose success, error, maintenance and title callbacks come back into this
 * class. Show must be called so that dialogBase's scale-up and scale-down callbacks reach
 * WindowOpen and WindowClose.
 */
using UnityEngine;
using System;

public class ActionPointDialog : MonoBehaviour
{
		public AudioClip SEKettei;
		public UILabel LabelStaminaNow;		//スタミナ現在値ラベル
		public UILabel LabelStaminaMax;		//スタミナ最大値ラベル
		public UILabel LabelRemainTime;		//スタミナ回復残り時間ラベル
		public UILabel LabelMaxRecoveryButton;	//スタミナ回復ボタンラベル
		public HomeMenuDialogBase dialogBase;
		private Action OnComplete;
		private Action OnClose;
		/// <summary>
		/// Set only by BuyGemYes and cleared by Show; WindowClose runs it after the other
		/// callbacks, so the shop opens once this dialog has scaled down.
		/// </summary>
		private Action OnShopOpen;
		/// <summary>
		/// Holds the feed action between RequestPutShare and PutShareComplete, because the server
		/// reply arrives through a callback with no arguments.
		/// </summary>
		private Action Share;
		/// <summary>
		/// Set by each button handler and by PlayFiveAd, and cleared by WindowOpen and PlayEnd;
		/// while it is true, taps return at once.
		/// </summary>
		private bool isPlaying_;	//ボタンを受付制御
		public float zPosition;
		private bool maxRecoveryFlg_;	//スタミナ回復の確認ダイアログで、はいが押されたかどうか
		/// <summary>
		/// Read by OpenNoGemDialogClose: true means the shop path was taken, so only the lock is
		/// released; false plays an interstitial instead.
		/// </summary>
		private bool buyGemFlg_;	//スタミナ不足確認ダイアログで、はいが押されたかどうか
		public PutShareController putShareController;
		public PutEnergyRecoveryController putEnergyRecoveryController;
		/// <summary>
		/// Chooses between MitanexAdManager and the AdMobManager/FiveAdHelper paths for banners and
		/// hiding, picks which no-gem dialog follows a failed recovery, and decides whether share
		/// texts get the link; ActionPointSettings sets it to false.
		/// </summary>
		bool OnAppPass_;
		public UILabel shareMessage;
		/// <summary>
		/// When true, RequestPutShare runs the feed at once without a server request;
		/// ActionPointSettings sets it to false.
		/// </summary>
		bool OniOS_;

		// Use this for initialization
		void Start ()
		{
				Initialize ();
				ActionPointSettings ();
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Refreshing every frame keeps the countdown live; the maximum and price labels
				// are set only once, in ActionPointSettings.
				SetLabelString ();
		}

		//! @brief 初期化
		void Initialize ()
		{
				transform.localPosition = new Vector3 (0.0f, 0.0f, zPosition);
				gameObject.collider.enabled = true;	//誤タップ防止用
		}
		
		//! @brief スタミナ回復ダイアログ制御
		void ActionPointSettings ()
		{
				Share = null;
				// Shows at most GameData.Instance.ActionPointMax: a stored value of 7 with a cap
				// of 5 reads 5. SetLabelString repeats the same clamp every frame.
				LabelStaminaNow.text = UserData.Instance.userActionPoint.Value >= GameData.Instance.ActionPointMax ? GameData.Instance.ActionPointMax.ToString () : UserData.Instance.userActionPoint.Value.ToString ();	//スタミナ表示
				LabelStaminaMax.text = UserData.Instance.actionPointMax.ToString ();	//スタミナ最大表示
				LabelMaxRecoveryButton.text = MasterData.payment.actionPoint.price.ToString ();	//スタミナ回復キャンディ表示
				// ファイブ広告用
				OnAppPass_ = false;	
				OniOS_ = false;
				shareMessage.text = "シェアして3つ回復（1日1回）";
		}
		
		public void Show (Action onComplete = null, Action onClose = null)
		{
				OnComplete = onComplete;
				OnClose = onClose;
				OnShopOpen = null;
				// Wiring both completion callbacks before ShowStart is what sends the end of the
				// open and close animations into WindowOpen and WindowClose.
				dialogBase.OnCompleteScaleDown = WindowClose;
				dialogBase.OnCompleteScaleUp = WindowOpen;
				dialogBase.ShowStart ();
		}

		void WindowOpen ()
		{
				// The lock is cleared when the open animation ends, then a banner is shown by the
				// ad manager that OnAppPass_ selects.
				isPlaying_ = false;
				if (OnAppPass_) {
						// みちりAD
						MitanexAdManager.Instance.ShowBanner ();
				} else {
						// Nend or admob
						AdMobManager.Instance.ShowNendBanner ();
				}
		}

		void WindowClose ()
		{
				// Callbacks run in a fixed order, completion, close, then the shop request, before
				// the ad is hidden and the object destroyed.
				if (OnComplete != null) {
						OnComplete ();
				}
				if (OnClose != null) {
						OnClose ();
				}
				if (OnShopOpen != null) {
						OnShopOpen ();
				}

				if (OnAppPass_) {
						// みちりAD
						MitanexAdManager.Instance.HideContent ();
				} else {
						AdMobManager.Instance.AdHide ();	//アド消す
				}
				gameObject.collider.enabled = false;
				Destroy (gameObject);
		}
	
		//! @brief ラベル文字列をセットする
		void SetLabelString ()
		{
				LabelStaminaNow.text = UserData.Instance.userActionPoint.Value >= GameData.Instance.ActionPointMax ? GameData.Instance.ActionPointMax.ToString () : UserData.Instance.userActionPoint.Value.ToString ();	//スタミナ表示
				// The remaining time from RecoveryRemainTimeToString is wrapped in NGUI colour
				// tags, where [-] ends the colour begun before it.
				LabelRemainTime.text = "[000000]あと" + UserData.Instance.userActionPoint.RecoveryRemainTimeToString ()
		+ "で[-]" + System.Environment.NewLine  + "行動力[000000]が1つ" + System.Environment.NewLine + "回復するにゃ！[-]"; //スタミナ回復時間表示
		}
		
		//! @brief×ボタン
		public void OnClickClose ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
		
				// The close goes through dialogBase, so the scale-down animation ends in
				// WindowClose; the lock stays set because the object is destroyed there.
				dialogBase.OnClickClose (true);
		}
	
		//! @brief 行動力回復
		public void OnClickMaxRecoveryButton ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
				// Reset before the prompt so that a dialog closed without Yes counts as No in
				// ClickMaxRecoveryButtonComplete.
				maxRecoveryFlg_ = false;
		
				TinyAudio.PlaySE (SEKettei);

				MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
				detail.title = string.Empty;
				detail.position = -300f;
		
				//スタミナ満タンかどうか
				if (UserData.Instance.userActionPoint.Value >= UserData.Instance.actionPointMax) {
						// Full stamina, checked here against UserData's own maximum, gets an
						// OK-only notice whose close only releases the lock; otherwise a Yes/No
						// prompt records the answer in maxRecoveryFlg_ and acts on it once closed.
						detail.message = "[E85D86]行動力[000000]は満タンにゃ";
						detail.type = MenuCommonDialog.ButtonType.OKOnly;
						detail.onCloseComplete = ClickMaxRecoveryButtonCompleteActionPointMax;
				} else {
						detail.message = "[E85D86]行動力[000000]を回復するかにゃ？";
						detail.type = MenuCommonDialog.ButtonType.YesNo;
						detail.onClickButtonHandler = ClickMaxRecoveryButton;
						detail.onCloseComplete = ClickMaxRecoveryButtonComplete;
				}

				HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
		}

		//! @brief はいがおされたかどうか
		void ClickMaxRecoveryButton (MenuCommonDialog.ClickButton clickButton)
		{
				// Any button other than Yes or No leaves the flag at the false set in
				// OnClickMaxRecoveryButton.
				if (clickButton == MenuCommonDialog.ClickButton.Yes) {
						maxRecoveryFlg_ = true;
				}
				if (clickButton == MenuCommonDialog.ClickButton.No) {
						maxRecoveryFlg_ = false;
				}
		}
	
		void ClickMaxRecoveryButtonCompleteActionPointMax ()
		{
				PlayEnd ();
		}
	
		void ClickMaxRecoveryButtonComplete ()
		{
				if (maxRecoveryFlg_) {
						// PlayEnd runs before the request, so isPlaying_ is already false while
						// recovery is in flight; RequestMaxRecovery then turns off back navigation
						// and restarts the indicator. Both answers are logged through KPIHelper.
						PlayEnd ();	//1ダイアログ目閉じるコマンド
									// 行動力最大値回復APIを叩く
						RequestMaxRecovery ();
						KPIHelper.AddDialog ("StaminaMaxRecoveryDialog", "Yes", "ActionPointDialog");
						KPIHelper.Send ();
			
				} else {

						PlayFiveAd ();

						KPIHelper.AddDialog ("StaminaMaxRecoveryDialog", "No", "ActionPointDialog");
						KPIHelper.Send ();
				}
		}

		//! @brief 行動力回復API
		void RequestMaxRecovery ()
		{
				// Back navigation stays off and the indicator runs until MaxRecoveryComplete, a
				// no-gem dialog, Error, Maintenance or Title turns them back.
				HomeMenuDialogManager.Instance.isEscape = false;
				ConnectingIndicator.Instance.Play (ConnectingIndicator.Type.Normal, false);

				if (OnAppPass_) {
						// みちりAD
						// ジェムが足りなかったら
						putEnergyRecoveryController.RequestPutEnergyRecovery (
			MaxRecoveryComplete, OpenNoGemDialog, Error, Maintenance, Title);
				} else {
						//ファイブ広告
						// ジェムが足りなかったら
						putEnergyRecoveryController.RequestPutEnergyRecovery (
			MaxRecoveryComplete, OpenNoActionPointAndNoGemDialog, Error, Maintenance, Title);
				}
		}
	
		//! @brief 行動力回復完了
		void MaxRecoveryComplete ()
		{
				// The local value is raised to the maximum only after the server reports success,
				// so a failed request leaves the shown stamina unchanged.
				UserData.Instance.userActionPoint.Value = UserData.Instance.actionPointMax;	//行動力最大値にする
		
				MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
				detail.title = string.Empty;
				// {0:G} prints the maximum as a plain number, so a maximum of 5 reads "5" in the
				// message.
				detail.message = string.Format ("[E85D86]行動力[000000]を[FF8C00]{0:G}[000000]に回復したにゃ!", 
		UserData.Instance.actionPointMax);
		
				detail.type = MenuCommonDialog.ButtonType.OKOnly;
				detail.onCloseComplete = MaxRecoveryEnd;
				detail.position = -300f;	//ほかのダイアログと重ならないようにする
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();
				HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
		}
	
		//! @brief 行動力回復終了
		void MaxRecoveryEnd ()
		{
				PlayEnd ();
		}

		//! @brief キャンディーショップ開く
		void OpenNoGemDialog ()
		{
				// Closing the no-gem dialog leads to OpenNoGemDialogClose, which reads buyGemFlg_
				// to choose between releasing the lock and playing an interstitial.
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();
				HomeMenuDialogManager.Instance.ShowNoGemDialog (OpenNoGemDialogClose);
		}

		//! @brief キャンディーショップ開く
		void OpenNoActionPointAndNoGemDialog ()
		{
				// Cleared first so that only BuyGemYes can turn the close into the shop path;
				// BuyGemNo leaves it false.
				buyGemFlg_ = false;
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();
				// 選択肢のAd消す
				if (OnAppPass_) {
						// みちりAD
						MitanexAdManager.Instance.HideContent ();	//アド消す
				} else {
						//ファイブ広告
						AdMobManager.Instance.AdHide ();	//アド消す
				}
				// Separate Yes and No handlers are passed along with the close handler; Yes also
				// schedules the shop and closes this dialog.
				HomeMenuDialogManager.Instance.ShowNoActionPointAndNoGemDialog (BuyGemYes, BuyGemNo, NoActionPointAndNoGemDialog.state.actionpointwindow, OpenNoGemDialogClose);
		}

		//! @brief キャンディーショップ開くのを閉じた
		void OpenNoGemDialogClose ()
		{
				// やめる場合外さない
				if (buyGemFlg_) {
						// Shop path: BuyGemYes has already asked dialogBase to close, so only the
						// lock is released here.
						PlayEnd ();
				} else {
						//ファイブ広告
						PlayFiveAd ();
			
				}
		}
	
		//! @brief ジェム購入
		void BuyGemYes ()
		{
				// WindowClose runs OnShopOpen after the scale-down, so the shop opens only once
				// this dialog is gone.
				OnShopOpen = OpenShopDialog;
				buyGemFlg_ = true;
				dialogBase.OnClickClose (false);
				KPIHelper.AddDialog ("NoActionPointAndNoGemDialog", "Yes", "ActionPointDialog");
				KPIHelper.Send ();
		}
		void BuyGemNo ()
		{
				buyGemFlg_ = false;
				KPIHelper.AddDialog ("NoActionPointAndNoGemDialog", "No", "ActionPointDialog");
				KPIHelper.Send ();
		}
		/// <summary>
		/// Ad loading stopped here resumes in OpenShopDialogComplete, after the header's gem count
		/// is refreshed.
		/// </summary>
		void OpenShopDialog ()
		{
				// ファイブ広告切る
				FiveAdHelper.StopLoading ();
				HomeMenuDialogManager.Instance.ShowShopDialog (OpenShopDialogComplete);
		}
		void OpenShopDialogComplete ()
		{
				HeaderGem.Instance.UpdateGem ();
				FiveAdHelper.StartLoading ();
		}
		
		//! @brief シェアFB
		public void OnClickShareFacebook ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
		
				TinyAudio.PlaySE (SEKettei);
				// Without a Facebook login no share request is sent, and closing the notice only
				// releases the lock.
				if (!FB.IsLoggedIn) {	// FBにログインしていない場合は何も出来ない        
						MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
						detail.title = string.Empty;
						detail.message = "[000000]Facebookにログインするにゃ";
						detail.type = MenuCommonDialog.ButtonType.OKOnly;
						detail.onCloseComplete = NoFacebookLogin;
						detail.position = -300f;
						HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
				} else {
						RequestPutShare (DoFacebookFeed);
				}
		}
		void NoFacebookLogin ()
		{
				PlayEnd ();
		}
		void DoFacebookFeed ()
		{
				// Both platform links use the same GameData link, and the description gets that
				// link only when OnAppPass_ is false.
				FacebookController.FacebookFeedDetail detail = new FacebookController.FacebookFeedDetail ();
				detail.linkiPhone = GameData.Instance.linkCommon;
				detail.linkAndroid = GameData.Instance.linkCommon;
				detail.title = GameData.Instance.title;
				detail.titleDescription = "みっちり爽快ぼうりんぐゲームにゃ！";
				string description = "一緒に遊んで欲しいのにゃ（=´ω｀=）みっちり♪みっちり♪";
				// ファイブ広告ならリンクつけない
				if (OnAppPass_) {
						description += string.Empty;
				} else {
						description += " " + GameData.Instance.linkCommon;
				}
				detail.gameDescription = description;
				detail.pictureURL = "http://app.bowling-game.example/bowling/" + GameData.Instance.pictureURL;
				// The post's own callbacks are null, so the thank-you dialog from ShareEND follows
				// the feed call directly.
				FacebookController.Instance.FacebookFeed (detail, null, null);
				ShareEND ();
		}
		
		//! @brief シェアLINE
		public void OnClickShareLINE ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
		
				TinyAudio.PlaySE (SEKettei);
				RequestPutShare (DoLINEFeed);
		}
		void DoLINEFeed ()
		{
				string commentString = "みっちり爽快ぼうりんぐゲームにゃ！" + "一緒に遊んで欲しいのにゃ（=´ω｀=）" + "みっちり♪みっちり♪";
				// ファイブ広告ならリンクつけない
				if (OnAppPass_) {
						commentString += string.Empty;
				} else {
						commentString += " " + GameData.Instance.linkCommon;
				}
				// ShareEND is passed as the completion, so the thank-you dialog appears after the
				// LINE post; DoTwitterFeed works the same way.
				LINEandTwitterController.Instance.LINEPost (commentString, ShareEND);
		}

		//! @brief シェアTwitter
		public void OnClickShareTwitter ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
		
				TinyAudio.PlaySE (SEKettei);
				RequestPutShare (DoTwitterFeed);
		}
		void DoTwitterFeed ()
		{
				string commentString = "みっちり爽快ぼうりんぐゲームにゃ！" + "一緒に遊んで欲しいのにゃ（=´ω｀=）" + "みっちり♪みっちり♪";
				// ファイブ広告ならリンクつけない
				if (OnAppPass_) {
						commentString += string.Empty;
				} else {
						commentString += " " + GameData.Instance.linkCommon;
				}
				LINEandTwitterController.Instance.TwitterPost (commentString, ShareEND);
		}
		
		//! @brief 行動力回復シェアAPI
		//! その後FacebookやLINEにシェアする
		void RequestPutShare (Action share = null)
		{
				// Kept in a field because PutShareComplete, called later with no arguments, must
				// run it.
				Share = share;

				if (OniOS_) {
						// アップルはだめ
						if (Share != null) {
								Share ();
						}
				} else {
						HomeMenuDialogManager.Instance.isEscape = false;
						// The share is recorded on the server first, and only PutShareComplete
						// runs the feed, so a failed request goes to Error, Maintenance or Title
						// and nothing is posted.
						ConnectingIndicator.Instance.Play (ConnectingIndicator.Type.Normal, false);
						//補正値も取得して置く
						putShareController.RequestPutShare (2, 
		                                    PutShareComplete, Error, Maintenance, Title);
				}
		}

		void PutShareComplete ()
		{		
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();
				if (Share != null) {
						// ここでシェア
						Share ();
				}
		}
		/// <summary>
		/// Each successful share ends here, and closing the thank-you dialog releases the lock
		/// through PutShareEndComplete.
		/// </summary>
		void ShareEND ()
		{
				MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
				detail.title = string.Empty;
				detail.message = "[000000]シェアしてくれて\nありがとうにゃ！";
				detail.type = MenuCommonDialog.ButtonType.OKOnly;
				detail.onCloseComplete = PutShareEndComplete;
				detail.position = -300f;	//ほかのダイアログと重ならないようにする
				HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
		}

		void PutShareEndComplete ()
		{
				PlayEnd ();
		}

		//! @brief タイトルに戻る
		void Title ()
		{
				// Like Error and Maintenance, this hands off to HomeMenuDialogManager and then
				// releases the lock without closing this dialog.
				HomeMenuDialogManager.Instance.Title ();
				PlayEnd ();
		}
		
		//! @brief エラー
		void Error ()
		{
				HomeMenuDialogManager.Instance.Error (false);
				PlayEnd ();
		}
		
		//! @brief メンテナンス
		void Maintenance ()
		{
				HomeMenuDialogManager.Instance.Maintenance ();
				PlayEnd ();
		}
		
		//! @brief プレイ終了
		void PlayEnd ()
		{
				// Undoes what a request sets up: back navigation, the connecting indicator and the
				// tap lock. Called with nothing running, it only resets these three values.
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();
				isPlaying_ = false;
		}

		//! @brief ファイブ広告プレイ
		void PlayFiveAd ()
		{
				// With no interstitial ready, the flow ends here; otherwise the lock and isEscape
				// stay set until OnInterstitialClosed calls PlayEnd.
				if (!FiveAdHelper.IsReadyForInterstitial ()) {
						// 広告が切り替え中の場合はタイトル表示される
						// 問題ないので終了
						PlayEnd ();
						return;
				}

				isPlaying_ = true;
				HomeMenuDialogManager.Instance.isEscape = false;
				// The banner is hidden before the interstitial, and its sound follows the user's
				// BGM option.
				AdMobManager.Instance.AdHide ();
				FiveAdHelper.EnableSound (UserData.Instance.userOption.enableBGM);
				FiveAdHelper.ShowInterstitial ();
		}

		//! @brief インタースティシャルが閉じられた
		private void OnInterstitialClosed (string slotId)
		{
				// Reached through FiveAdHelper.listener.interstitialClosed, which OnEnable
				// subscribes.
				PlayEnd ();
		}
		
		//! @brief インタースティシャルがタップされた
		private void OnInterstitialTapped (string slotId)
		{
				PlayEnd ();
		}

		// 複数呼ばれないように対策
		void OnEnable ()
		{
				// ファイブ広告
				FiveAdHelper.listener.interstitialClosed += OnInterstitialClosed;
		}
		/// <summary>
		/// Pairs with OnEnable, so a disabled or destroyed dialog leaves no handler on the shared
		/// listener and a re-enabled one does not add it twice.
		/// </summary>
		void OnDisable ()
		{
				// ファイブ広告
				FiveAdHelper.listener.interstitialClosed -= OnInterstitialClosed;
		}
}
