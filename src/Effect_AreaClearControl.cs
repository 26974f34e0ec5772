/*
 * Drives an area-clear effect in two phases. Play activates the root and runs the telop and
 * background tweens forward. Once IdlingStart sets the idle flag, Update counts idlingTime seconds
 * and then plays both tweens in reverse. When the telop alpha tween reports completion while
 * idling, the root is hidden, onFinished is raised and this GameObject is destroyed.
 * TelopScaleTweenFinished starts every entry in tweenControls forward.
 */
using UnityEngine;

// エリアクリアエフェクト制御クラス
public class Effect_AreaClearControl : MonoBehaviour 
{
	public delegate void FinishEvent();
	
	#region SerializeField
	// エフェクトを再生開始から塗り終わりまでの間隔
	[SerializeField] private float idlingTime;
	#endregion
	
	
	#region public variables
	public GameObject positionRoot;					// 位置調整オブジェクト
	public Effect_UnlockTweenControl telopControl;		// テロップ制御オブジェクト
	public Effect_UnlockTweenControl backgroundControl;	// テロップ背景制御オブジェクト
	
	public Effect_UnlockTweenControl[] tweenControls;	// tweenアニメーション制御オブジェクト
	public FinishEvent onFinished;

	#endregion
	#region private variables
	private bool idling;		// 待機中（テロップがidleTime秒止まっている間）
	private float counter;		// 経過時間管理
	#endregion
	
	#region public methods
	public void Play()
	{
		// 親オブジェクトを有効にする
		positionRoot.SetActive(true);
		
		
		// テロップのパラメータ設定
		// 拡大アニメーションに引きづられるため
		// 透明度は最初から
		telopControl.Play(false);
		
		//背景アニメーション再生
		backgroundControl.Play(false);
	}

	// テロップの透明度スケールアニメ終了時ハンドラ
	public void TelopScaleTweenFinished()
	{
		foreach( Effect_UnlockTweenControl tween in tweenControls )
		{
			tween.Play(false);
		}
	}

	// テロップの透明度アニメ終了時ハンドラ
	public void TelopAlphaTweenFinished()
	{
		// Only a completion reported while idling ends the effect; a completion during the forward
		// phase falls through and is ignored.
		if( idling )
		{
			// 親オブジェクトを無効にする
			positionRoot.SetActive(false);
						
			// 親オブジェクト終了時ハンドラ呼び出し
			AllEventFinished();
			
			idling = false;
		}
	}
	
	// アニメーションが終了し始める時間かどうか判定
	public void IdlingStart()
	{
		idling = true;
	}
	
	#endregion
	#region private methods
	// 全てのアニメーションが終了した時ハンドラ
	void AllEventFinished()
	{
		
		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null)
		{
			onFinished();
		}
		
		// 子オブジェクトを削除する
		Destroy( this.gameObject );
	}
	#endregion

	#region MonoBehaviour functions
	// Use this for initialization
	void Awake() 
	{
		idling	= false;
		counter	= 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// テロップの再生後、idlingTime秒経過したら塗り終わるアニメーションを開始
		if( idling )
		{
			counter	+= Time.deltaTime;
			if( counter > idlingTime )
			{	
				// The counter resets but idling stays true, so with idlingTime 2 the reverse calls
				// repeat about every 2 seconds until the alpha finish handler clears the flag and
				// destroys the object.
				telopControl.Play(true);
				backgroundControl.Play(true);
				counter = 0.0f;
			}
		}
	}
	#endregion
}
