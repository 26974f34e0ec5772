/*
 * Sets up one friend icon from a list of friend records and opens the friend-record dialog for the
 * first friend when tapped. FrienIconSettings must run before SetUserIcon or OnClickIcon, because
 * both of those read friendList_[0]. isPlaying_ blocks repeated taps until the dialog's completion
 * callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendIconController : MonoBehaviour
{
    public AudioClip SEKettei = null;
    // 各フレンド.ピン毎のアイコン.
    public UISprite userIcon;
    public UIButton framebutton;
    public UISprite framesprite;

    [SerializeField]
    private string friendname;

    // ダイアログ表示のフラグ.
    public bool isPlaying_;

    /// <summary>
    /// FrienIconSettings replaces this with the list it is given, so the caller's list and this
    /// property share one object.
    /// </summary>
    public List<FriendData.FriendDataDetail> friendList_ { get; private set; }

    private FriendIconController()
    {
        friendList_ = new List<FriendData.FriendDataDetail>();
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// フレンドアイコンの設定
    /// アイコンが足りなければダミーの画像になる.
    /// </summary>
    public bool FrienIconSettings(List<FriendData.FriendDataDetail> list)
    {
        isPlaying_ = false;
        bool setActive = false;

        friendList_ = list;

        // The count picks the layout: 0 hides the icon, 1 centres the user icon on the first frame
        // sprite, and 2 or more shift it 6 units left and use the other frame sprite.
        switch(friendList_.Count)
        {
        case 0:
            // ダミー画像なのでユーザーアイコンは非表示.
            friendname = "なし";
            break;
        case 1:
            friendname = friendList_[0].facebookFriendName;
            setActive = true;

            userIcon.transform.localPosition = new Vector3(0.0f, 12.0f, 0.0f);

            framesprite.transform.localPosition = Vector3.zero;
            framesprite.spriteName = "home_avatar_fukidashi02";
            framebutton.normalSprite = "home_avatar_fukidashi02";
            break;
        default:
            friendname = friendList_[0].facebookFriendName;
            setActive = true;

            userIcon.transform.localPosition = new Vector3(-6.0f, 12.0f, 0.0f);

            framesprite.transform.localPosition = Vector3.zero;
            framesprite.spriteName = "home_avatar_fukidashi03";
            framebutton.normalSprite = "home_avatar_fukidashi03";
            break;
        }
        // The frame is resized to its new sprite only when it will be shown.
        if (setActive)
            framesprite.MakePixelPerfect();

        // Returns whether the icon is visible, e.g. false for an empty list.
        gameObject.SetActive(setActive);

        return setActive;
    }

    /// <summary>
    /// アイコンの設定.
    /// </summary>
    public void SetUserIcon(UIAtlas atlas)
    {
        if (atlas == null)
            return;

        // アイコンの設定.
        userIcon.atlas = atlas;
        // The sprite name is the first friend's facebookFriendId, so the atlas needs a sprite
        // under that name.
        userIcon.spriteName = friendList_[0].facebookFriendId;
    }

    /// <summary>
    /// 押下処理. 友達記録ダイアログ.
    /// </summary>
    public void OnClickIcon()
    {
        if (isPlaying_)
            return;

        // Set before the dialog opens; ShowComplete, passed as its callback, clears it.
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowSelectFriendRecordDialog(friendList_[0].StagePosition, ShowComplete);
    }

    // 一旦でボタン連打を防ぐ
    private void ShowComplete()
    {
        isPlaying_ = false;
    }
}
