/*
 * Shows a legal notice page in a web view overlay and hides it when the close button or the Escape
 * key is pressed. Start must run before Show: it sets up the web view with a top margin, wires the
 * close button and hides the panel. Show loads the page for the chosen Type, shows the matching
 * title sprite and arms the close button; the first close then hides the view and calls onFinish.
 */
using UnityEngine;

/// <summary>
///  利用規約表示クラス
/// </summary>
public class Terms : SingletonMonoBehaviour<Terms> 
{
	/// <summary>
	/// 表示通知
	/// </summary>
	public delegate void OnFinish();
	public OnFinish onFinish;

	/// <summary>
	/// 表示する利用規約
	/// </summary>
	public enum Type : int
	{
		 TermsOfService
		,ActOnSpecifiedCommercialTransactions
		,ActOnSettlementOfFunds
	}

	public WebViewObject webView;				// Webページ表示クラス
	public UIEventListener listener;			// 閉じるボタンのListner
	public GameObject contents;					// このユニットのコンテンツGameObject
	public UISprite termsOfService;				// 利用規約のタイトル
	public UISprite actOnSpecifiedCommercialTransactions;// 特定商取引法のタイトル
	public UISprite actOnSettlementOfFunds;		// 資金決済法のタイトル

	private bool enableButton;					// 閉じるボタンが押せる状態か

	/// <summary>
	///  表示中か
	/// </summary>
	public bool isActive { get { return this.contents.activeSelf; } }

	/// <summary>
	/// 利用規約を表示
	/// </summary>
	public void Show(Type type)
	{
		switch (type)
		{
		case Type.TermsOfService:				// 利用規約
			webView.LoadURL("http://notice.game-site.example/bowling/html/policy.html");
			break;
		case Type.ActOnSpecifiedCommercialTransactions:	// 特定商取引法
			webView.LoadURL("http://notice.game-site.example/bowling/html/aosct.html");
			break;
		case Type.ActOnSettlementOfFunds:		// 資金決済法
			webView.LoadURL("http://notice.game-site.example/bowling/html/settlement.html");
			break;
		}

		// Only the title matching type stays active; the other two are hidden.
		termsOfService.gameObject.SetActive(type == Type.TermsOfService);
		actOnSpecifiedCommercialTransactions.gameObject.SetActive(type == Type.ActOnSpecifiedCommercialTransactions);
		actOnSettlementOfFunds.gameObject.SetActive(type == Type.ActOnSettlementOfFunds);

		this.webView.SetVisibility (true);				// ウェブページを表示
		contents.SetActive (true);
		this.enableButton = true;
	}

	/// <summary>
	/// 規約を非表示に
	/// </summary>
	private void Hide()
	{
		this.webView.SetVisibility (false);				// ウェブページを非表示
		this.contents.SetActive (false);

		if (this.onFinish != null) {
			this.onFinish ();
		}
	}

	/// <summary>
	/// 閉じるボタンを押した時に呼ばれる
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void OnClickClose(GameObject sender)
	{
		if (!this.enableButton)
			return;

		// Disarmed before Hide so repeated clicks or Escape presses call onFinish only once per
		// Show.
		this.enableButton = false;
		Hide ();
	}

	// Use this for initialization
	void Start () 
	{
		// The top margin scales from 100 pixels at a 960-pixel screen height, e.g. 1920 tall gives
		// rate 2.0 and a 200-pixel margin.
		float rate = (float)Screen.height / 960.0f;
		int ypos = (int)Mathf.Floor(100.0f * rate);
		webView.Init ();
		webView.SetMargins (0, ypos, 0, 0);
		webView.SetVisibility (false);
		this.listener.onClick = this.OnClickClose;
		this.contents.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// 表示中に戻るボタンを押した
		if (this.isActive && Input.GetKeyDown(KeyCode.Escape))
		{
			// The sender is null here, which OnClickClose does not read.
			OnClickClose (null);	// 閉じるボタン押したのと同じ動きにする
		}
	}
}
