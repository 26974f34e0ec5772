/*
 * Lists running campaigns fetched from the server and lets the player open the invite-code input.
 * Show hooks WindowOpen and WindowClose to dialogBase's scale-up and scale-down ends. WindowOpen
 * blocks the menu's escape, starts the connecting indicator and a banner ad, and requests the
 * campaign list. On success, CreateCampaign builds one InviteContents row per campaign and updates
 * the cat label; on error, maintenance or title responses the manager takes over, and ShowComplete
 * restores escape and the indicator. WindowClose runs the caller's callbacks, hides the ad and
 * destroys the dialog.
 */
using UnityEngine;

public class InviteDialog : MonoBehaviour
{
	//SE設定
	public AudioClip SEKettei;

	//スクロール
	public UIScrollView scrollView;
	//招待コードやキャンペーンをプログラムで並べる用
	public UIGrid uiGrid;
	//招待コンテンツ選択用Prefab
	public GameObject inviteContentsPrerab;
	//ウィンドウオープンクローズ管理
	public HomeMenuDialogBase dialogBase;
	//Z座標
	public float zPosition;
	//アニメーション終了時処理
	private System.Action OnComplete;
	//ウィンドウが閉じきったら呼ばれる
	private System.Action OnClose;
	//連打防止
	private bool isPlaying_;
	//招待コンテンツラベル格納用
	public UILabel catLabel;
	//キャンペーン取得
	public GetCampaignListController getCampaignListController;
	/// <summary>
	/// Chooses which ad manager shows and hides the banner; Initialize sets it to false, so
	/// WindowOpen and WindowClose take the else branch unless it is changed.
	/// </summary>
	private bool OnAppPass_;
	// ------------------------------------------------------------------------
	// MonoBehaviour

	// 初期化。
	void Start () {
		Initialize();
	}

	void Update()
	{
		
	}
	//初期設定
	void Initialize()
	{
		// 位置調整
		this.transform.localPosition = new Vector3(0.0f, 0.0f, zPosition);
		// コライダーの有効化
		this.gameObject.collider.enabled = true;
		catLabel.text = "開催中のキャンペーンを\nよみこみ中にゃ";
		OnAppPass_ = false;
	}
	//---------------------------
	//外部呼び出し用
	//---------------------------
	/// <summary>
	/// Shows the invite dialog.
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void Show(System.Action onComplete = null, System.Action onClose = null)
	{
		OnComplete = onComplete;
		OnClose = onClose;

		dialogBase.OnCompleteScaleUp = WindowOpen;
		dialogBase.OnCompleteScaleDown = WindowClose;


		dialogBase.ShowStart();
	}

	//コンプリート（Scale拡大後
	void WindowOpen()
	{
		isPlaying_ = false;
		// メニューシーンのエスケープを無効にしておく
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
		// 通信中インジケータ起動
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
			
		if (OnAppPass_) {
			SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowBanner ();
		} else {
			AdMobManager.Instance.ShowNendBanner();
		}

		// The four callbacks handle success, error, maintenance and title; every one of them
		// restores escape and stops the indicator.
		getCampaignListController.RequestGetCampaignList(CreateCampaign, Error,Maintenance,Title);
	}
	//コンプリート（Scale縮小後
	void WindowClose()
	{
		if(OnComplete != null)
		{
			OnComplete();
		}
		if(OnClose != null)
		{
			OnClose();
		}
		// コライダーを無効化
		this.gameObject.collider.enabled = false;
		if (OnAppPass_) {
						SingletonMonoBehaviour<MitanexAdManager>.Instance.HideContent ();
				} else {
						AdMobManager.Instance.AdHide ();
		}
		Destroy(this.gameObject);
	}
//---------------------------
//イベントコールバック
//---------------------------
	
	/// <summary>
	/// コンテンツ生成
	/// </summary>
	void CreateCampaign()
	{
		// キャンペーン追加
		foreach(CampaignData.Campaigndetail campaign in SingletonMonoBehaviour<CampaignData>.Instance.details)
		{
			//キャンペーン項目の枠コンポーネント追加
			GameObject addContent = NGUITools.AddChild(uiGrid.gameObject, inviteContentsPrerab);
			InviteContents inviteContent = addContent.GetComponent<InviteContents>();
			//登録
			inviteContent.Initialize(campaign.id,campaign.name,scrollView);
		}

		//再配置
		uiGrid.Reposition();
		// The grid is repositioned before the scroll view is reset, so the reset works on the
		// rows' laid-out positions.
		scrollView.ResetPosition();

		// An empty list still changes the label, replacing the loading message set in Initialize.
		if(SingletonMonoBehaviour<CampaignData>.Instance.details.Count > 0){
			//招待コンテンツラベルを表示
			catLabel.text = "お友達の招待コードや\nキャンペーンのシリアル\nコードが入力できるにゃ";
		}else{
			catLabel.text = "開催中のキャンペーンは\nないにゃ";
		}
		// メニューシーンのエスケープを解除しておく
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		// 通信中インジケータ停止
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
	}
	//OKボタン
	public void OnClickInvite()
	{
		if (isPlaying_) {
			return;
		}

		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);

		// isPlaying_ stays true until the input dialog calls back into ShowComplete.
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowInviteInputDialog(ShowComplete);

	}

	private void Title()
	{
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
		ShowComplete();
	}

	private void Error()
	{
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
		ShowComplete();
	}

	private void Maintenance()
	{
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
		ShowComplete();
	}
	/// <summary>
	/// 完了処理
	/// </summary>
	private void ShowComplete()
	{
		// メニューシーンのエスケープを解除しておく
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		// 通信中インジケータ停止
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		isPlaying_ = false;
	}
}
