/*
 * Show and Hide only toggle this singleton's GameObject active state. Input blocking depends on
 * that object covering the screen while it is active.
 */
using UnityEngine;

// 操作不能スクリーン制御クラス
// 最終投擲演出時に操作停止用
public class ScreenVeil : SingletonMonoBehaviour<ScreenVeil> 
{
	#region public methods
	// 操作不能を開始
    // gameObject.SetActive(true)による先頭最前面の操作不能のためtouchEvents不要
	public void Show()
	{
		this.gameObject.SetActive( true );
	}
	
	// 操作不能を終了
	public void Hide()
	{
		this.gameObject.SetActive( false );
	}
	#endregion
}
