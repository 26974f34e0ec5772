/*
 * Runs a start, relay or goal telop in three steps. Play resets every tween under the TelopRoot
 * child and plays the appear tweens forward with a per-item delay. Update waits idleTime seconds,
 * then LeaveAction plays the leave tweens and sets isAppear. The next completion reported through
 * TweenOnFinished hides the root and raises onFinished. Completions reported before the leave step
 * are ignored because isAppear is still false.
 */
using UnityEngine;

// リレー・ゴール演出制御クラス
public class GameTelopControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	// リレー・ゴールのタイプ
	private enum TelopType
	{
		Start,
		Relay,
		Goal,
	};
	
	#region SerializeField
	[SerializeField] private TelopType telopType;
	[SerializeField] private float idleTime;	// アニメーションが終わるまでの時間
	[SerializeField] private float delayTime;		// オブジェクトごとの演出開始タイムラグ
	#endregion
	#region public variables
	public TweenPosition[] positionTweenersAppear;
	public TweenPosition[] positionTweenersLeave;
	public TweenRotation[] rotationTweeners;
	public TweenScale[] scaleTweeners;
	public TweenAlpha[] alphaTweeners;
	#endregion
	#region private variables
	private bool idling;			// 待機中フラグ
	private float counter;			// 経過時間管理
	private bool isAppear;			// テロップが表示状態かどうか
	private GameObject telopRoot;	// テロップ親オブジェクト
	#endregion
	
	public FinishEvent onFinished;
	
	#region public methods
	public void Play()
	{
		ResetSettings();
		
		if( telopType == TelopType.Relay )
		{
		    // リレー演出
		    PlayTweener(positionTweenersAppear, true);
		}
		else
		{
		    // スタート・ゴール演出
		    var count = (telopType == TelopType.Start)? 4: 3;
		    for( int i = 0; i < count; i++)
		    {
		        UITweener[] tweeners = TweenerSelect(i);
		        if( tweeners != null )
		        {
		            PlayTweener(tweeners, true);
		        }
		    }
		}
	
		idling = true;
	}

	public void TweenOnFinished()
	{
		if( isAppear )
		{
			// テロップのオブジェクト自体を非表示
			telopRoot.SetActive(false);
			
			
			// 演出終了時のハンドラを呼び出す
			if( onFinished != null )
			{
				onFinished();
			}
		}
	}
	#endregion

	#region private methods
	void LeaveAction()
	{
		switch( telopType )
		{
		// スタート演出
		case TelopType.Start:
			// Start fades by reversing its alpha tweens with no delay, whereas Goal plays them
			// forward with staggered delays.
			PlayTweener(alphaTweeners, false);
		break;
		
		// リレー演出
		case TelopType.Relay:
			PlayTweener(positionTweenersLeave, true);
			break;
		
		// ゴール演出
		case TelopType.Goal:
			PlayTweener(alphaTweeners, true);
			break;
		
		default:
			break;
		}
	}

	// スタート・ゴール演出用、各アニメーション獲得
	UITweener[] TweenerSelect( int num )
	{
	    UITweener[] ans;
	    
	    switch( num )
	    {
	    case 0:
	        ans = positionTweenersAppear;
	        break;
	    case 1:
	        ans = rotationTweeners;
	        break;
	    case 2:
	        ans = scaleTweeners;
	        break;
	    case 3:
	        ans = alphaTweeners;
	        break;
	        
	    default:
            ans = null;
	        break;
	        
	    }
	    
	    return ans;
	}
	
	// NGUIのアニメーション再生
	void PlayTweener(UITweener[] tweeners, bool playVector)
	{
		// Items are staggered by index: with delayTime 0.2 and three tweeners, the delays are 0,
		// 0.2 and 0.4 seconds. Reverse playback sets every delay to 0.
		float delay = playVector? delayTime: 0.0f;
	
		for( int i = 0; i < tweeners.Length; i++ )
		{
		    tweeners[i].delay = delay * i;
		    if( playVector )
		    {
		        // 順方向
		        tweeners[i].PlayForward();
		    }
		    else
		    {
		        // 反転
		        tweeners[i].PlayReverse();
		    }
		}
	}
	
    void ResetSettings()
    {
        // 制御変数のリセット
		idling = false;
		isAppear = false;
		counter = 0.0f;
		
		// テロップ親オブジェクトの検索
		if( telopRoot == null )
		{
			// The TelopRoot child is looked up once and cached. It must exist, or the .gameObject
			// access throws a NullReferenceException.
			telopRoot = this.transform.Find("TelopRoot").gameObject;
		}
		
		// テロップ親オブジェクトを表示状態へ設定
		telopRoot.SetActive(true);
		
		// Tweenの初期設定
		UITweener[] tweeners = telopRoot.GetComponentsInChildren<UITweener>( );
		foreach( var tween in tweeners )
		{	
			tween.ResetToBeginning();
		}	
    }
	#endregion
	
	#region MonoBehaviour functions
	// Update is called once per frame
	void Update () 
	{
		// テロップの再生後、idleTimeだけ待機
		if( idling )
		{
			counter += Time.deltaTime;
			if( counter > idleTime )
			{	
				LeaveAction();
				isAppear = true;
				idling = false;
				counter = 0.0f;
			}
		}
	}
	#endregion
}
