/*
 * Shows the hit mark for a strike type, together with its nukoRoot and a camera scale tween. Play
 * activates the chosen hitmark and plays every hitmark and nukoNuko alpha tween forward. End
 * reverses them. OnFinished forwards to onFinished on every call, and once End has run it first
 * hides the hitmark and nukoRoot.
 */
using UnityEngine;

// 撃破演出背景制御クラス
public class GameTelop_StrikeBgControl : MonoBehaviour 
{
	public delegate void FinishEvent();
	
	#region public variables
	public GameObject nukoRoot;
	public TweenAlpha [] hitmark;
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
	public void Play( GameTelop_StrikeController.TypeStrike type )
	{
		ResetSetting();
		
		// 引数が配列外部のインデックス参照の場合は、OnFinishedを呼び出す
		if( (int)type >= hitmark.Length ){
			outOfRange = true;
			OnFinished();
			return;
		}
		
		// オブジェクトの表示
		telopNumber = (int)type;
		hitmark[ telopNumber ].gameObject.SetActive( true );
		nukoRoot.SetActive( true );
		
		// 演出開始
		TweenerPlay( hitmark, true );	// スプライト演出
		TweenerPlay( nukoNuko, true );	// にゃんにゃん演出
		scaleTweener.ResetToBeginning();
		scaleTweener.PlayForward();		// カメラ演出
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
		
		
		TweenerPlay( hitmark, false );	// スプライト演出
		TweenerPlay( nukoNuko, false );	// にゃんにゃん演出
	}

	// 各アニメーション終了ハンドラ
	public void OnFinished()
	{
		// オブジェクト非表示
		if( playEnd )
		{
			hitmark[ telopNumber ].gameObject.SetActive( false );
			nukoRoot.SetActive( false );
			// The flags are cleared after hiding, which leaves playEnd false for any later
			// callback.
			ResetSetting();
		}

		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null ){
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
			foreach( UITweener tween in tweens ){
				tween.PlayForward();
			}
		}
		else
		{
			// 逆方向
			foreach( UITweener tween in tweens ){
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
		// The flags start cleared here as well as on each Play.
		ResetSetting();
		scaleTweener = transform.GetComponent<TweenScale>();
	}
	#endregion
}
