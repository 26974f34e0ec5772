/*
 * One-button message dialog that can show a coin or tuna icon. Show sets the text and icon, pushes
 * focus and plays the open tweens. A click, or Escape while focused, only clears process, so
 * Perform turns false. Hide then plays the close tweens. OnFinishedTween enables the button after
 * opening, and after closing it deactivates the contents and pops focus.
 */
using UnityEngine;

/// <summary>
/// キャラクター購入確認ダイアログ
/// </summary>
public class CharacterSelectorSubDialog : MonoBehaviour
{
	public GameObject contents;

	public UIEventListener listener;

	public UISprite tuna;

	public UISprite coin;

	public UILabel description;

	bool process;

	bool reverse;

	bool enableButton;

	UITweener[] tweens;

	public bool isActive
	{
		get { return this.contents.activeSelf; }
	}

	void Start()
	{
		this.listener.onClick = OnClick;

		this.tweens = this.contents.GetComponents<UITweener> ();

		contents.SetActive (false);
	}

	void Update()
	{
		if ( SingletonMonoBehaviour<BowlingManager>.Instance.focus.current == this.gameObject && Input.GetKeyDown ( KeyCode.Escape ) )
		{
			OnClick ( null );
		}
	}

	public void Show( bool success, string message, TypePayment typePayment = TypePayment.Free)
	{
		// The contents stay active until closing finishes, so Show is ignored until then.
		if ( this.isActive )
			return;

		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Push ( this.gameObject );

		this.process = true;

		this.reverse = false;

		// Icons show only on failure. A failure with TypePayment.Free changes neither icon.
		if ( !success )
		{
			switch ( typePayment )
			{
			case TypePayment.Coin:
				this.coin.gameObject.SetActive (true);
				this.tuna.gameObject.SetActive (false);
				break;
			case TypePayment.Tuna:
				this.coin.gameObject.SetActive (false);
				this.tuna.gameObject.SetActive (true);
				break;
			}
		}
		else
		{
			this.coin.gameObject.SetActive (false);
			this.tuna.gameObject.SetActive (false);
		}

		this.description.text = message;

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.openDialog);
		contents.SetActive (true);
		foreach(var it in this.tweens)
		{
			it.PlayForward();
		}
	}

	public bool Perform()
	{
		return process;
	}

	void OnClick( GameObject sender )
	{
		if ( !this.enableButton )
			return;

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.decide);
		this.enableButton = false; 
		this.process = false;
	}

	public void Hide()
	{
		if ( !this.isActive )
			return;

		// Hide does nothing until the button has been clicked and process is cleared.
		if ( this.process )
			return;

		this.reverse = true;
		this.enableButton = false;

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.closeDialog);
		foreach( var it in this.tweens )
		{
			it.PlayReverse();
		}
	}

	public void OnFinishedTween()
	{
		if ( this.reverse )
		{
			contents.SetActive ( false );
		
			SingletonMonoBehaviour<BowlingManager>.Instance.focus.Pop ();
		}
		else
		{
			this.enableButton = true;
		}
	}
}
