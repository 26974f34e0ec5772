/*
 * Fills one shop row from product data and picks its icon by size.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour 
{
	public UILabel discount;
	public UILabel displayName;
	public UILabel displayPrice;
	public UILabel displayAmount;
	public UIEventListener listener;
	public UISprite sprite;
	public int id;
	public int amount;
	public string sku;

	public void Setup(string sku, string displayName, string displayPrice, int discount, int amount)
	{
		this.sku = sku;
		// Cuts the title at its last space, so "Gems (App)" becomes "Gems". A title with no space,
		// or only a leading one, stays whole.
		int last = displayName.LastIndexOf(" ");
		if (last > 0) {
			displayName = displayName.Substring(0, last);
		}
		this.displayName.text = displayName;
		this.displayPrice.text = displayPrice;

		this.discount.text = discount.ToString();
		this.discount.transform.parent.gameObject.SetActive(discount > 0);
		
		this.amount = amount;
		displayAmount.text = "x" + amount;
		// The icon tier uses amount minus discount. For example, 150 and 20 give 130, which is
		// tier 3 and sprite "shop_icon_volume03"; the tier thresholds are 30, 60 and 120.
		int realGold = amount - discount;
		int index;
		if (realGold >= 120) {
			index = 3;
		} else if (realGold >= 60) {
			index = 2;
		} else if (realGold >= 30) {
			index = 1;
		} else {
			index = 0;
		}
		sprite.spriteName = "shop_icon_volume" + index.ToString("D2");
	}
}
