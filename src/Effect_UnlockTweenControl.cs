/*
 * Plays every child NGUI tween forward, or plays only the child TweenAlpha components in reverse.
 * The set is fetched again on every call.
 */
using UnityEngine;

// NGUI Tween制御クラス
public class Effect_UnlockTweenControl : MonoBehaviour 
{
	#region public variables
	#endregion
	#region private variables
	private UITweener[] tweens;
	#endregion
	#region public methods
	// NGUIアニメーション再生
	public void Play( bool playReverse = false )
	{
		if( playReverse )
		{
			// Reverse playback touches only alpha tweens, so scale or position tweens stay where
			// the forward run left them.
			tweens = GetComponentsInChildren<TweenAlpha>();
		}
		else
		{
			tweens = GetComponentsInChildren<UITweener>();
		}
		if( tweens != null )
		{
			foreach( var tween in tweens)
			{
				if( playReverse )
				{
					tween.PlayReverse();
				}
				else
				{
					tween.PlayForward();
				}
			}
		}
	}
	#endregion
	#region private methods
	#endregion

	#region MonoBehaviour functions
	#endregion
}
