/*
 * Downloads one asset bundle from AssetBundleLoader.serverURL through Unity's cache as a
 * coroutine. It tracks progress and a stall timeout, and honours cancel and suspend flags set by
 * the loader. onComplete fires once at the end, on failure as well as success.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// エントリー ロード可能かつ中断可能
/// </summary>
public class AssetBundleLoadableEntry : AssetBundleEntry
{
	/// <summary>
	/// Seconds allowed without any rise in progress, measured with realtimeSinceStartup, so time
	/// scale does not affect it.
	/// </summary>
	public const float timeoutTime = 30f;
	
	public float progress
	{
		get;
		private set;
	}

	private bool canceled;
	private bool suspend;
	
	public AssetBundleLoadableEntry(string name, int version) : base(name, version, null)
	{}

	public event AssetBundleLoader.OnCompleteEvent onComplete;
	public bool isSuspended
	{
		get { return suspend; }
	}

	public virtual IEnumerator DoLoad()
	{
		// The version is passed with the URL, so a changed version number makes the cache fetch a
		// fresh copy.
		string uri = Uri.EscapeUriString(AssetBundleLoader.serverURL + name + ".unity3d");		
		
		WWW www = WWW.LoadFromCacheOrDownload(uri, version);

		progress = 0;
		bool timeout = false;
		float tick = Time.realtimeSinceStartup;
		while(!www.isDone && www.error == null && !canceled)
		{
			if(www.progress > progress)
			{
				progress = www.progress;
				tick = Time.realtimeSinceStartup; // 進行度が進んでいたらtickを更新
			}else if(Time.realtimeSinceStartup - tick > timeoutTime)
			{
				timeout = true;
				break; // 進行度が進まないままtimeoutTimeを超えたらタイムアウト
			}
			yield return null;
		}
		// A WWW error takes precedence over cancel, and cancel over timeout. Any of them goes to
		// SetError, which also suspends the loader.
		if(!string.IsNullOrEmpty(www.error))
		{
			error = string.Copy(www.error);
		}else if(canceled)
		{
			error = "canceled";
		}else if(timeout)
		{
			error = "timed out";
		}
		if(!string.IsNullOrEmpty(error))
		{
			AssetBundleLoader.SetError(error);
			Debug.Log("error:"+error);
		}else
		{
			// Only a successful load waits here, and completion is delivered after Resume or Cancel.
			while(suspend && !canceled){
				yield return null;
			}
		}
		// Read even after a failure, so assetBundle may be null; isValid is still false because
		// error is set.
		assetBundle = www.assetBundle;
		www.Dispose();
		if(onComplete != null) onComplete(this);
		
		yield break;
		
	}

	public void Cancel()
	{
		canceled = true;
	}
	public void Suspend()
	{
		suspend = true;
	}
	public void Resume()
	{
		suspend = false;
	}
}
