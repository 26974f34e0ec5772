/*
 * Keeps the header's action-point labels in step with the user's action points. Start fills both
 * labels and registers SetStamina as the change handler, Update drives spontaneous recovery every
 * frame, and OnDestroy unregisters the handler. The current value is capped for display, e.g. 12
 * with ActionPointMax 10 shows 10.
 */
using UnityEngine;

public class HeaderActionPoint : MonoBehaviour
{
    public AudioClip SEKettei = null;
    // 現在行動力
    public UILabel actionPointLabelNow;
    public bool isPlaying_;
    
    // 行動力最大値
    public UILabel actionPointLabelMax;

    void Start()
    {
        isPlaying_ = false;
        actionPointLabelNow.text = UserData.Instance.userActionPoint.Value >= GameData.Instance.ActionPointMax ? GameData.Instance.ActionPointMax.ToString() : UserData.Instance.userActionPoint.Value.ToString();
        actionPointLabelMax.text = UserData.Instance.actionPointMax.ToString();
        // Plain assignment replaces any handler already registered instead of adding to it.
        UserData.Instance.userActionPoint.EventChangeValueHandler = SetStamina;
    }

    void Update()
    {
        UserData.Instance.userActionPoint.UpdateSpontaneousRecovery();
    }
    void OnDestroy()
    {
        UserData.Instance.userActionPoint.EventChangeValueHandler -= SetStamina;
    }

    /// <summary>
    /// 行動力のラベル設定.
    /// </summary>
    public void SetStamina(int value)
    {
        actionPointLabelNow.text = value >= GameData.Instance.ActionPointMax ? GameData.Instance.ActionPointMax.ToString() : value.ToString();
    }

    /// <summary>
    /// 行動力ダイアログ表示.
    /// </summary>
    public void ShowActionPointDialog()
    {
        if (isPlaying_)
            return;

        // ShowComplete clears this when the dialog reports completion, so repeated taps open only
        // one dialog.
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowActionPointDialog(ShowComplete);
    }
    
    // 一旦でボタン連打を防ぐ
    private void ShowComplete()
    {
        isPlaying_ = false;
    }
}
