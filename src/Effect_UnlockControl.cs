/*
 * Plays an unlock effect. Play activates the root, plays the unlock sound once, and starts every
 * tween and tuna control. OnFinished hides the root and raises onFinished, and nothing in this
 * class calls it itself.
 */
using UnityEngine;

// 強化が解除された際の演出制御クラス
public class Effect_UnlockControl : MonoBehaviour 
{
	public delegate void FinishEvent();
	
	#region SerializeField
	public AudioClip unlock;
	#endregion
	
	#region public variables
	public GameObject positionRoot;					// 位置調整オブジェクト
	public Effect_UnlockTweenControl [] tweenControls;	// Unityアニメーション制御オブジェクト
	public Effect_UnlockTunaControl [] tunaControls;	// ツナねこアニメーション制御オブジェクト
	public FinishEvent onFinished;
	#endregion
	
	#region public methods
	public void Play()
	{
		// 親オブジェクトを有効にする
		positionRoot.SetActive(true);
		
		TinyAudio.PlaySE(unlock);
		
		// 各アニメーション再生
		foreach( Effect_UnlockTweenControl tween in tweenControls )
		{
			// Play() uses its default argument, so these tweens run forward.
			tween.Play();
		}
		foreach( Effect_UnlockTunaControl tuna in tunaControls )
		{
			tuna.Play();
		}
	}
	
	// アニメーション全終了ハンドラ
	public void OnFinished()
	{
		// 親オブジェクトを無効にする
		positionRoot.SetActive(false);
		
		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null ){
			onFinished();
		}
	}
	#endregion
}
