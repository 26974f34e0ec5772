/*
 * Shows a notice page in a web view inside an animated dialog, plus a banner that opens a shared
 * link. Show derives web view margins from four marker objects and hooks WindowOpen and
 * WindowClose to dialogBase's scale-up and scale-down ends. WindowOpen loads the page once the
 * dialog has scaled up, and WindowClose runs the caller's callbacks and destroys the dialog.
 */
using UnityEngine;
using System.Collections;

public class InformationDialog : MonoBehaviour
{
	//SE設定
	public AudioClip SEKettei;

	//ウィンドウオープンクローズ管理
	public HomeMenuDialogBase dialogBase;
	//Z座標
	public float zPosition;
	//アニメーション終了時処理
	private System.Action OnComplete	   ;
	//ウィンドウが閉じきったら呼ばれる
	private System.Action OnClose;
	//連打防止
	private bool isPlaying_;


	public GameObject topObject;
	public GameObject bottomObject;
	public GameObject leftObject;
	public GameObject rightObject;
	private int top_;
	private int bottom_;
	private int left_;
	private int right_;

	public WebViewObject view;
	private UIRoot root_;
    //バナー
	public GameObject banner;
    // ------------------------------------------------------------------------
    // MonoBehaviour

    // 初期化。
    void Start () {
		Initialize();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			banner.SetActive(false);
		}

	}
	//初期設定
	void Initialize()
	{
		// 位置調整
		this.transform.localPosition = new Vector3(0.0f, 0.0f, zPosition);
		// コライダーの有効化
		this.gameObject.collider.enabled = true;
		banner.SetActive(false);
	}
//---------------------------
//外部呼び出し用
//---------------------------
	public void Show(UIRoot root, System.Action onComplete = null, System.Action onClose = null)
	{
		OnComplete = onComplete;
		OnClose = onClose;
		root_ = root;
		// Divides each marker's local position by pixelSizeAdjustment and rounds it, turning UI
		// units into whole pixels measured from the screen centre.
		int h = Mathf.RoundToInt(topObject.transform.localPosition.y / (float)root_.pixelSizeAdjustment);
		int i = Mathf.RoundToInt(bottomObject.transform.localPosition.y / (float)root_.pixelSizeAdjustment);
		int j = Mathf.RoundToInt(leftObject.transform.localPosition.x / (float)root_.pixelSizeAdjustment);
		int k = Mathf.RoundToInt(rightObject.transform.localPosition.x / (float)root_.pixelSizeAdjustment);
		//広さぶんへらして上書き
		top_ = (int)(NGUITools.screenSize.y/2 - h);
		bottom_ = (int)(NGUITools.screenSize.y/2 + i);
		left_ = (int)(NGUITools.screenSize.x/2 + j);
		right_ = (int)(NGUITools.screenSize.x/2 - k);

		// Both callbacks must be set before ShowStart so that the ends of the open and close
		// animations reach this dialog.
		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;

		dialogBase.ShowStart();

	}
	//コンプリート（Scale拡大後
	void WindowOpen()
	{
		isPlaying_ = false;
		view.Init ();
		view.SetMargins (left_, top_, right_, bottom_);
		view.SetVisibility (true);
		view.LoadURL("http://notice.example/bowling/api/"+GameData.Instance.informationFileName);
		banner.SetActive(true);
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
		isPlaying_ = false;
		Destroy(this.gameObject);
	}
//---------------------------
//イベントコールバック
//---------------------------
//Closeボタン
	public void OnClickClose()
	{
		if(isPlaying_)
		{
			return;
		}

		isPlaying_ = true;


		TinyAudio.PlaySE(SEKettei);
		banner.SetActive(false);
		// Started by name, so the string must match the coroutine's method name; its two
		// half-second waits hide the web view before dialogBase starts closing.
		StartCoroutine("CloseInformation");
	}
	private IEnumerator CloseInformation() {
		// 待機処理
		yield return new WaitForSeconds(0.5f);
		view.SetVisibility (false);
		// 待機処理
		yield return new WaitForSeconds(0.5f);
		dialogBase.OnClickClose(false);
		
	}

	public void OnClickBanner()
	{
		Application.OpenURL(GameData.Instance.linkCommon);
	}
}
