/*
 * Shows a loading tip. Play fills the title and description labels from LoadingTipsUtility and
 * activates tipsEffect, Stop deactivates it, and both run their optional callback immediately.
 */
using UnityEngine;
using System;

public class TransitionTips : SingletonMonoBehaviour<TransitionTips>
{

    public GameObject tipsEffect;
	public UILabel tipsTitle;
	public UILabel tipsLabel;

	static int tipsNumber_;
	/// <summary>
	/// These fields are static, so tipsPlay_ follows the last SetStatus call across all instances.
	/// </summary>
	static bool tipsPlay_;

    // Use this for initialization
    void Start ()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// 再生
	/// </summary>
	public void Play(Action onComplete = null)
	{
		LoadingTips.Detail tips = LoadingTipsUtility.Instance.GetTips();

		tipsTitle.text = tips.subtitle;
		tipsLabel.text = tips.description;
				
		SetStatus (true);

		if ( onComplete != null )
		{
			onComplete();	
		}	
	}
	
	/// <summary>
	/// 停止
	/// </summary>
	public void Stop(Action onComplete = null)
	{
		SetStatus (false);

		if ( onComplete != null )
		{
			onComplete();
		}
	}

	private void SetStatus(bool flg)
	{
		tipsPlay_ = flg;
		tipsEffect.SetActive(flg);		
	}
}
