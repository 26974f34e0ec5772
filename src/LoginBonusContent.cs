using UnityEngine;

/// <summary>
/// One day cell in the login bonus sheet: its icon, a received stamp and the stamp animation.
/// </summary>
public class LoginBonusContent : MonoBehaviour {
	//画像セットおよびロック表示
	public UISprite spriteRewardIcon;
	//Received
	public GameObject spriteReceived;
	//アニメスケール演出
	public TweenScale scale;
	
	private System.Action OnFinish_;
	// ------------------------------------------------------------------------
	// MonoBehaviour
	
	// 初期化。
	void Start () {

	}
	/// <summary>
	/// Spriteの初期化
	/// </summary>
	/// <param name="days">番号.</param>
	/// <param name="received">Received.</param>
	public void SpriteSettings(int days,bool received)
	{
		// Day numbers are padded to two digits, e.g. day 7 becomes "bonus_07".
		spriteRewardIcon.spriteName = string.Format("bonus_{0:D2}", days);

		// A false value never hides the stamp, so the prefab has to start with it hidden.
		if(received)
		{
			spriteReceived.SetActive(true);
		}
	}
	/// <summary>
	/// アニメ演出の再生（チェックマーク押印
	/// </summary>
	/// <param name="onFinish">メソッドで何をしたいかを指定</param>
	public void PlayScale(System.Action onFinish = null)
	{
		// Only the latest callback is kept; calling this again replaces the one before.
		OnFinish_ = onFinish;
		//ハンコ押印前提なのでここで処理
		spriteReceived.SetActive(true);
		//アニメーション再生
		scale.PlayForward();
	}
	/// <summary>
	/// アニメ演出の完了処理（チェックマーク押印
	/// </summary>
	public void PlayScaleFinish()
	{
		if(OnFinish_ != null)
		{
			OnFinish_();
		}
	}
}
