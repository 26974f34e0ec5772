/*
 * Modal dialog on the character selection screen that asks to start, asks to pay with coins or
 * tuna, or reports a shortfall. Show picks the inner block for the Type, sizes the border and lays
 * out the caption, buttons and optional counters. It then pushes itself onto BowlingManager's
 * focus stack and plays the contents tweens forward, and Hide plays them backward. OnFinishedTween
 * closes each phase, and a click reports Cancel or Confirm through onClick. Clicks stay locked
 * until the next opening finishes or Restart is called.
 */
using UnityEngine;

public class CharacterSelectorDialog : MonoBehaviour
{
	public enum Type
	{
		AreYouReady,
		PayByCoin,
		PayByTuna,
		NotEnoughCoin,
		ShortageTuna,
		NotEnoughTuna,
	}

	enum Option
	{
		None,
		Coin,
		Tuna,
	}

	public enum Result
	{
		Cancel,
		Confirm,
	}

	public delegate void OnClick(Result result);

	public Transform caption;

	public Transform buttons;

	public UISprite border;

	public GameObject contents;

	public Transform confirm;

	public Transform cancel;

	public Transform optionalCoin;

	public Transform optionalTuna;

	public Transform inner;

	public UILabel requireCoin;

	public UILabel currentCoin;

	public UILabel requireTuna;

	public UILabel currentTuna;

	public OnClick onClick;

	/// <summary>
	/// Tells OnFinishedTween whether the tweens just finished closing (true) or opening (false).
	/// </summary>
	bool reverse;

	/// <summary>
	/// True from Show until closing finishes; it blocks a second Show and is what Perform returns.
	/// </summary>
	bool process;

	bool enableButton;

	CharacterSelectorDialogInner[] innerContents;

	GameObject cancelButton;

	GameObject confirmButton;

	/// <summary>
	/// The button that Escape acts on: Cancel when both buttons show, Confirm when only OK shows.
	/// </summary>
	GameObject defaultButton;

	void Awake()
	{
		UIEventListener listener;

		listener = confirm.GetComponentInChildren<UIEventListener> ();
		listener.onClick = OnClickButton;
		this.confirmButton = listener.gameObject;

		listener = cancel.GetComponentInChildren<UIEventListener> ();
		listener.onClick = OnClickButton;
		this.cancelButton = listener.gameObject;

		this.innerContents = inner.GetComponentsInChildren<CharacterSelectorDialogInner> ();

		foreach(CharacterSelectorDialogInner item in this.innerContents)
		{
			item.gameObject.SetActive ( false );
		}

		contents.SetActive ( false );
	}

	void Update()
	{
		if ( SingletonMonoBehaviour<BowlingManager>.Instance.focus.current == this.gameObject && Input.GetKeyDown ( KeyCode.Escape ) )
		{
			OnClickButton ( this.defaultButton );
		}
	}

	public void Show( Type type, int require = 0, int current = 0 )
	{
		if (process)
			return;

		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Push ( this.gameObject );
		
		process = true;

		reverse = false;

		CharacterSelectorDialogInner innerContent;
		innerContent = FindInner (type);
		innerContent.gameObject.SetActive (true);

		contents.SetActive (true);

		bool flagError = false;
		Option option = Option.None;

		// Only NotEnoughCoin and NotEnoughTuna are errors with a single OK button. AreYouReady is
		// the one 400-high layout without counters, and every other type is 560 high.
		int height = 0;
		switch(type)
		{
		case Type.AreYouReady:
			flagError = false;
			option = Option.None;
			height = 400;
			break;
		case Type.PayByCoin:
			flagError = false;
			option = Option.Coin;
			height = 560;
			break;
		case Type.PayByTuna:
			flagError = false;
			option = Option.Tuna;
			height = 560;
			break;
		case Type.NotEnoughCoin:
			flagError = true;
			option = Option.Coin;
			height = 560;
			break;			
		case Type.ShortageTuna:
			flagError = false;
			option = Option.Tuna;
			height = 560;
			break;
		case Type.NotEnoughTuna:
			flagError = true;
			option = Option.Tuna;
			height = 560;
			break;
		}
		
		// Worked example at height 560: halfHeight 280 puts the caption at y 240, the buttons at y
		// -220, the inner block at y 80 and the counters at y -102. With a border 600 wide,
		// confirm and cancel sit at x -160 and 160.
		border.height = height;
		float halfWidth = border.width * 0.5f;
		float halfHeight = border.height * 0.5f;
		
		caption.localPosition = Vector3.up * (halfHeight - 40);
		buttons.localPosition = Vector3.down * (halfHeight - 60);
		inner.localPosition = Vector3.up * (halfHeight - 200);
		
		if (flagError)
		{
			this.defaultButton = this.confirmButton;
			confirm.gameObject.SetActive(true);
			confirm.localPosition = Vector3.zero;
			confirm.GetComponentInChildren<UILabel>().text = "O K";
			cancel.gameObject.SetActive(false);
		} 
		else 
		{
			this.defaultButton = this.cancelButton;
			confirm.gameObject.SetActive(true);
			confirm.localPosition = Vector3.left * (halfWidth - 140);
			confirm.GetComponentInChildren<UILabel>().text = "はい";
			cancel.gameObject.SetActive(true);
			cancel.localPosition = Vector3.right * (halfWidth - 140);
		}

		switch(option)
		{
		case Option.None:
			optionalCoin.transform.parent.gameObject.SetActive(false);
			break;
		case Option.Coin:
			requireCoin.text = "　　　必要　数：" + require.ToString();
			currentCoin.text = "持っている　数：" + current.ToString();
			optionalCoin.transform.parent.localPosition = Vector3.down * (halfHeight - 178);
			optionalCoin.transform.parent.gameObject.SetActive(true);
			optionalCoin.gameObject.SetActive(true);
			optionalTuna.gameObject.SetActive(false);
			break;
		case Option.Tuna:
			requireTuna.text = "　　　必要　　数：" + require.ToString();
			currentTuna.text = "持っている　　数：" + current.ToString();
			optionalCoin.transform.parent.localPosition = Vector3.down * (halfHeight - 178);
			optionalTuna.transform.parent.gameObject.SetActive(true);
			optionalTuna.gameObject.SetActive(true);
			optionalCoin.gameObject.SetActive(false);
			break;
		}

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.openDialog);

		UITweener[] tweeners = contents.GetComponents<UITweener>();
		foreach(var it in tweeners)
		{
			it.PlayForward();
		}
	}
	
	public void Hide()
	{
		if ( !process )
			return;

		reverse = true;

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.closeDialog);

		UITweener[] tweeners = contents.GetComponents<UITweener>();
		
		foreach(var it in tweeners)
		{
			it.PlayReverse();
		}
	}

	public bool Perform()
	{
		return process;
	}

	/// <summary>
	/// Unlocks clicks again without replaying tweens or changing process.
	/// </summary>
	public void Restart()
	{
		this.enableButton = true;
	}

	void OnClickButton( GameObject sender )
	{
		// One click per opening: the flag is cleared here and set again only by OnFinishedTween
		// after an opening or by Restart.
		if ( !this.enableButton )
			return;

		this.enableButton = false;

		// The button is told apart by its parent's name; any parent not named Confirm counts as
		// Cancel.
		if ( sender.transform.parent.name == "Confirm" )
		{
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.decide);
			result = Result.Confirm;
		}
		else
		{
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.cancel);
			result = Result.Cancel;
		}

		if ( this.onClick != null )
		{
			this.onClick ( result );
		}
	}

	/// <summary>
	/// Returns the first inner block with this Type, or null when none matches.
	/// </summary>
	CharacterSelectorDialogInner FindInner( Type type )
	{
		foreach ( var it in this.innerContents )
		{
			if ( it.type == type )
			{
				return it;
			}
		}

		return null;
	}

	public bool isActive
	{
		get { return contents.activeSelf; }
	}

	public Result result
	{
		get;
		private set;
	}

	public void OnFinishedTween()
	{
		// After closing, every inner block is hidden again so the next Show activates only its
		// own, and focus is popped to match the Push in Show.
		if ( this.reverse )
		{
			contents.SetActive ( false );
			this.process = false;

			foreach(CharacterSelectorDialogInner item in this.innerContents)
			{
				item.gameObject.SetActive ( false );
			}

			SingletonMonoBehaviour<BowlingManager>.Instance.focus.Pop ();
		}
		else
		{
			this.enableButton = true;
		}
	}
}
