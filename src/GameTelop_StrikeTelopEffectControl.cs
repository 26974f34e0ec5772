/*
 * Plays the colour effect for a strike type. Play activates the matching effect object and
 * restarts its child TweenColor components. OnFinished hides that object and raises onFinished. A
 * type past the array length reports completion straight from Play.
 */
using UnityEngine;

// 撃破演出テロップエフェクト制御クラス
public class GameTelop_StrikeTelopEffectControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region public variables
	public GameObject[] telopEffects;
	#endregion
	#region private variables
	private bool outOfRange;				// 指定インデックスが許容数外か
	private int telopNumber;				// テロップ番号
	#endregion
	public FinishEvent onFinished;
	#region public methods
	// 演出開始
	public void Play( GameTelop_StrikeController.TypeStrike type )
	{
		// outOfRange is recomputed on every Play, so OnFinished hides only an object chosen by an
		// in-range Play.
		outOfRange = (int)type >= telopEffects.Length ? true : false;
		
		// 引数が配列外部のインデックス参照の場合は、OnFinishedを呼び出す
		if( outOfRange )
		{
			OnFinished();
			return;
		}
		
		// 演出開始
		telopNumber = (int)type;
		telopEffects[telopNumber].gameObject.SetActive( true );
		TweenColor[] tweens = telopEffects[telopNumber].GetComponentsInChildren<TweenColor>();
		foreach( TweenColor tween in tweens )
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	// 演出終了
	public void OnFinished()
	{
		if( !outOfRange )
		{
			// オブジェクト非表示
			telopEffects[ telopNumber ].gameObject.SetActive( false );
		}
		
		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion
}
