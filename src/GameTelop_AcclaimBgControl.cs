/*
 * Shows the background for a result type. Play activates the background at the type's index and
 * the nukoRoot, then plays every background and nukoNuko alpha tween forward along with the scale
 * tween on this object. End reverses the alpha tweens. OnFinished raises onFinished on every call,
 * and only after End does it also hide the objects.
 */
using UnityEngine;

// 撃破演出背景制御クラス
public class GameTelop_AcclaimBgControl : MonoBehaviour 
{
	public delegate void FinishEvent();
	
	#region public variables
	public GameObject nukoRoot;
	public TweenAlpha [] backgrounds;
	public TweenAlpha [] nukoNuko; 
	#endregion
	#region private variables
	private bool outOfRange;				// 指定インデックスが許容数外か
	private bool playEnd;					// 終了しているか
	private int telopNumber;				// テロップ番号
	private TweenScale scaleTweener;		// Tweenコンポーネント
	#endregion
	public FinishEvent onFinished;
	#region public methods
	// 撃破演出再生
	public void Play( GameTelop_AcclaimController.TypeResult type )
	{
		ResetSetting();
		
		// 引数が配列外部のインデックス参照の場合は、OnFinishedを呼び出す
		if( (int)type >= backgrounds.Length )
		{
			outOfRange = true;
			OnFinished();
			return;
		}
		
		// オブジェクトの表示
		telopNumber = (int)type;
		backgrounds[ telopNumber ].gameObject.SetActive( true );
		nukoRoot.SetActive( true );
		
		// 演出開始
		TweenerPlay( backgrounds, true );	// スプライト演出
		TweenerPlay( nukoNuko, true );		// にゃんにゃん演出
		scaleTweener.ResetToBeginning();
		scaleTweener.PlayForward();			// カメラ演出
	}

	// 撃破演出終了
	public void End()
	{
		playEnd = true;
			
		if( outOfRange )
		{
			OnFinished();
			return;
		}
		
		
		TweenerPlay( backgrounds, false );	// スプライト演出
		TweenerPlay( nukoNuko, false );		// にゃんにゃん演出
	}

	// 各演出終了ハンドラ
	public void OnFinished()
	{
		// オブジェクト非表示
		if( playEnd )
		{
			// This clears playEnd, so later finish callbacks do not hide the objects again until
			// the next End.
			ResetSetting();
			backgrounds[telopNumber].gameObject.SetActive( false );
			nukoRoot.SetActive( false );
		}

		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion
	#region private methods
	// NGUI Tween再生
	void TweenerPlay( TweenAlpha[] tweens, bool playForward )
	{
		if( playForward )
		{
			// 順方向
			foreach( UITweener tween in tweens )
			{
				tween.PlayForward();
			}
		}
		else
		{
			// 逆方向
			foreach( UITweener tween in tweens )
			{
				tween.PlayReverse();
			}				
		}
	}
	
	void ResetSetting()
	{
		outOfRange = false;
		playEnd = false;
	}
	#endregion

	#region MonoBehaviour functions
	// Use this for initialization
	void Awake() 
	{
		scaleTweener = transform.GetComponent<TweenScale>();
	}
	#endregion
}
