/*
 * Tells the player that collecting cards has opened a special stage, and closes on OK.
 * UnlockSpecialStageSettings fills the message and close callback; Show hooks the ends of
 * dialogBase's open and close animations and starts opening. On close, Show's callback runs before
 * the settings callback, then the collider is disabled and the object destroyed.
 */
using UnityEngine;

/// <summary>
/// スペシャルステージ解放ダイアログ.
/// </summary>
public class UnlockSpecialStageDialog : MonoBehaviour
{
    public AudioClip SEKettei = null;
    public HomeMenuDialogBase dialogBase;
    public float zPosition;

    private System.Action OnComplete;
    private System.Action OnClose_;

    public UILabel message;
    /// <summary>
    /// Once an OK tap is taken, this blocks further taps; WindowOpen clears it when the open
    /// animation ends.
    /// </summary>
    public bool isPlaying_;
    
    void Start() 
    {
        Initialize();
    }
    void Update() { }

    public void UnlockSpecialStageSettings(int cardnum, int stagenum, System.Action onclose)
    {
		// Both numbers are passed as strings, so {0:G} inserts them as they are; e.g. cardnum 10
		// and stagenum 2 put 10 in the first sentence and 2 in the second. The bracketed hex codes
		// are NGUI colour tags.
		message.text = string.Format("[000000]カードを{0:G}枚集めたので\n", cardnum.ToString())
						+ string.Format("[FF0000]すぺしゃるすてーじ{0:G}[000000]まで\n遊べる様になったにゃ！\n\nクリア出来たらいいものをあげる\nからぜひ挑戦してみてにゃ！", stagenum.ToString());
        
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

        dialogBase.OnCompleteScaleDown = WindowClose;
        dialogBase.OnCompleteScaleUp = WindowOpen;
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

        // Starts the close animation; WindowClose runs when it ends.
        dialogBase.OnClickClose(false);
    }
}
