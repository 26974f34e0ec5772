/*
 * Shows a character's price as a currency icon and number, taking the current sale price when
 * asked to, and sets forSale to tell whether a discount badge should show.
 */
using UnityEngine;

public class CharacterPaymentLabel : MonoBehaviour {
	public UISprite sprite;
	public UILabel label;
	public UISprite offPrice;
	
	//---------------------------------------------------------------------------
	public bool forSale {get; private set;}
	
	public void SetData(MasterPayment.Character character, bool sale) {
		int price;
		
		// 表示
		if (sale) {
			price =	CharacterSelector.Instance.GetCurrentPrice(character);
		} else {
			price = character.price;
		}
	
		switch (character.payment) {
		case TypePayment.Free:
			forSale = false;
			break;
				
		case TypePayment.Coin:
			// The icon moves right by 20 for each digit short of five, so it stays beside the
			// number: a price of 300 has 3 digits and gives x = (5 - 3) * 20 = 40.
			sprite.transform.localPosition = Vector3.right * (5 - CountDigit(price)) * 20;
			sprite.spriteName = "home_coin";
			sprite.MakePixelPerfect();
			
			label.text = character.price.ToString();
			forSale = false;	// コインがOFFセールになることはない。
			break;
			
		case TypePayment.Tuna:
			sprite.transform.localPosition = Vector3.right * (5 - CountDigit(price)) * 20;
			sprite.spriteName = "icon_goldtuna";
			sprite.MakePixelPerfect();
			
			label.text = price.ToString();
			forSale = sale;
			break;
		}
	}
	
	//---------------------------------------------------------------------------
	private int CountDigit(int x) {
		int n = 1;		
		// Raises a power of ten until it passes x: 0 and 9 give 1, 10 gives 2, 999 gives 3.
		for (int p = 10; x >= p; p *= 10) {
			++n;
		}
		
		return n;
	}
}
