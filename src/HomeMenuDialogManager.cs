/*
 * Opens and tracks the home menu's pop-up dialogs as a stack. Most Show methods instantiate a
 * prefab under the UI root, push its dialog base onto dialogbaseList_, raise showDialogCount and
 * give the dialog CloseDialog to run when it closes. The count sets the depth and z of a shared
 * dimming panel, which fades in with the first dialog and out when the last one closes. The shop,
 * score table and tutorial are singletons watched by coroutines that lower the count without
 * touching the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// メインメニューのポップアップ類表示を管理する.
/// </summary>
public class HomeMenuDialogManager : SingletonMonoBehaviour<HomeMenuDialogManager> 
{
    /// <summary>
    /// UIルート.
    /// </summary>
    public GameObject uiRoot;

    /// <summary>
    /// プレハブ-メニュー共通ダイアログ.
    /// </summary>
    public GameObject prefabMenuCommonDialog;

    /// <summary>
    /// プレハブ-APダイアログ.
    /// </summary>
    public GameObject prefabActionPointDialog;

    /// <summary>
    /// プレハブ-ポストダイアログ.
    /// </summary>
    public GameObject prefabPostDialog;

    /// <summary>
    /// プレハブ-オプションダイアログ.
    /// </summary>
    public GameObject prefabOptionDialog;

    /// <summary>
    /// プレハブ-キャラクター選択ダイアログ.
    /// </summary>
    public GameObject prefabCharacterSelectDialog;

    /// <summary>
    /// プレハブ-友達一覧ダイアログ
    /// </summary>
    public GameObject prefabFriendListDialog;

    /// <summary>
    /// プレハブ-ログインボーナスダイアログ
    /// </summary>
    public GameObject prefabLoginBonusDialog;

    /// <summary>
    /// プレハブ-ログインボーナスリザルトダイアログ
    /// </summary>
    public GameObject prefabLoginBonusResultDialog;

	/// <summary>
	/// プレハブ-ステージ解放ポップアップダイアログ
	/// </summary>
	public GameObject prefabStageUnlockDialog;

	/// <summary>
	/// プレハブ-ステージ解放に必要な星数ポップアップ
	/// </summary>
	public GameObject prefabNeedStarDialog;

    /// <summary>
    /// プレハブ-もらった招待コード一覧ダイアログ
    /// </summary>
    public GameObject prefabInviteDialog;

    /// <summary>
    ///プレハブ-招待コードを0人がもらった一覧ダイアログ
    /// </summary>
    public GameObject prefabInviteNoInviteCodeDialog;

    /// <summary>
    /// プレハブ-招待コード入力ダイアログ
    /// </summary>
    public GameObject prefabInviteInputDialog;

    /// <summary>
    /// プレハブ-キャンペーン入力ダイアログ
    /// </summary>
    public GameObject prefabCampaignInputDialog;

    /// <summary>
    ///プレハブ-スペシャルステージ報酬ダイアログ
    /// </summary>
    public GameObject prefabSpecialStageRewardDialog;

    /// <summary>
    /// プレハブ-APが足りないポップアップダイアログ
    /// </summary>
    public GameObject prefabNoActionPointDialog;

    /// <summary>
    /// プレハブ-APもジェムも足りないポップアップダイアログ
    /// </summary>
    public GameObject prefabNoActionPointAndNoGemDialog;

    /// <summary>
    /// プレハブ-受け取ったポストダイアログ
    /// </summary>
    public GameObject prefabPostInviteCodeDialog;

    /// <summary>
    /// プレハブ-スペシャルステージ解放ダイアログ
    /// </summary>
    public GameObject prefabUnlockSpecialStageDialog;

    /// <summary>
    /// プレハブ-お知らせダイアログ
    /// </summary>
    public GameObject prefabInformationDialog;

    /// <summary>
    /// プレハブ-レビューダイアログ
    /// </summary>
    public GameObject prefabReviewDialog;

    /// <summary>
    /// プレハブ-ジェム不足ダイアログ
    /// </summary>
    public GameObject prefabNoGemDialog;

    /// <summary>
    /// プレハブ-購入情報ダイアログ
    /// </summary>
    public GameObject prefabPurchaseInfoDialog;

    /// <summary>
    /// プレハブ-イベントダイアログ
    /// </summary>
    public GameObject prefabEventDialog;

    /// <summary>
    /// プレハブ-セール
    /// </summary>
    public GameObject prefabCatSaleDialog;

    /// <summary>
    /// ハイスコアダイアログ
    /// </summary>
    public GameObject prefabScoreRecordDialog;

    /// <summary>
    /// ハイスコア対象選択ダイアログ
    /// </summary>
    public GameObject prefabSelectFriendRecordDialog;

    /// <summary>
    /// アルファパネルのオブジェクト.
    /// </summary>
    public GameObject alphaPanel;

    /// <summary>
    /// アルファパネルUIPanel.
    /// </summary>
    private UIPanel panel_;

    /// <summary>
    /// ツウィンコンポーネント.
    /// </summary>
    private TweenAlpha tweenAlpha_;

    /// <summary>
    /// ダイアログベースクラスのリスト.
    /// </summary>
    private LinkedList<HomeMenuDialogBase> dialogbaseList_;

    /// <summary>
    /// ダイアログ表示数.
    /// </summary>
    private int showDialogCount = 0;

    /// <summary>
    /// ダイアログが開いているか.
    /// </summary>
    public bool isOpen = false;

    /// <summary>
    /// エスケープメニューを開けるフラグ.
    /// </summary>
    public bool isEscape = true;

    /// <summary>
    /// エスケープメニューのプロセス中か.
    /// </summary>
    public bool playingEscape = false;

    /// <summary>
    /// エラーハンドリング時に最後に実行する処理.
    /// </summary>
    public System.Action ErrorAfterProcess;

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    void Start () 
    {
        // Resets the counters and flags so the first ShowDialog takes the count to 1 and fades the
        // panel in.
        showDialogCount = 0;
        isEscape = true;
        playingEscape = false;

        // Reads the panel and tween through the singleton instance; the tween starts disabled, so
        // it runs only when OnCollider plays it.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.panel_ = alphaPanel.GetComponent<UIPanel>();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.tweenAlpha_ = alphaPanel.GetComponent<TweenAlpha>();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.tweenAlpha_.enabled = false;

        // Must exist before any Show method runs, since InstantiateDialog appends to it.
        dialogbaseList_ = new LinkedList<HomeMenuDialogBase>();
	}

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update() 
    {
        // Escape closes only the newest listed dialog, and only when escape is allowed, the list
        // is not empty and that dialog has not set CloseCancel.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Dialogs clear isEscape while a request is running, as the friend list does for its
            // page and invite requests, and set it back when the request ends.
            if (!isEscape)
            {
                return;
            }

            if (dialogbaseList_.Count < 1)
            {
                return;
            }

            if (dialogbaseList_.Last.Value.CloseCancel)
            {
                return;
            }
            // playingEscape stays true until the dialog base finishes its scale-down and clears
            // it; passing false to OnClickClose skips the close-button sound.
            playingEscape = true;
            dialogbaseList_.Last.Value.OnClickClose(false);
        }
    }

    /// <summary>
    /// コライダー設定.
    /// </summary>
    void OnCollider(bool active, bool removeEntry = true)
    {
        // Each open dialog raises the panel 50 in depth and moves it 50 further negative on z: one
        // dialog gives depth 475 and z -175, two give 525 and -225, none gives 425 and -125.
        int depth = 425;

        depth += showDialogCount * 50;

        float pos = -125;
        pos -= showDialogCount * 50.0f;

        // デプス.
        panel_.depth = depth;
        alphaPanel.transform.localPosition = new Vector3(0, 0, pos);

        // The fade runs only on edge changes, forward when the count reaches 1 and reverse when it
        // returns to 0, and isOpen changes only in those two cases.
        if (active == true)
        {
            if (showDialogCount == 1)
            {
                isOpen = active;
                tweenAlpha_.PlayForward();
            }
        }
        else
        {
            if (showDialogCount == 0)
            {
                isOpen = active;
                tweenAlpha_.PlayReverse();
            }
            // This removes the newest entry, so dialogs must close in reverse order of
            // opening or the list and the count fall out of step.
            if (removeEntry)
                dialogbaseList_.RemoveLast();
        }
    }

    /// <summary>
    /// ダイアログ表示.
    /// </summary>
    private void ShowDialog()
    {
        // The count goes up first, so OnCollider places the panel for the new total.
        showDialogCount++;
        OnCollider(true);
    }

    /// <summary>
    /// ダイアログ非表示.
    /// </summary>
    private void CloseDialog()
    {
        // Handed to dialogs as their close callback; lowers the count and pops the newest list
        // entry.
        showDialogCount--;
        OnCollider(false);
    }

    /// <summary>
    /// ダイアログ非表示(スタックに積まれていないもの).
    /// </summary>
    private void CloseDialogWithoutEntry()
    {
        // For dialogs never added to the list: lowers the count and moves the panel but leaves the
        // list untouched.
        showDialogCount--;
        OnCollider(false, false);
    }

    /// <summary>
    /// ダイアログのインスタンスを生成.
    /// </summary>
    private GameObject InstantiateDialog(GameObject prefab)
    {
        // Creates the prefab under the UI root, gives it the root's layer, and pushes the first
        // HomeMenuDialogBase found on it or its children.
        var g = NGUITools.AddChild(uiRoot, prefab);
        NGUITools.SetChildLayer(g.transform, uiRoot.layer);
        var dialogbase = g.GetComponentInChildren<HomeMenuDialogBase>();
        dialogbaseList_.AddLast(dialogbase);

        return g;
    }

    /// <summary>
    /// メニュー共通ダイアログ表示.
    /// </summary>
    /// <param name="detail"></param>
    public void ShowMenuCommonDialog(MenuCommonDialog.Detail detail)
    {
        // ウィンドウダイアログ.
        var g = InstantiateDialog(prefabMenuCommonDialog);
        // Handing the dialog CloseDialog pairs the push done above with the pop done when it
        // closes.
        ShowDialog();
        var dialog = g.GetComponent<MenuCommonDialog>();
        dialog.Initialize(detail);
        dialog.Show(CloseDialog);
    }

	/// <summary>
    /// ステージ解放ポップアップダイアログ
    /// </summary>
	public void ShowStageUnlockDialog(System.Action OnClose=null)
	{
		//詳細ウィンドウダイアログ.
		var g = InstantiateDialog(prefabStageUnlockDialog);
		ShowDialog ();
		// These pop-ups take CloseDialog first and the caller's OnClose second.
		g.GetComponent<StageUnlockDialog>().Show(CloseDialog, OnClose);
	}

	/// <summary>
    /// ステージ解放に必要な星数ポップアップ
    /// </summary>
	public void ShowNeedStarDialog(System.Action OnClose=null)
	{
		//詳細ウィンドウダイアログ.
		var g = InstantiateDialog(prefabNeedStarDialog);
		ShowDialog ();
		g.GetComponent<NeedStarDialog>().Show(CloseDialog, OnClose);
	}

    /// <summary>
    /// 友達一覧表示.
    /// </summary>
    public void ShowFriendListDialog(System.Action OnClose = null)
    {
        // 友達一覧ダイアログ.
        var g = InstantiateDialog(prefabFriendListDialog);
        var dialog = g.GetComponent<FriendListDialog>();
        ShowDialog();
        // The friend list dialog stores CloseDialog as its completion action and OnClose as its
        // close action, and runs both after its close tween.
        dialog.Show(CloseDialog, OnClose);
    }


	/// <summary>
	/// オプションダイアログ表示.
	/// </summary>
	public void ShowOptionDialog(System.Action OnClose = null)
	{
		//オプションウィンドウ
		var g = InstantiateDialog(prefabOptionDialog);
		ShowDialog();
		g.GetComponent<OptionDialog>().Show(CloseDialog, OnClose);
	}

    /// <summary>
    /// APダイアログ表示.
    /// </summary>
    public void ShowActionPointDialog(System.Action OnClose = null)
    {
        // APダイアログ.
        var g = InstantiateDialog(prefabActionPointDialog);
        var dialog = g.GetComponent<ActionPointDialog>();
        ShowDialog();
        dialog.Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// ポストダイアログ表示.
    /// </summary>
    public void ShowPostDialog(bool isGet, System.Action OnClose = null)
	{
		// ポストダイアログ.
		var g = InstantiateDialog(prefabPostDialog);
        ShowDialog();
        g.GetComponent<PostDialog>().Show(isGet, CloseDialog, OnClose);
	}

	/// <summary>
	/// ショップダイアログ表示.
	/// </summary>
	public void ShowShopDialog(System.Action OnComplete=null)
	{
        // The shop, score table and tutorial are not instantiated, so nothing is added to
        // dialogbaseList_, and their close leaves the list alone.
        ShowDialog();
        // Started by name, so the callback reaches the coroutine as its single argument.
        StartCoroutine("OpenShopDialog", OnComplete);
	}

    /// <summary>
    /// ショップダイアログ表示.
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenShopDialog(System.Action OnComplete)
    {
        // ショップダイアログ紐付け.
        SingletonMonoBehaviour<ShopManager>.Instance.Show();
        // Perform is polled once per frame until it returns false; then Hide runs and the loop
        // waits for isActive to go false before the count drops and OnComplete runs.
        while (SingletonMonoBehaviour<ShopManager>.Instance.Perform() == true)
        {
            yield return null;
        }
        SingletonMonoBehaviour<ShopManager>.Instance.Hide();
        while (SingletonMonoBehaviour<ShopManager>.Instance.isActive == true)
        {
            yield return null;
        }
        CloseDialogWithoutEntry();
		if (OnComplete != null)
		{
			OnComplete();
		}
    }

    /// <summary>
    /// スコア表表示.
    /// </summary>
    public void ShowScoreTableDialog(int stagelevel, ScoreTable.Type type, System.Action OnComplete = null)
    {
        // The table is shown before the coroutine starts, and the coroutine only waits for it to
        // go inactive.
        ShowDialog();
        SingletonMonoBehaviour<ScoreTable>.Instance.Show(stagelevel, type);
        StartCoroutine("OpenScoreTableDialog", OnComplete);
    }

    /// <summary>
    /// スコア表表示.
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenScoreTableDialog(System.Action OnComplete)
    {
        while (SingletonMonoBehaviour<ScoreTable>.Instance.isActive == true)
        {
            yield return null;
        }
        CloseDialogWithoutEntry();
 		if (OnComplete != null)
		{
            OnComplete();
		}
    }

	/// <summary>
    /// ログインボーナスダイアログ
    /// </summary>
    public void ShowLoginBonusDialog(System.Action OnClose=null)
	 {
        // The login bonus dialogs take OnClose through their settings method and only CloseDialog
        // through Show; the special-stage reward, invite-code post and special-stage unlock
        // dialogs follow the same split.
        var g = InstantiateDialog(prefabLoginBonusDialog);
        ShowDialog();
        LoginBonusDialog dialog = g.GetComponent<LoginBonusDialog>();
        dialog.LoginBonusSettings(OnClose);
        dialog.Show(CloseDialog);
	 }

    public void ShowLoginBonusResultDialog(System.Action OnClose = null)
    {
        var g = InstantiateDialog(prefabLoginBonusResultDialog);
        ShowDialog();
        LoginBonusResultDialog dialog = g.GetComponent<LoginBonusResultDialog>();
        dialog.LoginBonusResultSettings(OnClose);
        dialog.Show(CloseDialog);
	 }

    public void ShowInviteDialog(System.Action OnClose = null)
    {
        GameObject g = null;

        g = InstantiateDialog(prefabInviteDialog);
        
        // When no object comes back, the count stays as it was and Show is skipped.
        if (g == null)
        {
            return;
        }
        ShowDialog();
        g.GetComponent<InviteDialog>().Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// 招待コード入力
    /// </summary>
    public void ShowInviteInputDialog(System.Action OnClose = null)
    {

        var g = InstantiateDialog(prefabInviteInputDialog);
        ShowDialog();
        g.GetComponent<InviteInputDialog>().Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// キャンペーンコード入力
    /// </summary>
    public void ShowCampaignDialog(int campaignid, System.Action OnClose = null)
    {
        var g = InstantiateDialog(prefabCampaignInputDialog);
        ShowDialog();
        CampaignInputDialog dialog = g.GetComponent<CampaignInputDialog>();
        dialog.CampaignSettings(campaignid);
        dialog.Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// キャラクター選択
    /// </summary>
    public void ShowCharacterSelectDialog(TypeCharacter id, Texture tex, System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabCharacterSelectDialog);
        ShowDialog();
        var dialog = go.GetComponent<CharacterSelectDialog>();
        dialog.CharacterSelectSettings(id, tex);
        dialog.Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// スペシャルステージ報酬ポップアップ
    /// </summary>
    public void ShowSpecialStageRewardDialog(int rewardnum, System.Action OnClose = null)
    {
        var g = InstantiateDialog(prefabSpecialStageRewardDialog);
        ShowDialog();
        SpecialStageRewardDialog dialog = g.GetComponent<SpecialStageRewardDialog>();
        dialog.RewardSettings(rewardnum, OnClose);
        dialog.Show(CloseDialog);
    }

    /// <summary>
    /// AP不足ダイアログ
    /// </summary>
    public void ShowNoActionPointDialog(System.Action yesClick = null, System.Action noClick = null, System.Action OnClose = null)
    {
        var g = InstantiateDialog(prefabNoActionPointDialog);
        ShowDialog();
        var dialog = g.GetComponent<NoActionPointDialog>();
        dialog.Show(CloseDialog, yesClick, noClick, OnClose);
    }

    /// <summary>
    /// AP・ジェム不足ダイアログ
    /// </summary>
    public void ShowNoActionPointAndNoGemDialog(System.Action yesClick, System.Action noClick, NoActionPointAndNoGemDialog.state state, System.Action OnClose = null)
    {
        var g = InstantiateDialog(prefabNoActionPointAndNoGemDialog);
        ShowDialog();
        var dialog = g.GetComponent<NoActionPointAndNoGemDialog>();
        // The state is applied before Show, which forwards the yes and no actions after
        // CloseDialog.
        dialog.Initialize(state);
        dialog.Show(CloseDialog, yesClick, noClick, OnClose);
    }

	/// <summary>
    /// メールで受け取ったお知らせポップアップ
    /// </summary>
    public void ShowPostInviteCodeDialog(string message, int gem, System.Action deleteClick=null)
    {
        var g = InstantiateDialog(prefabPostInviteCodeDialog);
        ShowDialog();
        PostInviteCodeDialog dialog = g.GetComponent<PostInviteCodeDialog>();
        dialog.PostInviteCodeSettings(message, gem, deleteClick);
        dialog.Show(CloseDialog);
	}
	
	/// <summary>
    /// スペシャルステージ解放ポップアップダイアログ
    /// </summary>
    public void ShowUnlockSpecialStageDialog(int cardnum, int stagenum, System.Action OnClose = null)
    {
        var g = InstantiateDialog(prefabUnlockSpecialStageDialog);
        ShowDialog();
        UnlockSpecialStageDialog dialog = g.GetComponent<UnlockSpecialStageDialog>();
        dialog.UnlockSpecialStageSettings(cardnum, stagenum, OnClose);
        dialog.Show(CloseDialog);
    }

    /// <summary>
    /// チュートリアルの表示.
    /// </summary>
    public void ShowTutorialDialog(TutorialData[] data, System.Action OnComplete=null)
    {
        ShowDialog();
        // The data must be set before the coroutine calls Perform.
        SingletonMonoBehaviour<TutorialDialog>.Instance.data = data;
        StartCoroutine("OpenTutorialDialog", OnComplete);
    }

    /// <summary>
    /// チュートリアルの表示.
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenTutorialDialog(System.Action OnComplete = null)
    {
        // チュートリアル開始.
        SingletonMonoBehaviour<TutorialDialog>.Instance.Perform();
        // Waits for isPlaying to go false, then lowers the count without popping the list.
        while (SingletonMonoBehaviour<TutorialDialog>.Instance.isPlaying == true)
        {
            yield return null;
        }
        CloseDialogWithoutEntry();
        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// お知らせダイアログ.
    /// </summary>
    /// <param name="OnClose"></param>
    public void ShowInformationDialog(System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabInformationDialog);
        ShowDialog();
        var dialog = go.GetComponent<InformationDialog>();
        // These dialogs get the UIRoot component along with the callbacks.
        UIRoot root = uiRoot.GetComponent<UIRoot>();
        dialog.Show(root, CloseDialog, OnClose);
    }

    /// <summary>
    /// ステージイベントダイアログ.
    /// </summary>
    /// <param name="OnClose"></param>
    public void ShowEventDialog(System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabEventDialog);
        ShowDialog();
        var dialog = go.GetComponent<EventDialog>();
        UIRoot root = uiRoot.GetComponent<UIRoot>();
        dialog.Show(root, CloseDialog, OnClose);
    }

    public void ShowReviewDialog(System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabReviewDialog);
        ShowDialog();
        var dialog = go.GetComponent<ReviewDialog>();
        dialog.Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// ジェム不足ダイアログ
    /// </summary>
    /// <param name="OnClose"></param>
    public void ShowNoGemDialog(System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabNoGemDialog);
        ShowDialog();
        var dialog = go.GetComponent<NoGemDialog>();
        dialog.Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// 購入情報ダイアログ
    /// </summary>
    /// <param name="OnClose"></param>
    public void ShowPurchaseInfoDialog(System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabPurchaseInfoDialog);
        ShowDialog();
        var dialog = go.GetComponent<PurchaseInfoDialog>();
        dialog.Show(CloseDialog, OnClose);
    }

    public void ShowCatSaleDialog(System.Action OnClose = null)
    {
        var go = InstantiateDialog(prefabCatSaleDialog);
        ShowDialog();
        var dialog = go.GetComponent<CatSaleDialog>();
        dialog.Show(CloseDialog, OnClose);
    }

    /// <summary>
    /// ハイスコアダイアログ.
    /// </summary>
    public void ShowScoreRecordDialog(bool isSp, bool isFriend, bool banner, string friendId = null, System.Action showComplete = null)
    {
        var go = InstantiateDialog(prefabScoreRecordDialog);
        ShowDialog();
        var dialog = go.GetComponent<ScoreRecordDialog>();
        // This dialog receives CloseDialog through its settings method and gets no Show call here.
        dialog.ScoreRecordDialogSettings(isSp, isFriend, banner, friendId, CloseDialog);
        // showComplete runs right after setup, not when the dialog closes.
        if (showComplete != null)
        {
            showComplete();
        }
    }

    /// <summary>
    /// 対象を選択しハイスコアダイアログ.
    /// </summary>
    public void ShowSelectFriendRecordDialog(ulong stageId, System.Action showComplete = null)
    {
        // spかのフラグ
        var sp = false;
        // sp is true only in the special area and goes to whichever dialog opens.
        if (HomeMenuManager.currentAreaType == GameData.AreaType.special)
        {
            sp = true;
        }

        var friendList = UserData.Instance.friendData.GetStageList(stageId);
        var count = friendList.Count;
        // No friends on the stage, or stage id 0, opens the non-friend record; one friend opens
        // that friend's record directly; two or more open the selection dialog.
        if (count == 0 || stageId == 0)
        {
            ShowScoreRecordDialog(sp, false, true, null, showComplete);
            return;
        }
        if (count == 1)
        {
            ShowScoreRecordDialog(sp, true, true, friendList[0].facebookFriendId, showComplete);
            return;
        }

        // The selection dialog takes the normal push and count path, and showComplete again runs
        // right after it opens.
        var go = InstantiateDialog(prefabSelectFriendRecordDialog);
        ShowDialog();
        var dialog = go.GetComponent<SelectFriendRecordDialog>();
        dialog.SettingsSelectFriendRecordDialog(stageId, sp);
        dialog.Show(CloseDialog);
        if (showComplete != null)
        {
            showComplete();
        }
    }

    #region Title Menu Util: タイトルメニューユーティリティ

    /// <summary>
    /// エラー表示.
    /// </summary>
    public void Error(bool afterprocess = false)
    {
        // Builds an OK-only common dialog with no title at position -800.
        var detail = new MenuCommonDialog.Detail();
        detail.title = string.Empty;
        detail.message = "[000000]通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ";
        detail.type = MenuCommonDialog.ButtonType.OKOnly;
        if (afterprocess)
        {
            // ErrorAfterProcess runs after the dialog closes only when afterprocess is true, and
            // it is read now, so it must be set before the call.
            detail.onCloseComplete = ErrorAfterProcess;
        }
        detail.position = -800f;

        ShowMenuCommonDialog(detail);
    }

    /// <summary>
    /// Lets Error be used where an action with no arguments is expected.
    /// </summary>
    public void Error()
    {
        Error(false);
    }

    /// <summary>
    /// メンテナンス表示.
    /// </summary>
    public void Maintenance()
    {
        var detail = new MenuCommonDialog.Detail();
        detail.title = string.Empty;
        detail.message = "[000000]メンテナンス中にゃ";
        detail.type = MenuCommonDialog.ButtonType.OKOnly;
        // Closing this dialog loads the Maintenance scene.
        detail.onCloseComplete = GoMaintenance;
        detail.position = -800f;

        ShowMenuCommonDialog(detail);
    }

    /// <summary>
    /// メンテナンス画面へ.
    /// </summary>
    private void GoMaintenance()
    {
        Application.LoadLevel("Maintenance");
    }

    public void Title()
    {
        var detail = new MenuCommonDialog.Detail();
        detail.title = string.Empty;
        detail.message = "[000000]アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ";
        detail.type = MenuCommonDialog.ButtonType.OKOnly;
        // Closing this dialog loads the Login scene.
        detail.onCloseComplete = GoTitle;
        detail.position = -800f;

        ShowMenuCommonDialog(detail);
    }

    private void GoTitle()
    {
        Application.LoadLevel("Login");
    }

    #endregion
}
