/*
 * Handles in-app purchases on top of the OpenIAB plugin, with a game server checking each step.
 * Fetching products runs GetProducts → DoGetProducts (the server shop list, cached until its
 * expiry) → Setup starts the store → billingSupportedEvent queries inventory →
 * queryInventorySucceededEvent raises getProductsSuccess with titles and prices. Buying runs
 * PurchaseProduct → purchaseSucceededEvent → DoVerify (server receipt check, then consume) →
 * consumePurchaseSucceededEvent → DoApply (server grant) → purchaseProductSuccess. RecoveryFirst
 * and RecoveryNext feed entries of Vault's recovery queue through DoVerify or DoApply, one per
 * call. The product cache and queue are static, and results reach callers only through the four
 * static events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MitanexIAB: SingletonMonoBehaviour<MitanexIAB>
{
	/// <summary>
	/// One shop entry. sku is the short key used with the store and id is the full server product
	/// id. title and price are filled only after a successful inventory query, and valid marks
	/// entries that are in the latest server list.
	/// </summary>
	public class Product
	{
		public bool valid;
		public string sku;
		public string id;
		public int quantity;
		public int discount;
		public string title;
		public string price;
	}

	public enum Result
	{
		Unknown,
		Error,
		Maintenance,
		Version,
		NotSupport,
		Failed,
		Canceled,
	}

	/// <summary>
	/// Caches the server product list in the static productList across GetProducts calls; lookups
	/// scan the list linearly by sku.
	/// </summary>
	class ProductList
	{
		public List<Product> items;
		public DateTime expirationDate;

		public ProductList(): base()
		{
			// Starting already expired makes the first DoGetProducts always fetch from the server.
			expirationDate = DateTime.Now;
			items = new List<Product>();
		}

		public bool isValid {
			get {
				return (DateTime.Now < expirationDate);
			}
		}

		public void Add(Product product)
		{
			// A repeated sku keeps the first Product object, with its quantity and discount; only
			// its valid flag is set again.
			Product origin = GetProduct(product.sku);
			if (origin == null) {
				items.Add(product);
				// Store mapping is registered once per sku, from the short sku to the full server
				// id, under both the Google and the iOS store names.
				OnePF.OpenIAB.mapSku(product.sku, OnePF.OpenIAB_Android.STORE_GOOGLE, product.id);
				OnePF.OpenIAB.mapSku(product.sku, OnePF.OpenIAB_iOS.STORE, product.id);
				origin = product;
			}
			origin.valid = true;
		}
		
		public Product GetProduct(string sku)
		{
			foreach (Product product in items) {
				if (product.sku == sku) {
					return product;
				}
			}
			return null;
		}

		public bool Contains(string sku)
		{
			return (GetProduct(sku) != null);
		} 
		
		/// <summary>
		/// Runs before a refetch, so products missing from the new server list stay invalid and are
		/// left out of inventory queries and results.
		/// </summary>
		public void Refresh()
		{
			foreach (Product product in items) {
				product.valid = false;
			}
		}
	}

	static ProductList productList = new ProductList();
	static Vault.RecoveryQueue queue = null;

	public static event Action<Product[]> getProductsSuccess;
	public static event Action<Result> getProductsFailed;
	public static event Action purchaseProductSuccess;
	public static event Action<Result> purchaseProductFailed;

	/// <summary>
	/// True from PurchaseProduct until the store reports success or failure, or until DoDelayFocus
	/// times out.
	/// </summary>
	bool purchaseFlag = false;

	public void GetProducts()
	{
		StartCoroutine("DoGetProducts");
	}

	public void PurchaseProduct(string sku)
	{
		purchaseFlag = true;
		OnePF.OpenIAB.purchaseProduct(sku, string.Empty);
	}

	/// <summary>
	/// Loads the queue that RecoveryNext reads, so this is the first call of a recovery pass.
	/// </summary>
	public bool RecoveryFirst()
	{
		queue = Vault.GetRecoveryQueue();
		return RecoveryNext();
	}

	/// <summary>
	/// Starts at most one queued receipt and returns whether it did, so the caller must call again
	/// after each purchase result. Consumed entries skip the receipt check and go straight to
	/// DoApply.
	/// </summary>
	public bool RecoveryNext()
	{
		if (queue.Count > 0) {
			Vault.RecoveryQueue.Detail detail = queue.Dequeue();
			if (detail.consumed) {
				StartCoroutine("DoApply", detail.purchase); 
			} else {
				StartCoroutine("DoVerify", detail.purchase); 
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Refetches only when the cache has expired. A pass that neither breaks nor ends the coroutine
	/// uses up one of three attempts. An unreadable response does this, and so does a 9800 re-login
	/// without a readable reply. A successful re-login resets the count.
	/// </summary>
	IEnumerator DoGetProducts()
	{
		if (!productList.isValid) {
			productList.Refresh();
			int retryCount = 3;
			// The post-decrement gives exactly three passes: the test sees 3, 2 and 1, then 0
			// stops the loop.
			while (0 < retryCount--) {
				var connection = NetworkHelper.GetShopList.Connect(UserData.Instance.userId, UserData.Instance.apiKey);
				while (!connection.isDone) {
					yield return null;
				}
				if (connection.isValidResponse) {
					var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetShopList>(connection);
					if (response.Status == 0) {
						foreach (var item in response.ShopList) {
							productList.Add(CreateProduct(item));
						}
						// The server's expiry becomes the cache lifetime, and it is what makes
						// isValid true below.
						productList.expirationDate = DateTime.Parse(response.ExpireDateTime);
						break;
					}
					if (response.Status == 9800) {
						// 再ログインしてApikeyを取り直す
						var reloginConnection = NetworkHelper.PostLogin.Connect(UserData.Instance.platformId, UserData.Instance.uuId);
						while (!reloginConnection.isDone) {
							yield return null;
						}
						if (reloginConnection.isValidResponse) {
							var reloginResponse = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLogin>(reloginConnection);
							if (reloginResponse.Status == 0) {
								UserData.Instance.apiKey = reloginResponse.ApiKey;
								// The new key gets a fresh set of three attempts.
								retryCount = 3;
								continue;
							} else {
								// 失敗
								if (getProductsFailed != null) {
									getProductsFailed(Result.Error);
								}
								yield break;
							}
						}
					} else if (response.Status == 9900) {
						if (getProductsFailed != null) {
							getProductsFailed(Result.Maintenance);
						}
						yield break;
					} else {
						if (getProductsFailed != null) {
							getProductsFailed(Result.Error);
						}
						yield break;
					}
				}
			}
		}
		// If no attempt got a usable response, the expiry is still in the past, so callers get
		// NotSupport instead of a store setup.
		if (productList.isValid) {
			// Setup only starts the store. The products reach callers later, through
			// billingSupportedEvent and queryInventorySucceededEvent.
			Setup();
		} else {
			if (getProductsFailed != null) {
				getProductsFailed(Result.NotSupport);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Checks a receipt with the server before the purchase is consumed. Status 0 consumes it,
	/// which continues in DoApply. 9999 retries and 9900 reports Maintenance. Any other status
	/// deletes the stored receipt and reports Error. Three unusable responses report Failed.
	/// </summary>
	IEnumerator DoVerify(OnePF.Purchase purchase)
	{
		yield return null;
		string receipt = GetReceipt(purchase);
		int retryCount = 3;
		while (0 < retryCount--) {
			var connection = NetworkHelper.PutReceiptCheck.Connect(UserData.Instance.userId, UserData.Instance.apiKey, receipt, purchase.Signature);
			while (!connection.isDone) {
				yield return null;
			}
			if (connection.isValidResponse) {
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutReceiptCheck>(connection);
				if (response.Status == 0) {
					OnePF.OpenIAB.consumeProduct(purchase);
					yield break;
				} else if (response.Status == 9900) {
					// メンテ
					if (purchaseProductFailed != null) {
						purchaseProductFailed(Result.Maintenance);
					}
					yield break;
				} else if (response.Status == 9999) {
					continue;
				} else {
					// 無効な提出ID、レシート
					Vault.DeleteReceipt(purchase);
					if (purchaseProductFailed != null) {
						purchaseProductFailed(Result.Error);
					}
					yield break;
				}
			}
		}
		
		if (purchaseProductFailed != null) {
			purchaseProductFailed(Result.Failed);
		}
	}

	/// <summary>
	/// Has the server grant a consumed purchase. On status 0 it logs one analytics event per
	/// returned product id, deletes the stored receipt, takes the gem count from the response and
	/// raises purchaseProductSuccess. Other statuses are handled as in DoVerify.
	/// </summary>
	IEnumerator DoApply(OnePF.Purchase purchase)
	{
		yield return null;
		string receipt = GetReceipt(purchase);
		int retryCount = 3;
		while (0 < retryCount--) {
			var connection = NetworkHelper.PutPurchase.Connect(UserData.Instance.userId, UserData.Instance.apiKey, receipt, purchase.Signature);
			while (!connection.isDone) {
				yield return null;
			}
			if (connection.isValidResponse) {
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutPurchase>(connection);
				if (response.Status == 0) {
					// 成功
					foreach (string productItem in response.ProductIdList) {
						System.Collections.Hashtable table = new System.Collections.Hashtable();
						table.Add("Pack", productItem);
						FlurryManager.logEvent("SoldTuna", table);
					}
					Vault.DeleteReceipt(purchase);
					// The server total replaces the local gem count instead of being added to it.
					UserData.Instance.gem = (int)response.GoldTuna;
					if (purchaseProductSuccess != null) {
						purchaseProductSuccess();
					}
					yield break;
				} else if (response.Status == 9900) {
					// メンテ
					if (purchaseProductFailed != null) {
						purchaseProductFailed(Result.Maintenance);
					}
					yield break;
				} else if (response.Status == 9999) {
					continue;
				} else {
					// 無効な提出ID、レシート
					Vault.DeleteReceipt(purchase);
					if (purchaseProductFailed != null) {
						purchaseProductFailed(Result.Error);
					}
					yield break;
				}
			}
		}

		if (purchaseProductFailed != null) {
			purchaseProductFailed(Result.Failed);
		}
	}

	/// <summary>
	/// The sku is the text after the last dot of the server id, so "a.b.gem100" gives "gem100". An
	/// id with no dot gives LastIndexOf -1, so last is 0 and the whole id becomes the sku.
	/// </summary>
	Product CreateProduct(NetworkHelper.GetShopList.Product product)
	{
		Product newProduct = new Product();
		int last = product.ProductId.LastIndexOf('.') + 1;
		if (last < 0) {
			last = 0;
		}
		newProduct.sku = product.ProductId.Substring(last);
		newProduct.id = product.ProductId;
		newProduct.quantity = (int)product.Qunantity;
		newProduct.discount = (int)product.Discount;
		return newProduct;
	}

	void Setup()
	{
		const int CHECK_INVENTORY_TIMEOUT_MS = 1000 * 20;
		const int DISCOVERY_TIMEOUT_MS = 1000 * 10;
		// Inventory is not checked at init and store-side verification is skipped, because
		// receipts are checked by the server in DoVerify. Only the Google store is offered.
		var options = new OnePF.Options()
		{
			checkInventoryTimeoutMs = CHECK_INVENTORY_TIMEOUT_MS,
			discoveryTimeoutMs = DISCOVERY_TIMEOUT_MS,
			checkInventory = false,
			verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP,
			prefferedStoreNames = new[] { 
				OnePF.OpenIAB_Android.STORE_GOOGLE 
			},
			availableStoreNames = new[] { 
				OnePF.OpenIAB_Android.STORE_GOOGLE 
			},
			storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT
		};
		OnePF.OpenIAB.init(options);
	}

	/// <summary>
	/// The server calls receive the store's original purchase JSON as UTF-8 bytes in Base64.
	/// </summary>
	string GetReceipt(OnePF.Purchase purchase)
	{
		string original = purchase.OriginalJson;
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(original);
		string base64 = System.Convert.ToBase64String(bytes);
		return base64;
	}

	private IEnumerator DoPurchase(string sku)
	{
		yield return null;
	}

	/// <summary>
	/// Success events come through Vault and failure events straight from OpenIABEventManager.
	/// Every handler added here is removed in OnDisable.
	/// </summary>
	void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		Vault.queryInventorySucceededEvent += queryInventorySucceededEvent;
		Vault.purchaseSucceededEvent += purchaseSucceededEvent;
		Vault.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
	}

	void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		Vault.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		Vault.purchaseSucceededEvent -= purchaseSucceededEvent;
		Vault.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
	}

	/// <summary>
	/// Regaining focus while a purchase is pending restarts the timeout. StopCoroutine by name
	/// works only because the coroutine is started by name.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus && purchaseFlag) {
			StopCoroutine("DoDelayFocus");
			StartCoroutine("DoDelayFocus");
		}
	}

	/// <summary>
	/// Waits up to 30 seconds of frame time for a store result to clear purchaseFlag. If none
	/// comes, it clears the flag itself and reports Failed.
	/// </summary>
	IEnumerator DoDelayFocus()
	{
		float elapsed = 0f;
		while (elapsed < 30f && purchaseFlag) {
			elapsed += Time.deltaTime;
			yield return null;
		}
		// 購入処理が終了していなければタイムアウト
		if (purchaseFlag) {
			purchaseFlag = false;
			if (purchaseProductFailed != null) {
				purchaseProductFailed(Result.Failed);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Runs once the store has started, and queries only the products still marked valid from the
	/// latest server list.
	/// </summary>
	void billingSupportedEvent()
	{
		List<string> skuList = new List<string>();
		foreach (Product product in productList.items) {
			if (product.valid) {
				skuList.Add(product.sku);
			}
		}
		OnePF.OpenIAB.queryInventory(skuList.ToArray());
	}

	void billingNotSupportedEvent(string error)
	{
		Debug.Log(error);
		if (getProductsFailed != null) {
			getProductsFailed(Result.NotSupport);
		}
	}

	/// <summary>
	/// Products the store returns no details for are dropped. A null inventory still raises
	/// getProductsSuccess, with an empty array.
	/// </summary>
	void queryInventorySucceededEvent(OnePF.Inventory inventory)
	{
		List<Product> products = new List<Product>();
		if (inventory != null) {
			foreach (Product product in productList.items) {
				if (product.valid) {
					OnePF.SkuDetails skuDetail = inventory.GetSkuDetails(product.sku);
					if (skuDetail != null) {
						product.title = skuDetail.Title;
						product.price = skuDetail.Price;
						products.Add(product);
					}
				}
			}
		}
		if (getProductsSuccess != null) {
			getProductsSuccess(products.ToArray());
		}
	}

	void queryInventoryFailedEvent(string error)
	{
		Debug.Log(error);
		if (getProductsFailed != null) {
			getProductsFailed(Result.Error);
		}
	}

	void purchaseSucceededEvent(OnePF.Purchase purchase)
	{
		// Clearing the flag keeps a running DoDelayFocus from also reporting Failed.
		purchaseFlag = false;
		StartCoroutine("DoVerify", purchase); 
	}

	void purchaseFailedEvent(int errorCode, string errorMessage)
	{
		Debug.Log(errorMessage);
		purchaseFlag = false;
		if (purchaseProductFailed != null) {
			// Error code -1005 is reported as Canceled and every other code as Failed.
			if (errorCode == -1005) {
				purchaseProductFailed(Result.Canceled);
			} else {
				purchaseProductFailed(Result.Failed);
			}
		}
	}

	void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
	{
		// After a successful consume, the grant continues on the server in DoApply.
		StartCoroutine("DoApply", purchase); 
	}

	void consumePurchaseFailedEvent(string error)
	{
		Debug.Log(error);
		if (purchaseProductFailed != null) {
			purchaseProductFailed(Result.Failed);
		}
	}
}
