/*
 * Sets up one stage button's icon and background sprites from its area type, unlock state and
 * block state, and animates the button when it unlocks. In the special area, the next special
 * stage shows a board with the number of cards still needed instead of the icon. InitializeSprite
 * stores areaType_ and isBlock_, which PlayUnlockEffect and AlphaFinish later read, so it must run
 * before the effect is played. The effect path goes PlayUnlockEffect, then AlphaFinish when the
 * fade ends, then effectUnlock, and finally the stored callback.
 */
using UnityEngine;

using System;

public class AreaIconController : MonoBehaviour {

    public GameObject   scaleObject;
    public UISprite		spriteStage;
	public UISprite     spriteBackground;
    private string 		strUnlock = "home_stage_unlock";
	private string 		strBlock = "home_stage_lock";
	private string 		strCity = "home_stage_street";
	private string 		strIsland = "home_stage_resort";
	private string 		strFactory = "home_stage_factory";
    private string 		strIceCave = "home_stage_ice";
    private string 		strCastle = "home_stage_castle";
    private string 		strButton = "home_stage_base";
    private string 		strButtonLock = "home_stage_base_unlock";
    
    public Effect_UnlockControl effectUnlock;
    
    private Action  onCompleteUnlockEffectHandler_;
    
    private Vector3 	originalScale_;
    private TypeArea    areaType_;
    private bool		isBlock_;
    private TweenAlpha  tweenAplha_;
    
    public GameObject unlockSpecialBoard;
    public UILabel cardAmount;//还需要的卡片数
    public GameObject unlockNormalBoard;
    public UILabel needStar;//需要的星星数
    
	void Awake ()
	{
	}

	void Start ()
	{
	}

	void Update ()
	{
	}
	
	#region Methods

	/// <summary>
	/// Both boards are hidden first, so a reused icon never keeps a board from an earlier call.
	/// </summary>
	public void InitializeSprite(TypeArea type, int level, bool isUnlock, bool isBlock = false)
	{
        unlockNormalBoard.SetActive(false);
        unlockSpecialBoard.SetActive(false);
        if(HomeMenuManager.currentAreaType == GameData.AreaType.special)
        {
            // Uses the stage after the last unlocked special stage, or the one after
            // specialStageBorder when none is unlocked yet; for example, with nothing unlocked and
            // a border of 20, this is stage 21.
            int specialLevel = UserData.Instance.unlockedSpecialLevel == 0
                ? GameData.Instance.specialStageBorder+1
                : UserData.Instance.unlockedSpecialLevel+1;
            UserData.StageDetail cardstageLevel = UserData.Instance.stage[specialLevel];
            // The early return skips the code that sets areaType_ and isBlock_, so those keep
            // whatever values they had before.
            if(cardstageLevel != null && cardstageLevel.id == level)
            {
                spriteStage.gameObject.SetActive(false);
                // The text is the card count the master data asks for minus the cards the user
                // owns, for example 10 - 7 = 3, shown in red.
                cardAmount.text = "[FF0000]"+
                    (MasterData.cardstage.FindByLevel(specialLevel).amount -
                        UserData.Instance.cardList.Count).ToString();
                unlockSpecialBoard.SetActive(true);
                return;
            }
        }

        areaType_ = type;
        isBlock_  = isBlock;
        
        // スプライト初期化
        spriteStage.spriteName = strUnlock;
        spriteBackground.spriteName = strButtonLock;
        // The unlocked check comes first, so an icon that is unlocked shows its area even if
        // isBlock is true.
        if ( isUnlock ) {
            SetAreaIcon(areaType_);
        }
        else if ( isBlock_ ) {
            // 封鎖
            spriteStage.spriteName = strBlock;
            spriteBackground.spriteName = strButton;

            BowlingArea.StageLock res = MasterData.area.GetLock(level);
            int needStars = res == null ? 0 : res.stars;
            int howManyStars = UserData.Instance.stage.totalStars;
            // For example, needing 30 stars with 18 earned shows 12; with 30 or more earned the
            // result is 0 and the board stays hidden. A level with no lock entry needs 0.
            int myNeedStars = 
                needStars <= howManyStars ? 0 : needStars - howManyStars;
            if (myNeedStars != 0)
            {
                needStar.text = "[FF0000]" + myNeedStars;
                unlockNormalBoard.SetActive(true);
            }
            
        }
        spriteStage.MakePixelPerfect();
	}

    public void UnlockNormalBoardActive(bool flag)
    {
        unlockNormalBoard.SetActive(flag);
    }

    /// <summary>
    /// Blocked icons shrink to zero while the 0.5 s fade to transparent runs. EventDelegate.Set
    /// replaces any earlier onFinished handlers with AlphaFinish.
    /// </summary>
    public void PlayUnlockEffect(Action onComplete)
    {
        onCompleteUnlockEffectHandler_ = onComplete;
        if(isBlock_)
        {
            Vector3 zero = Vector3.zero;
            TweenScale.Begin(scaleObject, 0.5f, zero);
        }
        tweenAplha_ = TweenAlpha.Begin(scaleObject, 0.5f, 0.0f);
        EventDelegate.Set(tweenAplha_.onFinished, AlphaFinish);
        
    }

    public void AlphaFinish()
    {
        // Only the fade-out, whose target is 0, starts the follow-up; if the 0.3 s fade back in
        // (target 1) ends in this handler, it does nothing.
        if (tweenAplha_.to == 0.0f)
        {
            if(isBlock_)
            {
                // Restores the scale that PlayUnlockEffect tweened down to zero, and clears the
                // flag so later effects do not shrink the icon again.
                scaleObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                isBlock_ = false;
            }
            tweenAplha_ = TweenAlpha.Begin(scaleObject, 0.3f, 1.0f);
            
            // The real area icon is shown only when unlockedLevel is at least selectStageLevel;
            // otherwise the locked Unknown pair is shown.
            bool flag = UserData.Instance.unlockedLevel < HomeMenuManager.selectStageLevel ? false : true;
            if (flag) 
            {
                SetAreaIcon(areaType_);
            } 
            else
            {
                SetAreaIcon(TypeArea.Unknown);
            }
            
            // The callback passed to PlayUnlockEffect runs only after effectUnlock finishes, not
            // when the fade ends.
            effectUnlock.onFinished = OnUnlockEffectFinish;
            effectUnlock.Play();
        }
    }
    
    private void OnUnlockEffectFinish()
    {
        if(onCompleteUnlockEffectHandler_ != null)
        {
            onCompleteUnlockEffectHandler_();
        }
    }

	/// <summary>
	/// Each named area gets its own icon on the base background, and Unknown goes back to the
	/// locked pair. Any other value leaves the sprites as they are, but they are still resized.
	/// </summary>
	public void SetAreaIcon( TypeArea area )
	{
		switch( area ) {
		case TypeArea.City:
			spriteStage.spriteName = strCity;
			spriteBackground.spriteName = strButton;
			break;
		case TypeArea.Factory:
			spriteStage.spriteName = strFactory;
			spriteBackground.spriteName = strButton;
			break;
		case TypeArea.Island:
			spriteStage.spriteName = strIsland;
			spriteBackground.spriteName = strButton;
			break;
        case TypeArea.IceCave:
            spriteStage.spriteName = strIceCave;
            spriteBackground.spriteName = strButton;
            break;
        case TypeArea.Castle:
            spriteStage.spriteName = strCastle;
            spriteBackground.spriteName = strButton;
            break;
		case TypeArea.Unknown:
			spriteStage.spriteName = strUnlock;
			spriteBackground.spriteName = strButtonLock;
			break;
		}
		// Resizes the widget to the native size of the sprite that was just chosen, since each
		// sprite name can have a different size.
		spriteStage.MakePixelPerfect();
	}
	#endregion
}
