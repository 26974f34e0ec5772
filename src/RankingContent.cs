using System;
using UnityEngine;

public class RankingContent : MonoBehaviour {

	public AudioClip SEKettei;

	public UIDragScrollView dragScrollView;
	public UIDragScrollView dragScrollViewActionButton;
	public UIButton button;
	public UISprite icon;
	public UILabel score;
    public UILabel rakningName;
	public UISprite rank;

    UISprite buttonSprite_;

	string targetName_;

	RankingData.RankingDataDetail data_;

	Action<RankingData.RankingDataDetail> onClickPresent_;

	public string targetId{ get; private set; }

	

	void Start () {

	}

	void Update () {

	}

	public void Initialize(RankingData.RankingDataDetail data, UIScrollView view, Action<RankingData.RankingDataDetail> onClick = null){

		dragScrollView.scrollView = view;
		dragScrollViewActionButton.scrollView = view;

        buttonSprite_ = button.GetComponentInChildren<UISprite>();

		onClickPresent_ = onClick;

        data_ = data;

		if(!FB.IsLoggedIn){
			targetName_ = "あなた";
            ChangePresent(false);
        }else{
            if(data_.facebookId == FB.UserId){
                targetName_ = data_.facebookName;
                ChangePresent(false);
            }else{
                targetName_ = data_.facebookName;
                bool presentFlag = true;
                if(UserData.Instance.pesterCount > 5){
                    presentFlag = false;
                }
                if(data_.present){
                    presentFlag = false;
                }
                ChangePresent(presentFlag);
            }
            targetId = data_.facebookId;
		}

        rakningName.text = targetName_;
		score.text = data_.score.ToString();
		rank.spriteName = "rank_number_" + data_.rank.ToString();
		rank.MakePixelPerfect();
	}
    public void SetIcon(UIAtlas atlas){

		if(atlas != null){
			icon.atlas = atlas;
			icon.spriteName = targetId;
		}
	}

	public void ChangePresent(bool flag){
		//通常のやつ
        #if true
		button.gameObject.collider.enabled = flag;
		if(flag){
            buttonSprite_.spriteName = "btn_stamina_present01";
            button.normalSprite = "btn_stamina_present01";
		}else{
            buttonSprite_.spriteName = "btn_stamina_present02";
            button.normalSprite = "btn_stamina_present02";
		}
        #endif

	}

	public void OnClickPresent(){
		if(onClickPresent_ != null){
			onClickPresent_(data_);
		}
	}
}
