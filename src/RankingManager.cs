/*
 * Builds the horizontal ranking strip from RankingData and keeps its scroll arrows in step with
 * the scroll position. CreateRanking adds one RankingContent per entry, up to ten, and queues each
 * avatar with AvatarAtlasManager; when the atlas is ready, every content gets it for its icon.
 * OnFinishedDrag, set in Start as the scroll view's stop callback, shows or hides the arrows from
 * the panel's clip offset. Start creates the content list, so it must run before CreateRanking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingManager : SingletonMonoBehaviour<RankingManager> {
    
	public GameObject prefabRankingContent;
	public UIScrollView scrollView;
	public UIGrid grid;

	public UICenterOnChild center;

	UIPanel scrollPanel_;

	public UISprite arrowLeft;
	public UISprite arrowRight;

	public AvatarAtlasManager avatarAtlasManager;

	List<RankingContent> rankingContentList_;

	public Action OnComplete;

	RankingContent centerContent_;

	void Start () {

		arrowLeft.gameObject.SetActive(false);
		arrowRight.gameObject.SetActive(false);

		rankingContentList_ = new List<RankingContent>();

		scrollPanel_ = scrollView.gameObject.GetComponent<UIPanel>();

		scrollView.onStoppedMoving = OnFinishedDrag;

    }
	
	void Update () {
	}

	public void CreateRanking(Action<RankingData.RankingDataDetail> onPresent, Action onFinish = null){

		if(RankingData.Instance.rankingList.Count < 1){
			return;
		}

		avatarAtlasManager.onFinished = OnFinishedAvatarAtlasManager;

		// c counts from 1 and the loop breaks once it passes 10, so only the first ten entries get
		// a content.
		int c = 1;

		foreach(RankingData.RankingDataDetail data in RankingData.Instance.rankingList){

			if(c > 10){
				break;
			}

			GameObject addedItem = NGUITools.AddChild(grid.gameObject, prefabRankingContent);
			RankingContent content = addedItem.GetComponent<RankingContent>();
			avatarAtlasManager.Request(data.facebookId, data.avatar);
			content.Initialize(data, scrollView, onPresent);
			rankingContentList_.Add(content);

			c++;
		}

		avatarAtlasManager.Load();

		grid.Reposition();

		scrollView.ResetPosition();

		if(RankingData.Instance.rankingList.Count > 2) center.Recenter();

		if(RankingData.Instance.rankingList.Count > 3){
			arrowLeft.gameObject.SetActive(false);
			arrowRight.gameObject.SetActive(true);
		}

        if (onFinish != null)
        {
            onFinish();
        }
	}
	void OnFinishedAvatarAtlasManager(UIAtlas atlas){

		foreach(RankingContent content in rankingContentList_){
			content.SetIcon(atlas);
		}
    }

    
    void DragFinished()
    {
        OnFinishedDrag();
    }

	void OnFinishedDrag()
	{
        

		// With ten contents max is 10*180-360 = 1440; offsets up to 178 count as the left end,
		// offsets at or beyond max as the right end.
		int max = (rankingContentList_.Count * 180)  - 360;

		if(scrollPanel_.clipOffset.x <= 178){
			arrowLeft.gameObject.SetActive(false);

			arrowRight.gameObject.SetActive(true);
		}else if(scrollPanel_.clipOffset.x >= max){
			arrowLeft.gameObject.SetActive(true);
			arrowRight.gameObject.SetActive(false);		
		}else{
			arrowLeft.gameObject.SetActive(true);
			arrowRight.gameObject.SetActive(true);		
		}
    }


	public void OnFinishedPresent(string facebookid){

		foreach(RankingContent content in rankingContentList_){
			if(content.targetId == facebookid){
				content.ChangePresent(false);
				RankingData.Instance.DoPresent(facebookid);
				// The flag is set in three places so the button, the ranking entry and the friend
				// data agree.
				UserData.Instance.friendData.GetFriendDataDetail(facebookid).presentFlag = true;
				break;
			}
		}
	}

}
