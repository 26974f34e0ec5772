/*
 * Dialog for a locked stage that offers a paid unlock through a server request, or a hint dialog
 * about the stars still needed. Start looks up the lock for HomeMenuManager.selectStageLevel and
 * works out how many stars are missing. The paid path sets isEscape false and shows the connecting
 * indicator, and every non-success callback undoes both through ShowComplete. A successful request
 * only sets unlockFlg_; the actual unlock runs in WindowClose after the other callbacks, just
 * before the object is destroyed.
 */
using UnityEngine;

/// <summary>
/// ステージアンロック ダイアログ.
/// </summary>
public class StageUnlockDialog : MonoBehaviour 
{
    public AudioClip SEKettei = null;
    public GameObject moneyButton;
    public UILabel maneyUnlockMessage;
    public GameObject starButton;
    public UILabel starUnlockMessage;
    public GameObject UnlockCharacter;
    public HomeMenuDialogBase dialogBase;
    public float zPosition;

    private System.Action OnComplete;
    private System.Action OnClose;
    /// <summary>
    /// Set only by BuyGemYes, so that the shop opens after this dialog has finished closing.
    /// </summary>
    private System.Action OnShopOpen;
    private HomeMenuManager homeMenuManager_;

    private int needStar_;
    /// <summary>
    /// Set by a successful server unlock and read in WindowClose.
    /// </summary>
    private bool unlockFlg_;
    public bool isPlaying_;

    // buffer
    private BowlingArea.StageLock stageLock_;

    // バリケードアンロック
    public PutBarricadeUnlockController putBarricadeUnlockController;

    // アンロック準備
    private bool OnAppPass_;

    void Awake()
    {
    }
    void Start() 
    {
        unlockFlg_ = false;
        // Needs an object with exactly this name carrying HomeMenuManager; StageUnlock calls into
        // it.
        homeMenuManager_ = GameObject.Find("HomeMenuManager").GetComponent<HomeMenuManager>();
        Initialize();

        StageDialogSettings();
    }

    void Update() { }

    private void StageDialogSettings()
    {
        starUnlockMessage.text = "★をあつめる";
        maneyUnlockMessage.text = string.Format("{0:G}でアンロックする", MasterData.payment.barricade.price);

        stageLock_ = MasterData.area.GetLock(HomeMenuManager.selectStageLevel);
        // A stage with no lock entry counts as needing 0 stars.
        var need = (stageLock_ == null) ? 0 : stageLock_.stars;
        var now = UserData.Instance.stage.totalStars;
        // Example: need 30 with 22 collected gives 8; with 35 collected it gives 0 rather than -5.
        needStar_ = (need <= now) ? 0 : (need - now);

        // With no stars missing, both unlock buttons hide and the character is shown instead.
        if (needStar_ == 0)
        {
            moneyButton.SetActive(false);
            starButton.SetActive(false);
            UnlockCharacter.SetActive(true);
        }
        else
        {
            maneyUnlockMessage.text = string.Format(maneyUnlockMessage.text, 100);
            UnlockCharacter.SetActive(false);
        }
        
        OnAppPass_ = false;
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
    public void Show(System.Action onComplete = null, System.Action onClose = null)
    {
        OnComplete = onComplete;
        OnClose = onClose;
        // Reset on each Show, so a shop request from an earlier showing does not carry over.
        OnShopOpen = null;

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
        if (OnClose != null)
            OnClose();
        if (OnShopOpen != null)
            OnShopOpen();
        // Runs after every callback, so the stage unlocks only once the dialog has fully closed.
        if(unlockFlg_)
            StageUnlock();

        // 全ての処理が終わった後コライダーを無効化する
        gameObject.collider.enabled = false;

        // 全ての処理が終わったら自身を消す 
        Destroy(this.gameObject);
    }

    // Button
    public void OnClickUnlockMoney()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        // 遷移処理をスキップさせない
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;

        // The indicator stays up until one of the request's callbacks calls Stop.
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);

        // The two requests differ only in the callback used when the purchase falls short.
        if (OnAppPass_)
        {
            // アンロック準備
            putBarricadeUnlockController.RequestPutBarricadeUnlock(
                    stageLock_.id,
                    ClickUnlockMoneyComplete,
                    OpenNoGemDialog,
                    Error,
                    Maintenance,
                    Title);
        }
        else
        {
            // それ以外
            putBarricadeUnlockController.RequestPutBarricadeUnlock(
                    stageLock_.id,
                    ClickUnlockMoneyComplete,
                    OpenNoActionPointAndNoGemDialog,
                    Error,
                    Maintenance,
                    Title);
        }
    }
    /// <summary>
    /// Leaves isPlaying_ set, so the buttons stay blocked while the dialog closes and WindowClose
    /// performs the unlock.
    /// </summary>
    private void ClickUnlockMoneyComplete()
    {
        unlockFlg_ = true;

        // 遷移処理を可能にする
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        dialogBase.OnClickClose(false);
    }

    private void OpenNoGemDialog()
    {
        // 遷移処理を可能にする
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowNoGemDialog(
                                                                    BuyGemNo);
    }

    private void OpenNoActionPointAndNoGemDialog()
    {
        // 遷移処理を可能にする
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowNoActionPointAndNoGemDialog(
                                                                    BuyGemYes
                                                                    , BuyGemNo
                                                                    , NoActionPointAndNoGemDialog.state.stageunlock
                                                                    , BuyGemNo);
    }

    /// <summary>
    /// Queues the shop for after the close animation, releases the lock, then closes this dialog.
    /// </summary>
    private void BuyGemYes()
    {
        OnShopOpen = OpenShopDialog;
        ShowComplete();
        dialogBase.OnClickClose(true);
    }

    /// <summary>
    /// The unlock dialog stays open, and its buttons work again.
    /// </summary>
    private void BuyGemNo()
    {
        ShowComplete();
    }

    private void OpenShopDialog()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowShopDialog(OpenShopDialogComplete);
    }
    private void OpenShopDialogComplete()
    {
        SingletonMonoBehaviour<HeaderGem>.Instance.UpdateGem();
    }

    public void OnClickUnlockStar()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        // Closing the hint dialog runs ShowComplete, which also resets isEscape and stops the
        // indicator.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowNeedStarDialog(ShowComplete);
    }

    private void Title()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
        ShowComplete();
    }
    private void Error()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
        ShowComplete();
    }
    private void Maintenance()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
        ShowComplete();
    }
    /// <summary>
    /// Shared release for every path that does not unlock: allows transitions again, stops the
    /// indicator and frees the tap lock.
    /// </summary>
    private void ShowComplete()
    {
        // 遷移処理を可能にする
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        isPlaying_ = false;
    }

    // アンロック処理
    private void StageUnlock()
    {
        // Example: unlockedLevel 4 gives 5. A lock on stage 5 opens the next normal level and
        // raises unlockedLevel to 5; a lock on any other stage counts as a barricade unlock, and
        // unlockedLevel stays at 4.
        int num = UserData.Instance.unlockedLevel + 1;
        // ノーマル解放
        if (stageLock_.stageId == num)
        {
            UserData.Instance.unlockedLevel++;
            homeMenuManager_.DoUnlockNormal();
        }
        // バリケード解放
        else
        {
            homeMenuManager_.DoUnlockBarricade();
        }
    }
}
