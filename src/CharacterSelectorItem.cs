/*
 * Drives one tile of the character list. Setup fills it from master character and payment data and
 * remembers the frame sprite for the payment type. Apply then restyles it by owned count. An owned
 * character shows the count with a colored frame and ball. An unowned one shows a gray frame, the
 * payment label and, during an event sale, the sale label. Setup must run before Apply, which
 * reads type and frameSpriteName.
 */
using UnityEngine;

/// <summary>
/// キャラクター毎のアイテムコントローラ
/// </summary>
public class CharacterSelectorItem : MonoBehaviour
{
	public UITexture texture;

	public UISprite frame;

	public UISprite size;

	public UISprite payment;

	public CharacterPaymentLabel paymentLabel;

	public UILabel ballName;

	public UILabel attributeManeuver;

	public UILabel attributeEndurance;

	public UILabel number;

	public GameObject saleObject;

	public CharacterPaymentLabel paymentLabel4Sale;

	[HideInInspector]
	public TypeCharacter type;

	/// <summary>
	/// Kept so Apply can restore the payment-colored frame after the gray one has been shown.
	/// </summary>
	string frameSpriteName;

	public string description
	{
		get;
		private set;
	}

	public void Setup( TypeCharacter type )
 	{
		MasterCharacter.Detail valueMasterCharacter = MasterData.character.FindById ( type );
		// The index is formatted with two digits, so index 7 loads "Character/body/catbody_07_a".
		this.texture.mainTexture = Resources.Load ( "Character/body/catbody_" + valueMasterCharacter.id.ToIndex ().ToString ( "D2" ) + "_a" ) as Texture2D;
		this.description = valueMasterCharacter.description;

		MasterPayment.Character valueMasterPayment = MasterData.payment.FindById ( type );
		// Free hides the payment label. Tuna sets up both the regular and the sale payment labels
		// and leaves saleObject for Apply to decide.
		switch ( valueMasterPayment.payment )
		{
		case TypePayment.Free:
			this.frameSpriteName = "preparation_frame_default";
			this.frame.spriteName = "preparation_frame_default";
			this.paymentLabel.gameObject.SetActive ( false );
			this.saleObject.SetActive(false);
			break;
		case TypePayment.Coin:
			this.frameSpriteName = "preparation_frame_coin";
			this.frame.spriteName = "preparation_frame_coin";
			this.paymentLabel.SetData ( valueMasterPayment, false );
			this.saleObject.SetActive(false);
			break;
		case TypePayment.Tuna:
			this.frameSpriteName = "preparation_frame_tuna";
			this.frame.spriteName = "preparation_frame_tuna";
			this.paymentLabel.SetData ( valueMasterPayment, false );
			this.paymentLabel4Sale.SetData ( valueMasterPayment, true );
			break;
		}

		this.ballName.text = valueMasterCharacter.displayName;
		this.attributeManeuver.text = valueMasterCharacter.attributes.ManeuverDescription ();
		this.attributeEndurance.text = valueMasterCharacter.attributes.EnduranceDescription ();
		
		this.type = type;

		this.SetBallSize ( true );
	}

	public void Apply( int numberOf )
	{
		// The Kihon type always shows "-" and skips the owned and unowned styling.
		if ( this.type == TypeCharacter.Kihon )
		{
			this.number.text = "-";
		}
		else
		{
			if ( numberOf > 0 )
			{
				// Large counts are capped, so 1500 shows as "999匹".
				if ( numberOf > 999 )
				{
					numberOf = 999;
				}

				this.frame.spriteName = this.frameSpriteName;
				this.number.text = numberOf.ToString() + "匹";
				this.number.gameObject.SetActive ( true );
				this.paymentLabel.gameObject.SetActive ( false );
				this.paymentLabel4Sale.gameObject.SetActive ( false );
				this.saleObject.SetActive(false);
				this.SetBallSize ( true );
			}
			else 
			{
				this.frame.spriteName = "preparation_frame_gray";
				this.number.gameObject.SetActive ( false );
				this.paymentLabel.gameObject.SetActive ( true );

				// The sale object and label appear only when CharacterSelector reports an event
				// sale and the sale label's forSale is set.
				if (SingletonMonoBehaviour<CharacterSelector>.Instance.isEventSale && this.paymentLabel4Sale.forSale)
				{
					this.saleObject.SetActive(true);
					this.paymentLabel4Sale.gameObject.SetActive(true);
				}
				else
				{
					this.saleObject.SetActive(false);
					this.paymentLabel4Sale.gameObject.SetActive(false);
				}

				this.SetBallSize ( false );
			}
		}
	}

	/// <summary>
	/// True picks the colored ball sprite and false the gray one. Large balls have two colored
	/// variants chosen by color (red gives L1, others L0) but share one gray sprite.
	/// </summary>
	void SetBallSize( bool flag )
	{
		switch ( this.type.BallSize () )
		{
		case TypeBallSize.Small:
			this.size.spriteName = flag ? "preparation_ballS" : "preparation_ballS_gray";
			break;
		case TypeBallSize.Medium:
			this.size.spriteName = flag ? "preparation_ballM" : "preparation_ballM_gray";
			break;
		case TypeBallSize.Large:
			if ( this.type.BallColor () == TypeBallColor.Red )
				this.size.spriteName = flag ? "preparation_ballL1" : "preparation_ballL_gray";
			else
				this.size.spriteName = flag ? "preparation_ballL0" : "preparation_ballL_gray";
			break;		
		}
	}
}
