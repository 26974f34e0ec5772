/*
 * A persistent singleton component that shows ads for the current screen target. SetTarget picks
 * the AdMobData entry for a target and resets the per-target state. Request then either shows a
 * banner through the iMobile plugin or an interstitial through Nend. AdShow, AdHide,
 * AdInterstitialHide and AdDestroy toggle or dismiss what Request opened. The flags isRequest_,
 * isBannerLoaded_ and nendFinish_ block repeated requests, and the iMobile show callback and the
 * nested Nend callback class update them. Request does nothing until SetTarget has found an entry.
 */
using UnityEngine;
using System;

public class AdMobManager : MonoBehaviour
{
	/// <summary>
	/// When true, Request shows nothing and calls AdClosed at once, and ShowNendBanner and
	/// HideNendBanner return without acting.
	/// </summary>
	public bool OnHideCommand;

	/// <summary>
	/// Every-Nth threshold for entries with impressions enabled; SetTarget resets it to 3 on each
	/// target change.
	/// </summary>
	public int Impressions;

	/// <summary>
	/// Handle returned by IMobileSdkAdsUnityPlugin.show, reused by AdShow and AdHide to toggle the
	/// same banner view.
	/// </summary>
	private int iMobileViewID;
	private void imobileSdkAdsSpotDidReady(string value)
	{
	}
	
	private void imobileSdkAdsSpotDid(string value)
	{
	}
	
	/// <summary>
	/// After this runs, the next banner Request goes through AdShow instead of creating another
	/// iMobile view.
	/// </summary>
	private void imobileSdkAdsSpotDidShow(string value)
	{
		isBannerLoaded_=true;
		isRequest_ = false;
	}
	private void imobileSdkAdsSpotDidClick(string value)
	{
	}
	private void imobileSdkAdsSpotDidClose(string value)
	{
	}
	/// <summary>
	/// **********************************************************
	/// 同時表示はできない
	/// </summary>
	[System.Serializable]
	public class AdMobData
	{
		public enum Target{
			nothing,
			startup,
			menu,
			result,
			wall,
			
		}
		public enum Type{
			banner,
			interstitial,
		}
		public Target target;
		/// <summary>
		/// When true, only every Impressions-th Request for this entry shows an ad; the others just
		/// report AdClosed.
		/// </summary>
		public bool impressions;
		public int impressionsCount;
		public Type type;
		public string iMobileSpotID_iPhone;
		public string iMobileSpotID_Android;
		public string nendSpotID_iPhone;
		public string nendSpotID_Android;
	}	
	public AdMobData[] adMobData;
	
	private AdMobData targetData_;

	private Action<string> AdFailedToLoad_;
	private Action AdClosed_;
	private Action AdLeftApplication_;
	private Action AdOpened_;
	
	private System.Random interstitialDecision_;
	
	private bool isRequest_;
	
	private bool isBannerLoaded_;
	
	/// <summary>
	/// Starts at the enum default, nothing, so SetTarget(nothing) on a fresh instance returns
	/// immediately.
	/// </summary>
	private AdMobData.Target targetBK_;

	private static AdMobManager instance_ = null;
	public static AdMobManager Instance {
		get {
			return instance_;
		}
	}
	
	
	/// <summary>
	/// **********************************************************
	/// Nend
	/// </summary>
	public NendAdBanner nendAdBanner;
	private bool nendFinish_ = true;

	public void Awake()
	{
		// The first instance becomes the singleton and survives scene loads; any later copy
		// destroys its own GameObject.
		if(instance_==null)
		{
			interstitialDecision_ = new System.Random();
			
			
			instance_ = this;
			DontDestroyOnLoad(gameObject);
			
			
			nendAdBanner.gameObject.SetActive(true);

		}else
		{
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// Linear scan that returns the first entry whose target matches, so duplicate targets after it
	/// are ignored; returns null when none matches.
	/// </summary>
	private AdMobData Find(AdMobData.Target target)
	{
		for(int i = 0;i<adMobData.Length;i++)
		{
			if(adMobData[i].target==target)
			{
				
				return adMobData[i];
			}
		}
		
		return null;
	}	
	
	
	
	public void ShowNendBanner()
	{
		if (nendAdBanner == null) {
			return;
		}

		if (OnHideCommand){
			return;
		}
		nendAdBanner.Show();
	}
	
	private void HideNendBanner()
	{
		if (nendAdBanner == null) {
			return;
		}

		if (OnHideCommand){
			return;
		}
		nendAdBanner.Hide();
	}
	
	
	
	
	/// <summary>
	/// Switching to the same target again is a no-op, so the impression counter and loaded state
	/// survive repeated calls. Find returns null for a target with no entry in adMobData, which
	/// leaves no ad selected.
	/// </summary>
	public void SetTarget(AdMobData.Target target)
	{
		if(targetBK_ == target) return;
		targetBK_ = target;
		Impressions = 3;
		isRequest_ = false;
		
		targetData_ = Find(target);
		if(targetData_ == null) return;
		
		if(targetData_.type == AdMobData.Type.banner)
		{
			isBannerLoaded_ = false;
		}
		if(targetData_.type == AdMobData.Type.interstitial)
		{
			// Clearing the pending flag here keeps an earlier unfinished interstitial from
			// blocking the first Request for the new target.
			nendFinish_ = true;
		}
	}
	public void Request(Action<string> AdFailedToLoad=null,Action AdClosed=null, Action AdLeftApplication=null, Action AdOpened=null)
	{
		if(targetData_ == null){
			return;
		}
		// Blocks a second banner request while the iMobile show callback is still outstanding.
		if(isRequest_)
		{
			return;
		}
		
		
		// The callbacks are stored before any early exit, so the OnHideCommand path and the Nend
		// click callback use the ones from this call.
		AdFailedToLoad_ = AdFailedToLoad;
		AdClosed_ = AdClosed;
		AdLeftApplication_ = AdLeftApplication;
		AdOpened_ = AdOpened;
		
		if(OnHideCommand)
		{
			if(AdClosed_!=null)AdClosed_();
			return;
			
		}else if(targetData_.impressions)
		{
			// With Impressions 3 and a count of 0, the first two calls raise the count to 1 and 2
			// and only call AdClosed; the third reaches 3, resets to 0 and shows. SetTarget does
			// not reset impressionsCount.
			targetData_.impressionsCount++;
			if(targetData_.impressionsCount>=Impressions)
			{
				
				targetData_.impressionsCount = 0;
				
			}else
			{
				
				if(AdClosed_!=null)AdClosed_();
				return;
			}
		}
		
		string spotID = null;
		if(targetData_.type == AdMobData.Type.banner)
		{
			if(isBannerLoaded_)
			{
					AdShow();
			}else
			{
				// isRequest_ is set before the spot ID is checked, so an empty ID still blocks
				// later banner Requests until SetTarget, AdShow, AdDestroy or the show callback
				// clears it.
				isRequest_ = true;
		/// <summary>
		/// iMobile
		/// </summary>
						spotID = targetData_.iMobileSpotID_Android;
				if(string.IsNullOrEmpty(spotID))
				{
					return;
				}
		
				iMobileViewID = IMobileSdkAdsUnityPlugin.show(spotID,IMobileSdkAdsUnityPlugin.AdType.BANNER,
														IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,IMobileSdkAdsUnityPlugin.AdValignPosition.TOP);
		
				
			}
		
		}
		if(targetData_.type == AdMobData.Type.interstitial)
		{
		/// <summary>
		/// Nend
		/// </summary>
						spotID = targetData_.nendSpotID_Android;
				if(string.IsNullOrEmpty(spotID))
				{
					return;
				}
				// nendFinish_ stays false after Show until the load-finished callback or SetTarget
				// sets it again, so only one interstitial request is outstanding at a time.
				if(!nendFinish_)
				{
					return;
				}
		
				NendAdInterstitial.Instance.Show( spotID );
				nendFinish_ = false;
		}
	}
	
	/// <summary>
	/// Acts on banners only: it reveals the existing iMobile view and clears isRequest_.
	/// </summary>
	public void AdShow()
	{
		if(targetData_ == null){
			return;
		}
		if(targetData_.type == AdMobData.Type.banner)
		{
		/// <summary>
		/// iMobile
		/// </summary>
			
			
			IMobileSdkAdsUnityPlugin.setVisibility(iMobileViewID, true);

			isRequest_ = false;
		}
	}	
	
	/// <summary>
	/// The Nend banner is hidden first, subject to OnHideCommand, and then the iMobile banner view
	/// if the target is a banner.
	/// </summary>
	public void AdHide()
	{
		HideNendBanner();
		if(targetData_ == null){
			return;
		}
		if(targetData_.type == AdMobData.Type.banner)
		{
			/// <summary>
			/// iMobile
			/// </summary>
			
			
			IMobileSdkAdsUnityPlugin.setVisibility(iMobileViewID, false);
			
		}
	}	
	/// <summary>
	/// Interstitialは表示された後にうごきがないので、隠すコマンドを明示的にする
	/// </summary>
	public void AdInterstitialHide()
	{
		if(targetData_ == null){
			
			return;
		}
		if(targetData_.type == AdMobData.Type.interstitial)
		{
		/// <summary>
		/// Nend
		/// </summary>
			NendAdInterstitial.Instance.Dismiss();
		}
	}
	
	
	
	
	/// <summary>
	/// Clears the request flag and dismisses an interstitial; a banner view is left as it is.
	/// </summary>
	public void AdDestroy()
	{
		if(targetData_ == null){
			return;
		}
		isRequest_ = false;
		
		if(targetData_.type == AdMobData.Type.interstitial)
		{
		/// <summary>
		/// Nend
		/// </summary>
			NendAdInterstitial.Instance.Dismiss();
		}
		
	}
	
	/// <summary>
	/// These callbacks reach the manager through the static instance_, so Awake must have run
	/// first.
	/// </summary>
	public class NendAdInterstitialCallbackImpl
      : NendAdInterstitialCallback
  {
      public void OnFinishLoadInterstitialAd(
          NendAdInterstitialStatusCode statusCode)
      {

			instance_.nendFinish_ = true;
      }


		public void OnClickInterstitialAd(NendAdInterstitialClickType clickType)
	{
		// A click on the interstitial is reported to the caller as if the ad had closed.
		if(instance_.AdClosed_!=null)instance_.AdClosed_();
	}

	public void OnShowInterstitialAd(NendAdInterstitialShowResult showResult)
	{
	}
  }
}
