/*
 * Listens to MitanexIAB's static events while enabled and turns each into a ShopManager call. A
 * product result sets recovery to whether a stored receipt was started, and ShopManager waits for
 * it to go false. Each later purchase result starts the next receipt until none is left.
 */
using UnityEngine;

/// <summary>
/// Sends MitanexIAB results to the ShopManager. While recovery is true, each result starts the
/// next stored receipt instead of updating the shop.
/// </summary>
public class ShopEventListener : MonoBehaviour
{
	public bool recovery { get; private set; }

	void OnEnable()
	{
		MitanexIAB.getProductsSuccess += GetProductsSuccess;
		MitanexIAB.getProductsFailed += GetProductsFailed;
		MitanexIAB.purchaseProductSuccess += PurchaseProductSuccess;
		MitanexIAB.purchaseProductFailed += PurchaseProductFailed;
	}
	
	void OnDisable()
	{
		MitanexIAB.getProductsSuccess -= GetProductsSuccess;
		MitanexIAB.getProductsFailed -= GetProductsFailed;
		MitanexIAB.purchaseProductSuccess -= PurchaseProductSuccess;
		MitanexIAB.purchaseProductFailed -= PurchaseProductFailed;
	}

	void GetProductsSuccess(MitanexIAB.Product[] products)
	{
		SingletonMonoBehaviour<ShopManager>.Instance.SetProduct(products);
		recovery = SingletonMonoBehaviour<MitanexIAB>.Instance.RecoveryFirst();
	}

	void GetProductsFailed(MitanexIAB.Result result)
	{
		// A null list still ends ShopManager's wait, because SetProduct then creates an empty item
		// list; recovery is left unchanged.
		SingletonMonoBehaviour<ShopManager>.Instance.SetProduct(null);
	}

	void PurchaseProductSuccess()
	{
		if (recovery) {
			recovery = SingletonMonoBehaviour<MitanexIAB>.Instance.RecoveryNext();
		} else {
			SingletonMonoBehaviour<ShopManager>.Instance.Purchased(true);
		}
	}
	
	void PurchaseProductFailed(MitanexIAB.Result result)
	{
		// Outside recovery, Canceled and Maintenance get their own handling, and any other result
		// counts as a failed purchase.
		if (recovery) {
			recovery = SingletonMonoBehaviour<MitanexIAB>.Instance.RecoveryNext();
		} else if (result == MitanexIAB.Result.Canceled){
			SingletonMonoBehaviour<ShopManager>.Instance.PurchaseCanceled();
		} else if (result == MitanexIAB.Result.Maintenance) {
			SingletonMonoBehaviour<ShopManager>.Instance.Maintenance();
		} else {
			SingletonMonoBehaviour<ShopManager>.Instance.Purchased(false);
		}
	}
}
