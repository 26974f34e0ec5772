using UnityEngine;

/// <summary>
/// メインメニュー表示クラスベース.
/// </summary>
public class HomeMenuDialogBase : MonoBehaviour 
{
    /// <summary>
    /// 開ききったら呼ぶデリゲート.
    /// </summary>
	public System.Action OnCompleteScaleUp;

    /// <summary>
    /// 閉じ切ったら呼ぶデリゲート.
    /// </summary>
    public System.Action OnCompleteScaleDown;

    /// <summary>
    /// 拡大縮小ツウィン.
    /// </summary>
    public TweenScale tweenScale;

    /// <summary>
    /// アルファツウィン.
    /// </summary>
    public TweenAlpha tweenAlpha;

    /// <summary>
    /// SE-開く
    /// </summary>
    public AudioClip SEOpen;

    /// <summary>
    /// SE-閉じる
    /// </summary>
    public AudioClip SEClose;

    /// <summary>
    /// SE-閉じるボタン
    /// </summary>
    public AudioClip SECloseButton;
    
    /// <summary>
    /// CloseButtonを消すフラグのもの
    /// </summary>
    public bool CloseCancel;

    /// <summary>
    /// 拡大時のフラグ.
    /// </summary>
    private bool scaleFlg_;

    /// <summary>
    /// ダイアログの開閉が限定された状態.
    /// </summary>
    private bool isPlaying_ = false;

    /// <summary>
    /// 起こされたとき.
    /// </summary>
    void Awake()
    {
        // The tweens start off, so nothing animates until ShowStart or OnClickClose plays them.
        tweenScale.enabled = false;
        tweenAlpha.enabled = false;
        isPlaying_ = false;
    }

    // Use this for initialization
    void Start () 
    {

	}

	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// 開く.
    /// </summary>
    public void ShowStart()
    {
        // Ignores open or close calls while a tween is still running. OnCompleteScale clears the
        // flag once the tween ends.
        if (isPlaying_)
            return;
        isPlaying_ = true;

        // This records the direction, so OnCompleteScale knows whether the tween that just ended
        // was opening or closing.
        scaleFlg_ = true;

        tweenAlpha.PlayForward();
        tweenScale.PlayForward();

        if (SEOpen != null)
            // SE再生.
            TinyAudio.PlaySE(SEOpen);
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public void OnClickClose(bool seclose=true)
    {
        if (isPlaying_)
            return;
        isPlaying_ = true;

        scaleFlg_ = false;

        // SE再生.
        if (SECloseButton != null && seclose)
            TinyAudio.PlaySE(SECloseButton);

        // Unlike ShowStart, the close path checks both tweens for null before reversing them.
        if (tweenAlpha != null)

            tweenAlpha.PlayReverse();
        if (tweenScale != null)
            tweenScale.PlayReverse();

        if (SEClose != null)
            // SE再生.
            TinyAudio.PlaySE(SEClose);
    }

    /// <summary>
    /// 表示が拡大・縮小が終わったとき.
    /// </summary>
    public void OnCompleteScale()
    {
        // Expected to be wired as a tween's finish callback. If both tweens call it, the open or
        // close callback runs twice.
        if (scaleFlg_)
        {
            // 拡大終了.
            if (OnCompleteScaleUp != null)
                OnCompleteScaleUp();
        }
        else
        {
            // 縮小終了.
            if (OnCompleteScaleDown != null)
                OnCompleteScaleDown();
            // Clears the flag the manager set when closing with the back key, once the dialog has
            // fully shrunk.
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.playingEscape = false;
        }
        isPlaying_ = false;
    }

    /// <summary>
    /// 遅延時間設定
    /// </summary>
    public void SetDelay(float value)
    {
        // Both tweens get the same delay so the fade and the scale stay in step.
        tweenAlpha.delay = value;
        tweenScale.delay = value;
    }
}
