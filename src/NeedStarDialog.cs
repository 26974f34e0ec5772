/*
 * An information dialog telling the player how many more stars the selected stage needs. Start
 * positions it and fills both labels. Show registers open and close callbacks on
 * HomeMenuDialogBase and starts the animation. The single OK button closes it, after which
 * WindowClose runs the Show callbacks and destroys the object.
 */
using UnityEngine;
using System;

public class NeedStarDialog : MonoBehaviour
{
	public AudioClip SEKettei;
	public UILabel needUnlockStar;
	public UILabel attention;
	public HomeMenuDialogBase dialogBase;
	public float zPosition;
	private Action OnComplete = null;
	private Action OnClose = null;
	private bool isPlaying_;

	void Start()
	{
		Initialize();
		NeedStarSettings();
	}

	void Update()
	{

	}

	private void NeedStarSettings(){
		BowlingArea.StageLock stagelock = MasterData.area.GetLock(HomeMenuManager.selectStageLevel);
		int islock = stagelock == null ? 0 : stagelock.stars;
		int unlock = UserData.Instance.stage.totalStars;
		// The missing stars, never negative. A lock of 30 with 12 stars gives 18, 40 stars gives
		// 0, and a stage without a lock entry gives 0. D2 pads single digits, so 5 prints as 05.
		int neddstar = islock <= unlock ? 0 : islock - unlock;
		needUnlockStar.text = string.Format("[000000]アンロックするには、\nあと{0:D2}個の★が必要にゃ！", neddstar);
		attention.text = "[FF0000]注意：すぺしゃるすてーじで\n獲得した★は数に入らないにゃ！";

	}

	private void Initialize()
	{
		transform.localPosition = new Vector3(0f, 0f, zPosition);
		gameObject.collider.enabled = true;
	}

	public void Show(Action onComplete = null , Action onClose = null)
	{
		this.OnComplete = onComplete;
		this.OnClose = onClose;
		dialogBase.OnCompleteScaleDown = WindowClose; // ウィンドウを閉じたあとの処理.
		dialogBase.OnCompleteScaleUp = WindowOpen; // ウィンドウを開いたあとの処理.
		dialogBase.ShowStart();	// ウィンドウ表示開始
	}

	private void WindowOpen()
	{
		isPlaying_ = false;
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

	public void OnClickOK()
	{
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		dialogBase.OnClickClose();
	}
}
