/*
 * Shows a plain dialog through dialogBase and, once its scale-down finishes, runs the completion
 * and close callbacks from Show before destroying itself.
 */
using UnityEngine;
using System;

public class CatSaleDialog : MonoBehaviour
{
	public AudioClip SEKettei;
	public HomeMenuDialogBase dialogBase;
	public float zPosition;
	private Action OnComplete;
	private Action OnClose;
	private bool isPlaying_;	//ボタンを受付制御
	
	// Use this for initialization
	void Start ()
	{
		Initialize ();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	//! @brief 初期化
	void Initialize ()
	{
		transform.localPosition = new Vector3 (0.0f, 0.0f, zPosition);
		gameObject.collider.enabled = true;	//誤タップ防止用
	}

	public void Show (Action onComplete = null, Action onClose = null)
	{
		OnComplete = onComplete;
		OnClose = onClose;
		
		// Both callbacks are wired before ShowStart, so WindowOpen and WindowClose fire at the end
		// of the open and close animations.
		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;
		dialogBase.ShowStart ();
	}
	
	void WindowOpen ()
	{
		isPlaying_ = false;
	}
	
	void WindowClose ()
	{
		if (OnComplete != null) {
			OnComplete ();
		}
		if (OnClose != null) {
			OnClose ();
		}

		gameObject.collider.enabled = false;
		Destroy (gameObject);
	}
}
