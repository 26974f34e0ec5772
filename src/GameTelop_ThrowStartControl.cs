/*
 * Shows the telop for a throw number. Play restarts all child tweens, including those on inactive
 * objects, then activates the chosen telop and plays every tween forward. Stop hides the telop
 * from the latest accepted Play.
 */
using UnityEngine;

// 最初の投擲演出セットクラス
public class GameTelop_ThrowStartControl : MonoBehaviour 
{
	#region public variables
	public GameObject[] throwTelops;
	#endregion
	#region private variables
	private UITweener[] tweens;
	private int throwNumber;
	#endregion
	
	#region public methods
	// 演出再生
	public void Play( int throwNumber = 0 )
	{
		// Out-of-range numbers return before throwNumber changes, so Stop still targets the
		// earlier telop.
		if( throwNumber >= throwTelops.Length )
		{
			return;
		}
		
		ResetSettings();
		this.throwNumber	= throwNumber;
		throwTelops[ throwNumber ].SetActive( true );
		foreach( UITweener tween in tweens )
		{
			tween.PlayForward();
		}
	}

	// 演出停止
	public void Stop()
	{
		throwTelops[ throwNumber ].SetActive( false );
	}
	#endregion

	#region private methods
	// プレハブのリセット
	void ResetSettings()
	{
		// Tweenコンポーネントの初期設定
		if (tweens == null) 
		{
			tweens = GetComponentsInChildren<UITweener>( true );
		}
		foreach( var tween in tweens )
		{
			tween.ResetToBeginning();
		}
	}	
	#endregion
}
