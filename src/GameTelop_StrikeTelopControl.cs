/*
 * Shows the telop for a strike type. Play activates and fades in the chosen telop, then restarts
 * the scale tween on this object and every child rotation tween. End fades the telop out.
 * OnFinished forwards to onFinished on each call, and after End it also hides the telop and clears
 * the flags.
 */
using UnityEngine;

// 撃破演出テロップ制御クラス
public class GameTelop_StrikeTelopControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region public variables
	public TweenAlpha[] telops;
	#endregion
	#region private variables
	private bool outOfRange;				// 指定インデックスが許容数外か
	private bool playEnd;					// 終了しているか
	private int telopNumber;				// テロップ番号
	private TweenScale scaleTweener;		// Tweenコンポーネント
	/// <summary>
	/// These are cached in Awake from this object and its children, so every one restarts whichever
	/// telop is selected.
	/// </summary>
	private TweenRotation [] rotationTweeners;
	#endregion
	public FinishEvent onFinished;
	#region public methods
	// 撃破テロップ再生
	public void Play( GameTelop_StrikeController.TypeStrike type )
	{
		ResetSetting();
		
		// 引数が配列外部のインデックス参照の場合は、OnFinishedを呼び出す
		if( (int)type >= telops.Length )
		{
			outOfRange = true;
			OnFinished();
			return;
		}	
		
		// オブジェクトの表示
		telopNumber = (int)type;
		telops[ telopNumber ].gameObject.SetActive( true );
		telops[ telopNumber ].PlayForward();
		
		// 拡大アニメーション
		scaleTweener.ResetToBeginning();
		scaleTweener.PlayForward();
		// 回転アニメーション
		foreach( TweenRotation tween in rotationTweeners )
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}
	
	// 撃破テロップ終了
	public void End()
	{
		playEnd = true;
		
		if( outOfRange )
		{
			OnFinished();
			return;
		}
		
		// にゃんにゃんアニ
		telops[ telopNumber ].PlayReverse();
	}
	
	// 各アニメーション終了ハンドラ
	public void OnFinished()
	{
		// オブジェクト非表示
		if( playEnd )
		{
			ResetSetting();
			telops[ telopNumber ].gameObject.SetActive( false );
		}
		
		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion
	#region private methods
	void ResetSetting()
	{
		outOfRange = false;
		playEnd = false;
	}
	#endregion

	#region MonoBehaviour functions
	void Awake ()
	{
		ResetSetting();
		scaleTweener = transform.GetComponent<TweenScale>();
		rotationTweeners = transform.GetComponentsInChildren<TweenRotation>();
	}
	#endregion
}
