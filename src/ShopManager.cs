/*
 * Runs the shop window. Show opens it and clears old rows. When the open tween finishes, DoLoad
 * asks MitanexIAB for products, waits for SetProduct and for any receipt recovery to end, then
 * shows the grid. An item click starts a purchase, and the listener's later call to Purchased,
 * PurchaseCanceled or Maintenance stops the connecting indicator and shows the outcome.
 * enableButton gates every click so that only one action runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopManager : SingletonMonoBehaviour<ShopManager>
{
	public const string errorTitle = "通信エラー";
	public const string errorMessage = "通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ";
	public const string purchasedTitle = "";
	public const string purchasedMessage = "購入したにゃ";

	public enum Result
	{
		None,
		Cancel,
		Success,
		Failed,
	}

	[System.Serializable]
	public class Clip
	{
		public AudioClip purchase;
		public AudioClip cancel;
		public AudioClip success;
		public AudioClip open;
		public AudioClip close;
	}

	public GameObject contents;
	public UIGrid grid;
	public ShopItem viewItem;
	public UIEventListener listenerClose;
	public UIScrollView scrollView;
	public ShopEventListener shopEventListener;
	public ShopDialog dialog;
	public UIEventListener listenerTransactions;
	public UIEventListener listenerFunds;
	public Clip clip;

	bool process;
	bool reverse;
	bool enableButton;
	List<ShopItem> items;
	UITweener[] tweens;

	public bool isActive {
		get {
			return contents.activeSelf;
		}
	}

	/// <summary>
	/// Cancel after the close button, Success or Failed after the latest purchase, and None from
	/// Show onward.
	/// </summary>
	public Result result { get; private set; }

	public void Show()
	{
		if (this.isActive) {
			return;
		}

		enableButton = false;
		result = Result.None;
		process = true;
		contents.SetActive(true);
		TinyAudio.PlaySE(clip.open);
		reverse = false;
		foreach (var tween in tweens) {
			tween.PlayForward();
		}
		grid.repositionNow = true;
		ClearProduct();
	}

	public void Hide()
	{
		if (!contents.activeSelf) {
			return;
		}

		TinyAudio.PlaySE(clip.close);
		reverse = true;
		foreach (var tween in tweens) {
			tween.PlayReverse();
		}
	}
	
	/// <summary>
	/// Returns process, which is true from Show until the close button is clicked or the hide tween
	/// finishes.
	/// </summary>
	public bool Perform()
	{
		return process;
	}
	
	IEnumerator DoLoad()
	{
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
		SingletonMonoBehaviour<MitanexIAB>.Instance.GetProducts();
		// items stays null from Show's ClearProduct until SetProduct runs, even when there are no
		// products.
		while (items == null) {
			yield return null;
		}
		// Waiting out recovery keeps the items unclickable while stored receipts are replayed.
		while (shopEventListener.recovery) {
			yield return null;
		}
		ApplyProduct();
		yield return null;
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		enableButton = true; 
	}

	void OnClickClose(GameObject sender)
	{
		if (!enableButton) {
			return;
		}
		
		enableButton = false; 
		TinyAudio.PlaySE(clip.cancel);
		result = Result.Cancel;
		process = false;
	}
	
	void OnClickItem(GameObject sender)
	{
		if (!enableButton) {
			return;
		}
		
		enableButton = false; 
		TinyAudio.PlaySE(clip.purchase);
		// The clicked object sits two levels below its ShopItem.
		ShopItem shopItem = sender.transform.parent.parent.GetComponent<ShopItem>();
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
		SingletonMonoBehaviour<MitanexIAB>.Instance.PurchaseProduct(shopItem.sku);
	}
	
	void Start () 
	{
		listenerClose.onClick = OnClickClose;
		listenerTransactions.onClick = OnClickTerms;
		listenerFunds.onClick = OnClickTerms; 
		tweens = contents.GetComponents<UITweener>();
		contents.SetActive(false);
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnClickClose(null);
		}
	}

	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	public void OnTweenFinished()
	{
		// When the hide tweens finish, the window is turned off and process is cleared; when the
		// open tweens finish, loading starts.
		if (reverse) {
			process = false;
			this.contents.SetActive(false);
		} else {
			StartCoroutine("DoLoad");
		}
	}

	public void SetProduct(MitanexIAB.Product[] products)
	{
		items = new List<ShopItem>();
		if (products != null) {
			foreach (var product in products) {
				ShopItem item = Instantiate(viewItem) as ShopItem;
				grid.AddChild(item.transform);
				item.transform.Identify();
				item.gameObject.SetActive(true);
				item.Setup(product.sku, product.title, product.price, product.discount, product.quantity);
				item.listener.onClick = OnClickItem;
				item.id = 1;
				
				items.Add(item);
			}
		}
		// The new rows stay hidden with their grid until ApplyProduct, so the list appears all at
		// once after recovery.
		grid.gameObject.SetActive(false);
	}

	void ApplyProduct()
	{
		grid.gameObject.SetActive(true);
		grid.repositionNow = true;
		scrollView.ResetPosition();
	}

	void ClearProduct()
	{
		if (items != null) {
			foreach (var item in items) {
				grid.RemoveChild(item.transform);
				Destroy(item.gameObject);
			}
			items.Clear();
			// Null is DoLoad's signal that products have not arrived yet.
			items = null;
		}
	}
	
	public void Maintenance()
	{
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		StartCoroutine("DoMaintenance");
	}
	
	public void Purchased(bool success)
	{
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		StartCoroutine("DoResult", success);
	}
	
	public void PurchaseCanceled()
	{
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		enableButton = true;
	}
	
	IEnumerator DoResult(bool success)
	{
		result = success?Result.Success:Result.Failed;
		if (result == Result.Success) {
			TinyAudio.PlaySE(clip.success);
			dialog.Show(purchasedTitle, purchasedMessage);
		} else {
			dialog.Show(errorTitle, errorMessage);
		}
		// The buttons stay disabled until the player dismisses the dialog.
		while (dialog.isActive) {
			yield return null;
		}
		enableButton = true;
	}
	
	IEnumerator DoMaintenance()
	{
		dialog.Show(errorTitle, "メンテナンス中にゃ");
		while (dialog.isActive) {
			yield return null;
		}
		// The maintenance path ends in a scene change, so the buttons are not re-enabled.
		Application.LoadLevel("Maintenance");
	}
	
	void OnClickTerms(GameObject sender)
	{
		if (!enableButton) {
			return;
		}
		
		enableButton = false;
		SingletonMonoBehaviour<Terms>.Instance.onFinish = OnFinishTerms;
		
		// The terms page is chosen by the name of the clicked object's parent; OnFinishTerms
		// re-enables the buttons.
		if (sender.transform.parent.name == "ActOnSpecifiedCommercialTransactions") {
			SingletonMonoBehaviour<Terms>.Instance.Show(Terms.Type.ActOnSpecifiedCommercialTransactions);
		} else if (sender.transform.parent.name == "ActOnSettlementOfFunds") {
			SingletonMonoBehaviour<Terms>.Instance.Show(Terms.Type.ActOnSettlementOfFunds);
		}
	}
	
	void OnFinishTerms()
	{
		enableButton = true; 
		SingletonMonoBehaviour<Terms>.Instance.onFinish = null;
	}
}
