/*
 * Plays cumulative confetti for a strike type. Play activates every group from index 0 up to the
 * type's index and restarts all their child tweens, so Turkey (index 2) plays groups 0, 1 and 2.
 * OnFinished raises onFinished. A type past the array length reports completion straight from
 * Play.
 */
using UnityEngine;

// 撃破演出紙吹雪制御クラス
public class GameTelop_StrikeConfettiControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region public variables
	public GameObject [] confettiGroup;
	#endregion
	#region private variables
	private bool outOfRange;				// 指定インデックスが許容数外か
	private int telopNumber;				// テロップ番号
	/// <summary>
	/// After Play this holds only the last group's tweens, because each loop pass overwrites it.
	/// </summary>
	UITweener [] tweeners;					// 紙ふぶき演出用UITweener
	#endregion
	public FinishEvent onFinished;
	#region public methods
	// 演出開始
	public void Play( GameTelop_StrikeController.TypeStrike type )
	{
		ResetSetting();
		
		// 引数が配列外部のインデックス参照の場合は、OnFinishedを呼び出す
		if( (int)type >= confettiGroup.Length )
		{
			outOfRange = true;
			OnFinished();
			return;
		}
		
		// ターンキー演出の場合は、全ての紙ふぶきグループの演出を再生する
		telopNumber = (int)type;
		for( int i = 0; i <= telopNumber; ++i )
		{
			// オブジェクトの表示
			confettiGroup[i].SetActive( true );
			
			// 演出開始
			tweeners = confettiGroup[i].GetComponentsInChildren<UITweener>();
			TweenPlay( tweeners );
		}
	}

	// 演出終了
	public void OnFinished()
	{
		if( !outOfRange )
		{
			for( int i = 0; i <= telopNumber; ++i )
			{
				// オブジェクト表示
				confettiGroup[i].SetActive( true );
			}
		}
		
		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion
	#region private methods
	void TweenPlay( UITweener[] tweens )
	{
		foreach( UITweener tween in tweens )
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}
	
	void ResetSetting()
	{
		outOfRange = false;
	}
	#endregion

	#region MonoBehaviour functions
	#endregion
}
