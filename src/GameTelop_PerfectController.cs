/*
 * Plays the no-damage celebration as a chain of NGUI callbacks. Play shows the background and
 * telop and fades them in. The last telop alpha tween's completion starts the telop effect colour
 * tweens and the confetti. The last colour tween's completion hides the effect and starts an
 * idleTime wait in Update. End then reverses the telop and background alpha tweens, and the same
 * telop alpha tween, now rebound, hides everything and raises onFinished. Component arrays are
 * fetched on first use and reused on later plays.
 */
using UnityEngine;

// ノーダメージ演出制御クラス
public class GameTelop_PerfectController : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region SerializeField
	[SerializeField] private float idleTime;	// アニメーションが終わるまでの時間
	#endregion
	#region public variables
	public GameObject background;	// 背景オブジェクト
	public GameObject confetti;		// 紙吹雪オブジェクト
	public GameObject telop;		// テロップオブジェクト
	public GameObject telopEffect;	// テロップエフェクトオブジェクト
	#endregion
	#region private variables
	private bool idling;			// 待機中フラグ
	private float counter;			// 経過時間管理
	private UITweener [] backgroundUITweeners;				// 背景アニメーション用コンポーネント
	private UITweener [] confettiUITweeners;				// 紙吹雪アニメーション用コンポーネント
	private UITweener [] telopUITweeners;					// テロップアニメーション用コンポーネント
	private TweenAlpha [] backgroundAlphaTweeners;			// 背景透明度アニメーション用コンポーネント
	private TweenAlpha [] telopAlphaTweener;				// テロップ透明度アニメーション用コンポーネント
	private TweenColor [] telopEffectColorTweeners;			// テロップの色制御用コンポーネント
	#endregion
	
	public FinishEvent onFinished;
	
	#region public methods
	// 演出開始
	public void Play()
	{
		// 背景演出
		background.SetActive( true );
		if (backgroundUITweeners == null) 
		{
			backgroundUITweeners = background.GetComponents<UITweener>();			
		}
		// Only the tweens on the object itself are reset. The alpha set from
		// GetComponentsInChildren plays forward without a reset.
		TweenPlay(backgroundUITweeners, true, true);
		if (backgroundAlphaTweeners == null) 
		{
			backgroundAlphaTweeners	
				= background.GetComponentsInChildren<TweenAlpha>();			
		}
		TweenPlay(backgroundAlphaTweeners, true, false);

		// テロップ演出
		telop.SetActive( true );
		if (telopUITweeners == null) 
		{
			telopUITweeners = telop.GetComponents<UITweener>();			
		}
		TweenPlay(telopUITweeners, true, true);
		if (telopAlphaTweener == null) 
		{
			telopAlphaTweener	
				= telop.GetComponentsInChildren<TweenAlpha>();			
		}
		// テロップの演出終了ハンドラ設定
		EventDelegate.Set(telopAlphaTweener[telopAlphaTweener.Length-1].onFinished, TelopEffectStart);
		TweenPlay(telopAlphaTweener, true, false);
	}
	
	// テロップの演出終了ハンドラ
	void TelopEffectStart()
	{
		// テロップ演出
		telopEffect.SetActive( true );
		if (telopEffectColorTweeners == null) 
		{
			telopEffectColorTweeners = telopEffect.GetComponentsInChildren<TweenColor>();			
		}
		// テロップ演出終了ハンドラ設定
		EventDelegate.Set(telopEffectColorTweeners[telopEffectColorTweeners.Length-1].onFinished, Idling);
		TweenPlay(telopEffectColorTweeners, true, true);
		
		// 紙吹雪演出
		confetti.SetActive( true );
		if (confettiUITweeners == null) 
		{
			confettiUITweeners = confetti.GetComponentsInChildren<UITweener>();			
		}
		TweenPlay(confettiUITweeners, true, true);
	}

	void Idling()
	{
		// テロップ演出オブジェクト非表示
		telopEffect.SetActive( false );
		
		// アニメーション終了まで待機開始
		idling = true;
	}
	
	// アニメーション全体終了
	void End()
	{
		// 背景オブジェクト非表示
		EventDelegate.Set(telopAlphaTweener[telopAlphaTweener.Length-1].onFinished, OnFinished);
		TweenPlay(telopAlphaTweener, false, false);
		TweenPlay(backgroundAlphaTweeners, false, false);
	}
	
	// アニメーション全終了ハンドラ
	void OnFinished()
	{
		// 親オブジェクト終了時ハンドラ呼び出し
		background.SetActive( false );
		confetti.SetActive( false );
		telop.SetActive( false );
	
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion
	
	
	#region private methods
	// NGUIアニメーション再生
	void TweenPlay(UITweener[] tweens, bool playForward, bool tweenReset )
	{
		foreach( var tween in tweens )
		{
			if( tweenReset )
			{
			    // 先頭へリセット
			    tween.ResetToBeginning();
			}
			
			if( playForward )
			{
				// 順方向再生
				tween.PlayForward();
			}
			else
			{
				// 逆方向再生
				tween.PlayReverse();	// ※ PlayForward()だと連再生（4回目あたり）で動きが止まる
			}
		}
	}
	#endregion
	
	#region MonoBehaviour functions
	// Use this for initialization
	void Awake() 
	{
		idling	= false;
		counter	= 0.0f;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if( idling )
		{
			counter	+= Time.deltaTime;
			if( counter > idleTime )
			{
				End();
				counter		= 0.0f;
				idling		= false;
			}
		}
	}
	#endregion
}
