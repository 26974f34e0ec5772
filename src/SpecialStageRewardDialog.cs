/*
 * Shows a special-stage reward amount and closes on OK. RewardSettings supplies the amount and
 * close callback; Show then hooks the ends of dialogBase's open and close animations and starts
 * opening. isPlaying_ is true from Show until the open animation ends, and again from the OK tap,
 * so taps during animations are ignored. On close, Show's callback runs before the RewardSettings
 * one, then the object destroys itself.
 */
using UnityEngine;

/// <summary>
/// スペシャルステージ報酬ダイアログ.
/// </summary>
public class SpecialStageRewardDialog : MonoBehaviour
{
    public AudioClip SEKettei = null;
    public UILabel rewardItem;
    public HomeMenuDialogBase dialogBase;
    public float zPosition;

    private System.Action OnComplete;
    private System.Action OnClose_;
    
    int getGoldTuna_ = 0;
    public bool isPlaying_;
    
    void Start()
    {
        Initialize();
    }
    void Update() { }

    public void RewardSettings(int reward, System.Action onclose)
    {
        getGoldTuna_ = reward;
        // The bracketed hex prefix is an NGUI colour tag for the label text.
        rewardItem.text = "[FF8C00]" + reward.ToString();
        
        OnClose_ = onclose;
    }

    private void Initialize()
    {
        // ポジションだけダイアログマネージャから動的に設定
        transform.localPosition = new Vector3(0, 0, zPosition);

        // 当たり判定を有効化する（大きさは親要素から継承）
        gameObject.collider.enabled = true;
    }
    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    public void Show(System.Action onComplete = null)
    {
        OnComplete = onComplete;
        isPlaying_ = true;

        // Callbacks are set before ShowStart so the end of the open animation is caught.
        dialogBase.OnCompleteScaleUp = WindowOpen;
        dialogBase.OnCompleteScaleDown = WindowClose;
        dialogBase.ShowStart();
    }
    private void WindowOpen()
    {
        isPlaying_ = false;
    }
    private void WindowClose()
    {
        if (OnComplete != null)
            OnComplete();
        if (OnClose_ != null)
            OnClose_();

        // 全ての処理が終わった後コライダーを無効化する
        gameObject.collider.enabled = false;

        // 全ての処理が終わったら自身を消す 
        Destroy(this.gameObject);
    }

    public void OnClickOK()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        dialogBase.OnClickClose(false);
    }
}
