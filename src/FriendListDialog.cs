/*
 * Shows a paged friend list in a scaling dialog, fills one row per friend, loads their avatar
 * icons into an atlas, and offers a Facebook invite. Show hands WindowOpen and WindowClose to the
 * dialog base, so rows are built only after the open tween ends and the object is destroyed after
 * the close tween ends. The page buttons ask the friend controller for another page, and its
 * success callback rewrites the existing rows in place. isPlaying_ blocks further taps until
 * PlayEnd, which every success and error path reaches.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendListDialog : MonoBehaviour
{
    /// <summary>
    /// ボタンSE.
    /// </summary>
    public AudioClip SEKettei;

    /// <summary>
    /// スクロールビュー.
    /// </summary>
    public UIScrollView scrollView;

    /// <summary>
    /// グリッド.
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 第1階層プレハブ.
    /// </summary>
    public GameObject prefabFriendListContent;

    /// <summary>
    /// ベースコンポーネント.
    /// </summary>
    public HomeMenuDialogBase dialogBase;

    /// <summary>
    /// z座標.
    /// </summary>
    public float zPosition;

    /// <summary>
    /// 開く時のアクション
    /// </summary>
    private System.Action OnComplete;

    /// <summary>
    /// 閉じる時のアクション
    /// </summary>
    private System.Action OnClose;

    /// <summary>
    /// 再生中.
    /// </summary>
    private bool isPlaying_;

    /// <summary>
    /// アイコン管理.
    /// </summary>
	public AvatarAtlasManager avatarAtlasManager;

    /// <summary>
    /// 友だち招待ボタン
    /// </summary>
    public GameObject inviteButton;
    
    /// <summary>
    /// 前へボタン
    /// </summary>
    public GameObject prevButton;

    /// <summary>
    /// 次へボタン
    /// </summary>
    public GameObject nextButton;

    /// <summary>
    /// このダイアログのコライダー.
    /// </summary>
    public GameObject Collider;

    /// <summary>
    /// Friends currently shown: first the user's stored list, then whichever page the controller
    /// fetched last.
    /// </summary>
    private List<FriendData.FriendDataDetail> friendList_;

    /// <summary>
    /// 先に作ったクラスを格納
    /// </summary>
    private List<FriendListContent> contentList_;

    /// <summary>
    /// フレンドがページ情報より少ない場合空っぽのデータを在表示させないようにする
    /// </summary>
    private bool pageEndStatus_;

    /// <summary>
    /// 表示中のコンテンツ数
    /// </summary>
    private int updateContentsCount_;

    /// <summary>
    /// Current page number, starting at 1; the page buttons change it before the request is sent,
    /// and PageButtonUpdate hides the previous button while it is 1.
    /// </summary>
    private int page_ = 1;

    public PutFacebookInviteController putFacebookInviteController;

    public GetFacebookFriendController getFacebookFriendController;

    /// <summary>
    /// Chooses the ad source: the Mitanex manager when true, AdMob otherwise, both when rows are
    /// built and when the dialog closes.
    /// </summary>
    private bool OnAppPass_;

    private void Start()
    {
        Initialize();
    }

    private void Update()
    {
    }

    private void Initialize()
    {
        // Places the dialog at the z depth set in the inspector.
        transform.localPosition = new Vector3(0, 0, zPosition);

        gameObject.collider.enabled = true;
        OnAppPass_ = false;
        page_ = 1;

        // Row creation on open reads this list, so it must be set here before the open tween
        // completes.
        friendList_ = UserData.Instance.friendData.friendList;
        updateContentsCount_ = 0;
        contentList_ = new List<FriendListContent>();

        // The atlas built for the first page hands its icons to every row created so far.
        avatarAtlasManager.onFinished = OnFinishedAvatarAtlasManager;

        // The blocking collider stays on until FriendListCreate finishes, so nothing can be tapped
        // while rows are missing.
        ChangeCollider(true);

        prevButton.SetActive(false);
        nextButton.SetActive(false);

        // Without a Facebook login the page buttons stay hidden and the invite button keeps
        // whatever state the prefab gives it.
        if (FB.IsLoggedIn)
        {
            inviteButton.SetActive(true);
            PageButtonUpdate(friendList_.Count);
        }
    }

    private void FriendListCreate()
    {
        var count = 0;

        foreach (FriendData.FriendDataDetail frienddata in friendList_)
        {
            // At most pageOutputFriendMax rows are created: with a max of 10 and 14 friends, rows
            // are made for the first 10 only.
            if (count >= GameData.Instance.pageOutputFriendMax)
            {
                break;
            }
			var g = NGUITools.AddChild(grid.gameObject, prefabFriendListContent);
            var content = g.GetComponent<FriendListContent>();

			// Icons are only queued here; Load after the loop builds one atlas and returns it
			// through onFinished.
			avatarAtlasManager.Request(frienddata.facebookFriendId, frienddata.facebookFriendThumbnailURL);
			content.Initialize(frienddata, null);
            contentList_.Add(content);
            count++;
        }

		avatarAtlasManager.Load();

        // Lays out the new children and scrolls back to the top before the list is used.
        grid.Reposition();
        scrollView.ResetPosition();

		if (OnAppPass_)
		{
			SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowBanner();
		}
		else
		{
			AdMobManager.Instance.ShowNendBanner();
		}

		// Unblocks input once the rows exist.
		ChangeCollider(false);
    }

    /// <summary>
    /// Reuses the rows made by FriendListCreate instead of creating new ones, so the row count
    /// never grows past the first page's.
    /// </summary>
    private void FriendListUpdate()
    {
        var count = 0;

        foreach (FriendData.FriendDataDetail frienddata in friendList_)
        {
            if (count >= GameData.Instance.pageOutputFriendMax)
            {
                break;
            }

			avatarAtlasManager.Request(frienddata.facebookFriendId, frienddata.facebookFriendThumbnailURL);
			contentList_[count].Initialize(frienddata, null);

            count++;
        }

		avatarAtlasManager.Load();

		// A short page hides the unused rows: with a max of 10 and 6 friends, rows 6 to 9 are
		// deactivated and 6 is remembered in updateContentsCount_.
		var b_Content_deactive = count < GameData.Instance.pageOutputFriendMax ? true : false;
		if (b_Content_deactive)
		{
			pageEndStatus_ = true;
			updateContentsCount_ = count;
			for (int i = updateContentsCount_; i < GameData.Instance.pageOutputFriendMax; ++i)
			{
				contentList_[i].gameObject.SetActive(false);
			}
		}
		else 
		{
			// A full page after a short one turns the rows from the remembered count onward back
			// on.
			if (pageEndStatus_)
			{
				pageEndStatus_ = false;
				for (int i = updateContentsCount_; i < GameData.Instance.pageOutputFriendMax; ++i)
				{
					contentList_[i].gameObject.SetActive(true);
				}
			}
		}

        scrollView.ResetPosition();

        ChangeCollider(false);
	}

	/// <summary>
	/// Gives the finished atlas to every row, including hidden ones.
	/// </summary>
	private void OnFinishedAvatarAtlasManager(UIAtlas atlas)
	{
		foreach(var c in contentList_)
		{
			c.SetIcon(atlas);
		}
	}

    /// <summary>
    /// ウィンドウを表示します.
    /// </summary>
    public void Show(System.Action onComplete = null, System.Action onClose = null)
    {
        // Both callbacks are kept for WindowClose, which runs them after the close tween.
        OnComplete = onComplete;
        OnClose = onClose;
        // The dialog base callbacks are set before ShowStart so the scale-up completion reaches
        // WindowOpen.
        dialogBase.OnCompleteScaleUp = WindowOpen;
        dialogBase.OnCompleteScaleDown = WindowClose;
        dialogBase.ShowStart();
    }

    /// <summary>
    /// ウィンドウを開く.
    /// </summary>
    private void WindowOpen()
    {
        // 開いたのでフラグをおろす
        isPlaying_ = false;
        // Rows are built only after the open animation ends.
        FriendListCreate();
    }

    /// <summary>
    /// ウィンドウを閉じる.
    /// </summary>
	private void WindowClose()
	{
        // アクションが非nullなら実行
        if (OnComplete != null)
            OnComplete();
        // アクションが非nullなら実行
        if (OnClose != null)
            OnClose();

        // Hides the same ad source that FriendListCreate showed.
        if (OnAppPass_)
        {
            SingletonMonoBehaviour<MitanexAdManager>.Instance.HideContent();
        }
        else
        {
            AdMobManager.Instance.AdHide();
        }
        
        // The collider is turned off before the dialog object is destroyed.
        gameObject.collider.enabled = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// 友だち招待ボタン.
    /// </summary>
    public void OnClickInvite()
    {
        // Ignores taps while an invite or page request is running; PlayEnd clears the flag.
        if (isPlaying_)
            return;
        isPlaying_ = true;

        // ボタンSE.
        TinyAudio.PlaySE(SEKettei);

        ChangeCollider(true);
		
        // GameServerInviteComplete is passed as the second callback as well, so either route ends
        // in PlayEnd.
        SingletonMonoBehaviour<FacebookController>.Instance.FacebookFriendInvite(
           GameData.Instance.title, "友達と一緒にみっちりねこぼうりんぐを遊ぶにゃ！",
           FacebookInviteComplete, GameServerInviteComplete
        );

    }

    /// <summary>
    /// Facebook招待.
    /// </summary>
    private void FacebookInviteComplete()
    {
        // After a successful Facebook invite, the invited list is sent to the game server with
        // escape blocked and the indicator running; otherwise the flow ends at once.
        if (SingletonMonoBehaviour<FacebookController>.Instance.facebookInviteStatus == true)
        {
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
            SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
            putFacebookInviteController.RequestPutFacebookInvite(
               SingletonMonoBehaviour<FacebookController>.Instance.facebookInviteList,
               GameServerInviteComplete,
               Error,
               Maintenance,
               Title);
        }
        else
        {
            GameServerInviteComplete();
        }
    }

    /// <summary>
    /// GameServer招待.
    /// </summary>
    private void GameServerInviteComplete()
    {
        PlayEnd();
    }

    /// <summary>
    /// 次のページへ.
    /// </summary>
    public void OnClickNextPage()
    {
        if (isPlaying_)
            return;
        isPlaying_ = true;

        // ボタンSE.
        TinyAudio.PlaySE(SEKettei);

        // The page number changes before the request, and PageButtonUpdate reads it after the page
        // arrives.
        page_++;
        ClickPageCommon(page_);
    }

    /// <summary>
    /// 前のページへ.
    /// </summary>
    public void OnClickPrevPage()
    {
        if (isPlaying_)
            return;
        isPlaying_ = true;

        // ボタンSE.
        TinyAudio.PlaySE(SEKettei);

        page_--;
        ClickPageCommon(page_);
    }

    /// <summary>
    /// The parameter shadows the field and carries the page the caller already changed.
    /// </summary>
    private void ClickPageCommon(int page_)
    {
        // Escape and input stay blocked until PlayEnd runs from the success, error, maintenance or
        // title callback.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
        ChangeCollider(true);

        getFacebookFriendController.RequestFriendList(page_,
                                                      ClickPageComplete,
                                                      Error,
                                                      Maintenance,
                                                      Title);
    }

    private void ClickPageComplete()
    {
        // Replaces the shown list with the page the controller just fetched.
        friendList_ = getFacebookFriendController.friendList;

        PageButtonUpdate(friendList_.Count);
        FriendListUpdate();
        // Requests every friend of the page again with CreateAtlasComplete as the atlas callback,
        // replacing the callback set in Initialize.
        CreateAtlas();
        PlayEnd();
    }

	private void CreateAtlas()
	{
		avatarAtlasManager.onFinished = CreateAtlasComplete;
		
        foreach (FriendData.FriendDataDetail frienddata in friendList_)
        {
			avatarAtlasManager.Request(frienddata.facebookFriendId, frienddata.facebookFriendThumbnailURL);
        }
		
		avatarAtlasManager.Load();
	}

	private void CreateAtlasComplete(UIAtlas atlas)
	{
		foreach(var c in contentList_)
		{
			c.SetIcon(atlas);
		}
	}

    private void PageButtonUpdate(int friendcount)
    {
        // Next shows only when the list holds more entries than one page: with a max of 10, 11
        // entries show it and 10 hide it.
        if (GameData.Instance.pageOutputFriendMax < friendcount)
        {
            nextButton.SetActive(true);
        }
        else
        {
            nextButton.SetActive(false);
        }

        if (page_ == 1)
        {
            prevButton.SetActive(false);
        }
        else
        {
            prevButton.SetActive(true);
        }
    }

    /// <summary>
    /// このダイアログのコライダーを切り替え.
    /// </summary>
    /// <param name="flag"></param>
    private void ChangeCollider(bool flag)
    {
        Collider.SetActive(flag);
    }

    /// <summary>
    /// Each failure handler opens a manager dialog and then releases this dialog's input lock.
    /// </summary>
    private void Title()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
        PlayEnd();
    }

    private void Error()
    {
        // エラー.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
        PlayEnd();
    }

    private void Maintenance()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
        PlayEnd();
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    private void PlayEnd()
    {
        // Undoes what the request paths set up: collider, escape flag, indicator and button lock.
        ChangeCollider(false);
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        isPlaying_ = false;
    }
}
