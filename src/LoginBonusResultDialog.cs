/*
 * Shows the reward received for today's login and refreshes the matching header display when OK is
 * pressed. Initialize reads the bonus type, item and count from UserData, sets the icon or the
 * character name, and picks the action stored in execute_. Show hooks WindowOpen and WindowClose
 * to dialogBase's scale-up and scale-down ends. OnClickOK runs execute_ once and hands closing to
 * dialogBase, and WindowClose runs the callbacks and destroys the dialog.
 */
using UnityEngine;

public class LoginBonusResultDialog : MonoBehaviour
{
	//SE設定
	public AudioClip SEKettei;

	//ウィンドウオープンクローズ管理
	public HomeMenuDialogBase dialogBase;
	//Z座標
	public float zPosition;
	//アニメーション終了時処理
	private System.Action OnComplete;
	//ウィンドウが閉じきったら呼ばれる
	private System.Action OnClose_;

	//アイコン
	public UISprite icon;
	//キャラクター名
	public UILabel catName;
	//何個
	public UILabel valueLabel;
	private int value_;

	//OK押下時の取得処理
	private System.Action execute_;
	//連打防止
	private bool isPlaying_;

	// ------------------------------------------------------------------------
	// MonoBehaviour
	
	// 初期化。
	void Start () {
		Initialize();
	}
	
	void Update()
	{
	}
	/// <summary>
	/// ログインボーナス設定
	/// </summary>
	/// <param name="onclose">Onclose.</param>
	public void LoginBonusResultSettings(System.Action onclose)
	{
		OnClose_ = onclose;

	}
	/// <summary>
	/// 初期設定
	/// </summary>
	void Initialize()
	{
		// 位置調整
		this.transform.localPosition = new Vector3(0.0f, 0.0f, zPosition);
		// コライダーの有効化
		this.gameObject.collider.enabled = true;

		execute_ = null;
		//報酬の種類ごとにアイコン・名前を設定
		int bonusType = UserData.Instance.loginBonusType;
		// Each branch compares the stored type with TypeItemExtension.ToIndex of one TypeItem; an
		// ActionPoint bonus or any other value leaves execute_ null, so OK only closes the dialog.
		if (bonusType == TypeItemExtension.ToIndex(TypeItem.NekoCoin))
		{
					catName.gameObject.SetActive(false);
					icon.spriteName = "home_coin";
					// MakePixelPerfect resizes the sprite to the chosen image's native size.
					icon.MakePixelPerfect();
					execute_ = AddCoin;
		}
		else if (bonusType == TypeItemExtension.ToIndex(TypeItem.ActionPoint))
		{
		}
		else if (bonusType == TypeItemExtension.ToIndex(TypeItem.GoldTuna))
		{
					catName.gameObject.SetActive(false);
					icon.spriteName = "icon_goldtuna";
					icon.MakePixelPerfect();
					execute_ = AddGem;
		}
		else if (bonusType == TypeItemExtension.ToIndex(TypeItem.Cat))
		{
					icon.gameObject.SetActive(false);
					string name = null;
					// loginBonusItem is one-based against the character index: item 1 matches the
					// character whose ToIndex is 0, and if none matches, the label gets null.
					foreach(var character in MasterData.character.details)
						{if(TypeCharacterExtension.ToIndex(character.id)+1 == UserData.Instance.loginBonusItem)
							{name = MasterData.character.FindById(character.id).displayName;}}
					catName.text = name;
					execute_ = AddCharacter;
		}
		//獲得数
		value_ = UserData.Instance.loginBonusCount;
		valueLabel.text = value_.ToString();
	}
	//---------------------------
	//外部呼び出し用
	//---------------------------
	/// <summary>
	/// Shows the login bonus result dialog.
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void Show(System.Action onComplete = null)
	{
		OnComplete = onComplete;

		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;

		dialogBase.ShowStart();
	}
	//コンプリート（Scale拡大後
	void WindowOpen()
	{
		isPlaying_ = false;
	}
	//コンプリート（Scale縮小後
	void WindowClose()
	{
		if(OnComplete != null)
		{
			OnComplete();
		}
		if(OnClose_ != null)
		{
			OnClose_();
		}
		// コライダーを無効化
		this.gameObject.collider.enabled = false;
		Destroy(this.gameObject);
	}
	//---------------------------
	//イベントコールバック
	//---------------------------
	/// <summary>
	/// OKボタンDialog押下時のイベントコールバック
	/// </summary>
	public void OnClickOK()
	{
		if (isPlaying_) 
		{
			return;
		}
		// Set before execute_ runs, so a second tap during the close cannot run it again.
		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		if(execute_ != null)
		{
			execute_();
		}
		dialogBase.OnClickClose(false);
	}
	///-----------------------------
	/// <summary>
	/// キャラクタ取得処理
	/// </summary>
	private void AddCharacter()
	{
	}
	//コイン取得処理
	private void AddCoin()
	{
		SingletonMonoBehaviour<HeaderCoin>.Instance.UpdateCoin();
	}
	//金鮪取得処理
	private void AddGem()
	{
		SingletonMonoBehaviour<HeaderGem>.Instance.UpdateGem();
	}

		
}
