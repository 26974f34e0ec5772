/*
 * A notice that the player lacks gems. Start positions it and sets fixed text. Show registers only
 * the scale-down callback before starting the HomeMenuDialogBase animation, so nothing runs when
 * the opening ends. WindowClose runs the completion callback, then the close callback, and
 * destroys the dialog.
 */
using UnityEngine;
using System;

public class NoGemDialog : MonoBehaviour
{
	public AudioClip SEKettei;
	public HomeMenuDialogBase dialogBase;
	public float zPosition;
	private Action OnComplete = null;
	private Action OnClose = null;
	public UILabel needGemLabel;

	void Start()
	{
		Initialize();
	}

	void Update()
	{
	}

    private void Initialize()
    {

		transform.localPosition = new Vector3(0f, 0f, zPosition);
		gameObject.collider.enabled = true;

		needGemLabel.text = "が足りないのにゃ";

    }

	public void Show(Action onComplete = null , Action onclose = null)
	{
		OnComplete = onComplete;
		OnClose = onclose;
		dialogBase.OnCompleteScaleDown = WindowClose; // ウィンドウを閉じたあとの処理.
		dialogBase.ShowStart();	// ウィンドウ表示開始
	}

	private void WindowClose()
	{
		if (OnComplete != null)
		{
			OnComplete();
		}

		if (OnClose != null) {
			OnClose();
		}

		gameObject.collider.enabled = false;
		Destroy(gameObject);
	}
}
