/*
 * One row of the campaign list: Initialize fills it with a campaign id and name, and a tap opens
 * that campaign's dialog through HomeMenuDialogManager.
 */
using UnityEngine;

public class InviteContents : MonoBehaviour {
	//SE設定
	public AudioClip SEKettei;
	//Nameラベル
	public UILabel contentsName;
	//スクロール
	public UIDragScrollView scrollView;
	//タッチエリア
	public UIButton contentsButton;
	//ID保存
	int campaignId_;
	//連打防止
	private bool isPlaying_;

	// ------------------------------------------------------------------------
	// MonoBehaviour

	// 初期化。
	void Start () {
	}

	void Update()
	{
	}

	public void Initialize (int id,string name,UIScrollView view){
		this.transform.localPosition = new Vector3(0.0f, 0.0f, -10f);
		//名前表示
		contentsName.text = name;
		// Links the row's drag handler to the list's scroll view, so dragging a row scrolls the
		// whole list.
		scrollView.scrollView = view;
		campaignId_ = id;
		isPlaying_ = false;
	}

	public void OnClickButton()
	{
		if (isPlaying_) 
		{
			return;
		}
		
		isPlaying_ = true;
		
		TinyAudio.PlaySE(SEKettei);
		
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowCampaignDialog(campaignId_, ShowComplete);
	}
	private void ShowComplete()
	{
		isPlaying_ = false;
	}
}
