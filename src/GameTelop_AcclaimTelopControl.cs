/*
 * Shows the result telop chosen by type. Play activates that telop, fades it in and restarts the
 * position tween on this object. End fades the telop back out. OnFinished raises onFinished on
 * every call, and only after End does it hide the telop and clear the flags.
 */
using UnityEngine;

// 撃破演出テロップ制御クラス
public class GameTelop_AcclaimTelopControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region public variables
	public TweenAlpha[] telops;
	#endregion
	#region private variables
	private bool outOfRange;				// 指定インデックスが許容数外か
	private bool playEnd;					// 終了しているかどうか
	private int telopNumber;				// テロップ番号
	private TweenPosition positionTweener;	// Tweenコンポーネント
	#endregion
	public FinishEvent onFinished;
	#region public methods
	// 撃破テロップ再生
	public void Play( GameTelop_AcclaimController.TypeResult type )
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
		positionTweener.ResetToBeginning();
		positionTweener.PlayForward();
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
			// The flags are cleared before hiding, so a later finish callback only forwards
			// onFinished.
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
    void Awake()
    {
        positionTweener = transform.GetComponent<TweenPosition>();
    }
	#endregion
}
