using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセット(エントリー)ローダー
/// </summary>
public class AssetBundleLoader : SingletonMonoBehaviour<AssetBundleLoader>
{
	public delegate void OnCompleteEvent(AssetBundleEntry entry);
	public static string serverURL { get; private set; }
	
	/// <summary>
	/// バージョン一覧 
	/// </summary>
	public static Dictionary<string, int> versionList { get; private set;}	
	
	private AssetBundleLoadableEntry currentEntry;
	private bool suspend;	
	private bool currentLoading;
	private string lastError_;
	
	private Dictionary<string, AssetBundle> assetList = new Dictionary<string, AssetBundle>();
	private Queue<AssetBundleLoadableEntry> queue = new Queue<AssetBundleLoadableEntry>(); 	
	/// <summary>
	/// ロード中かどうか。 
	/// </summary>
	/// <value>
	/// <c>true</c> if is loading; otherwise, <c>false</c>.
	/// </value>
	public static bool isLoading
	{
		// True while anything is queued or one entry is running.
		get { return (SingletonMonoBehaviour<AssetBundleLoader>.Instance.queue.Count > 0 || 
					  SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry != null);
		}
	}
	/// <summary>
	/// サスペンド中かどうか。 
	/// </summary>
	/// <value>
	/// <c>true</c> if is suspend; otherwise, <c>false</c>.
	/// </value>
	public static bool isSuspend
	{
		get { return SingletonMonoBehaviour<AssetBundleLoader>.Instance.suspend; }
	}
	/// <summary>
	/// 現在実行中のエントリーの進行度。 
	/// </summary>
	/// <value>The progress.</value>
	public static float progress
	{
		// Reports 1 when idle, so callers can treat no work as complete.
		get { return SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry == null ? 1 : SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry.progress; }
	}
	/// <summary>
	/// ロード中に起きた直近のエラー。 
	/// </summary>
	/// <value>The last error.</value>
	public static string lastError
	{
		get { return SingletonMonoBehaviour<AssetBundleLoader>.Instance.lastError_; }
	}
	/// <summary>
	/// このローダーが使っているAssetBundleの数。 
	/// </summary>
	/// <value>The count.</value>
	public static int Count
	{
		get { return SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.Count; }
	}
	
	/// <summary>
	/// Cancelling also clears the queue, so pending onComplete callbacks never fire.
	/// </summary>
	void OnDestroy()
	{
		UnloadAll_();
		Cancel_();
		StopCoroutine("DoUpdate");
		DestroyObject(gameObject);
	}
	void Update()
	{
		// DoUpdate drains the whole queue, but currentEntry stays null until its first Dequeue. A
		// coroutine is therefore started only when the loader is not suspended.
		if(queue.Count > 0 && currentEntry == null && !suspend)
		{
			StartCoroutine("DoUpdate");
		}
	}
	/// <summary>
	/// リクエスト 
	/// </summary>
	/// <param name='assetName'>
	/// Asset name.
	/// </param>
	/// <param name='onComplete'>
	/// On complete.
	/// </param>
	public static void Request(string assetName, OnCompleteEvent onComplete = null)
	{
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.Request_(assetName, onComplete);
	}
	/// <summary>
	/// レベルをリクエスト 
	/// </summary>
	/// <param name='assetName'>
	/// 内容
	/// </param>
	/// <param name='levelName'>
	/// Level name.
	/// </param>
	public static void LoadLevel(string assetName,string levelName)
	{
		// The level loads only when the bundle is valid; a failed load stays silent apart from
		// lastError.
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.Request_(assetName, (entry) => {
			if(entry.isValid) Application.LoadLevel(levelName);}
		);
	}
	/// <summary>
	/// 含んでいるか 
	/// </summary>
	/// <returns>
	/// <c>true</c> if contains the specified assetName; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='assetName'>
	/// Asset name.
	/// </param>
	public static bool Contains(string assetName)
	{
		return SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.ContainsKey(assetName);
	}
	/// <summary>
	/// 読み込む。 
	/// </summary>
	/// <param name='assetName'>
	/// Asset name.
	/// </param>
	public static AssetBundle Load(string assetName)
	{
		return SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.ContainsKey(assetName) ? SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList[assetName] : null;
	}
	/// <summary>
	/// 全て書き出す。 
	/// </summary>
	public static Dictionary<string, AssetBundle> Export()
	{
		// A shallow copy: the bundles themselves are shared with the loader.
		return new Dictionary<string, AssetBundle>(SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList);
	}
	/// <summary>
	/// 指定されたテーブルの足りない項目を追加する。
	/// </summary>
	/// <param name='dictionary'>
	/// Dictionary.
	/// </param>
	public static void Import(Dictionary<string, AssetBundle> dictionary)
	{
		// Existing names win and null bundles are skipped, so an import never replaces a loaded
		// bundle.
		foreach(KeyValuePair<string, AssetBundle> kvp in dictionary)
		{
			if(kvp.Value == null){
				continue;
			}
			if(!SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.ContainsKey(kvp.Key)) {
			
				SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.Add(kvp.Key, kvp.Value);
			}
		}
	}
	/// <summary>
	/// リクエストをキャンセルする。 
	/// </summary>
	public static void Cancel()
	{
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.Cancel_();
	}
	/// <summary>
	/// 全て解放する。 
	/// </summary>
	public static void UnloadAll()
	{
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.UnloadAll_();
	}
	/// <summary>
	/// 解放する。 
	/// </summary>
	/// <param name='assetName'>
	/// Asset name.
	/// </param>
	public static void Unload(string assetName)
	{
		if(SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.ContainsKey(assetName))
		{
			// Unload(false) keeps any objects already loaded from the bundle alive.
			SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList[assetName].Unload(false);
			SingletonMonoBehaviour<AssetBundleLoader>.Instance.assetList.Remove(assetName);
		}
	}
	/// <summary>
	/// バージョン一覧を設定する。 
	/// </summary>
	/// <param name='dictionary'>
	/// アセットの名前と、バージョンのテーブル。
	/// </param>
	public static void SetVersions(Dictionary<string, int> dictionary)
	{
		// A null table is ignored and the previous one is kept. The table is stored by reference,
		// not copied.
		if(dictionary == null) return;
		versionList = dictionary;
	}
	/// <summary>
	/// バージョンをクリアする 
	/// </summary>
	public static void CrearVersions()
	{
		// Throws if SetVersions was never called, since versionList starts null.
		versionList.Clear ();
	}	
	/// <summary>
	/// サスペンドする。 
	/// </summary>
	public static void Suspend()
	{
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.suspend = true;
		if(SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry != null) SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry.Suspend();
	}
	/// <summary>
	/// サスペンドを解除する。 
	/// </summary>
	public static void Resume()
	{
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.suspend = false;
		if(SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry != null) SingletonMonoBehaviour<AssetBundleLoader>.Instance.currentEntry.Resume();
	}
	
	public static AssetBundleLoader CreateInstance()
	{
		// 既に作成済みかどうか
		AssetBundleLoader instance = (AssetBundleLoader)FindObjectOfType(typeof(AssetBundleLoader));
		if(instance != null) return instance;
		
		var gameObject = new GameObject("AssetBundleLoader");
		return gameObject.AddComponent<AssetBundleLoader>();
	}
	
	public static void SetServerURL(string newURL)
	{
		serverURL = newURL;
	}
	
	public static void SetError(string message)
	{
		SingletonMonoBehaviour<AssetBundleLoader>.Instance.lastError_ = message;
		// Any non-empty error suspends the loader; an empty or null message records the value
		// without suspending.
		if(!string.IsNullOrEmpty(SingletonMonoBehaviour<AssetBundleLoader>.Instance.lastError_)) SingletonMonoBehaviour<AssetBundleLoader>.Instance.suspend = true;
	}
	
	private AssetBundleLoadableEntry FindInQueue(string assetName)
	{
		foreach(var entry in queue)
		{
			if(entry.name == assetName) return entry;
		}
		return null;
	}
	
	private int GetVersionNumber(string assetName)
	{
		// Names missing from the table load with version 0. GetVersionNumber needs SetVersions to
		// have been called first.
		if(!versionList.ContainsKey(assetName)) return 0;
		return versionList[assetName];
	}
	
	
	private IEnumerator DoUpdate()
	{
		while(queue.Count > 0)
		{
			// Suspension is checked only between entries. The entry that is running pauses on its
			// own flag.
			while(suspend)
			{
				yield return null;
			}
			currentEntry = queue.Dequeue();
			currentLoading = true;
			yield return StartCoroutine(currentEntry.DoLoad());
			currentLoading = false;
		}
		currentEntry = null;
		
		yield break;
	}
	
	private void OnLoaded(AssetBundleEntry entry)
	{
	
		// Add throws if the name is already present. Request_ checks assetList first, which keeps
		// that from happening through normal use.
		if(entry.isValid) assetList.Add(entry.name, entry.assetBundle);
	}

	
	private void Request_(string assetName, OnCompleteEvent onComplete)
	{
		// A bundle already loaded is handed back at once as a fresh entry with no download. A
		// second request for a queued name only adds its callback.
		if(assetList.ContainsKey(assetName))
		{
			if(onComplete != null) onComplete(new AssetBundleEntry(assetName, GetVersionNumber(assetName), assetList[assetName]));
		}else
		{
			AssetBundleLoadableEntry entry = FindInQueue(assetName);
			if(entry == null && currentLoading && currentEntry != null && currentEntry.name == assetName) entry = currentEntry;
			if(entry == null)
			{
				entry = new AssetBundleLoadableEntry(assetName, GetVersionNumber(assetName));
				// OnLoaded is attached first, so the bundle is in assetList before the caller's
				// callback runs.
				entry.onComplete += OnLoaded;
				queue.Enqueue(entry);
			}
			if(onComplete != null) entry.onComplete += onComplete;
		}
	}
	private void UnloadAll_()
	{
		foreach(AssetBundle assetBundle in assetList.Values)
		{
			assetBundle.Unload(false);
		}
		assetList.Clear();
	}
	private void Cancel_()
	{
		if(currentEntry != null)
		{
			// The cancelled entry's coroutine is still running and will report "canceled" through
			// SetError, which suspends the loader.
			currentEntry.Cancel();
			currentEntry = null;
		}
		StopCoroutine("DoUpdate");
		queue.Clear();
	}
}
