using UnityEngine;
using System;

/// <summary>
/// A lazily created singleton. The first access to Instance builds the containers, the primary
/// controllers and the root GameObject.
/// </summary>
public class TinyAudio
{
	/// <summary>
	/// Values index containers directly, so members must stay consecutive from 0.
	/// </summary>
	public enum Type : int
	{
		BGM = 0,
		SE
	};

	public const float defaultFadeTime = 1.0f;
	public const string id = "TinyAudio";				// TinyAudioのGameObject名称
	public const string primarySEId = "SE";				// プレイメインのSEのID
	public const string primaryBGMId = "BGM";			// プレイメインのBGMのID

	private TinyAudioContainer[] containers;			// BGM/SEのコンテナ

	private TinyAudioController primarySE;				// プレイメインのSE操作用
	private TinyAudioController primaryBGM;				// プレイメインのBGM操作用

	private static TinyAudio sharedInstance = null;
	public static TinyAudio Instance
	{ 
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = new TinyAudio();
			}
			return sharedInstance;
		}
	}

	/// <summary>
	/// TinyAudioContainerを生成させるためのプライベートコンストラクタ
	/// </summary>
	private TinyAudio()
	{
		// One container per enum name. BGM and SE give 2.
		int n = System.Enum.GetNames(typeof(Type)).Length;
		containers = new TinyAudioContainer[n];
		for (int i = 0; i < n; i++)
		{
			containers[i] = new TinyAudioContainer();
		}

		// The primaries are registered under "BGM" and "SE", so GetController with these ids
		// returns them.
		this.primaryBGM = this.containers[(int)Type.BGM].AddController (primaryBGMId);
		// Parented to the root, which is kept across scene loads, so the primaries survive scene
		// changes.
		this.primaryBGM.transform.parent = TinyAudio.root.transform;
		this.primarySE = this.containers[(int)Type.SE].AddController (primarySEId);
		this.primarySE.transform.parent = TinyAudio.root.transform;
	}

	/// <summary>
	/// MasterVolume取得(フェードしていない場合の値)
	/// </summary>
	/// <returns>The raw master volume.</returns>
	/// <param name="type">Type.</param>
	public static float GetRawMasterVolume(Type type)
	{
		// Ignores enable. GetMasterVolume returns 0 while the type is disabled.
		return Instance.containers [(int)type].GetRawMasterVolume ();
	}

	/// <summary>
	/// MasterVolume取得
	/// </summary>
	/// <returns>The master volume.</returns>
	/// <param name="type">Type.</param>
	public static float GetMasterVolume(Type type)
	{
		return Instance.containers [(int)type].masterVolume;
	}

	/// <summary>
	/// MasterVolume設定
	/// 0 ~ 1 の値を新ボリュームにセットする。
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="newVolume">New volume.</param>
	public static void SetMasterVolume(Type type, float newVolume)
	{
		// The container clamps the value, e.g. 1.5 becomes 1.0 and -0.2 becomes 0.
		Instance.containers [(int)type].masterVolume = newVolume;
	}

	/// <summary>
	/// プリプレイのBGMを再生する
	/// clip : ループで再生される音
	/// loop : 停止させるまでループで再生するかどうか
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	public static void PlayBGM(AudioClip clip, bool loop = false, bool smooth = true)
	{
		Instance.primaryBGM.PlayClip (clip, null, loop, smooth);
	}

	public static void PlayBGMWithIntro(AudioClip intro, AudioClip clip, bool loop = false, bool smooth = true)
	{
		Instance.primaryBGM.PlayClip (intro, clip, loop, smooth);
	}

	/// <summary>
	/// プレプレイのSEを再生する
	/// 引数以外はオプションなし
	/// </summary>
	/// <param name="clip">Clip.</param>
	public static void PlaySE(AudioClip clip)
	{
		Instance.primarySE.PlayClip1Shot (clip);
	}

	/// <summary>
	/// BGMを停止する
	/// 停止時にフェードさせる場合はfadeTimeで停止にかかる時間の指定できる
	/// </summary>
	/// <param name="fadeTime">Fade time.</param>
	public static void StopBGM(float fadeTime = defaultFadeTime)
	{
		Instance.primaryBGM.StopClip (fadeTime);
	}

	/// <summary>
	/// SEを停止する
	/// 停止時にフェードさせる場合はfadeTimeで停止にかかる時間の指定できる
	/// </summary>
	/// <param name="fadeTime">Fade time.</param>
	public static void StopSE(float fadeTime = defaultFadeTime)
	{
		Instance.primarySE.StopClip (fadeTime);
	}

	#region TinyAudioControllerをコンテナに直アクセスして操作する

	/// <summary>
	/// プライマリでないBGM/SE再生用API
	/// あらかじめTinyAudioController(BGM/SE)をAddControllerしておきIDで登録しておく事で、
	/// 全く別の用途で音を出したい場合はプレイメインの邪魔をせず場当たり的にPlayすることが可能になる
	/// 
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="clip">Clip.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	public static void Play(Type type, string id, AudioClip clip, bool loop = false, bool smooth = true)
	{
		// An unknown id does nothing and gives no error.
		var controller = Instance.containers [(int)type].FindControllerById (id);
		if (controller != null)
		{
			controller.PlayClip (clip, loop);
		}
	}

	/// <summary>
	/// プライマリでないBGM/SE用のPlay1Shot
	/// 登録したIDから探してPlay1ShotさせるAPI
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="clip">Clip.</param>
	public static void Play1Shot(Type type, string id, AudioClip clip)
	{
		var controller = Instance.containers [(int)type].FindControllerById (id);
		if (controller != null)
		{
			controller.PlayClip1Shot (clip);
		}
	}

	/// <summary>
	/// プライマリでないBGM/SE用のStop
	/// 登録したIDから探してStopさせるAPI
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="fadeTime">Fade time.</param>
	public static void Stop(Type type, string id, float fadeTime = defaultFadeTime)
	{
		var controller = Instance.containers [(int)type].FindControllerById (id);
		if (controller != null)
		{
			controller.StopClip (fadeTime);
		}
	}

	/// <summary>
	/// IDから探してコントローラーを返す
	/// プライマリを含めたTinyAudioControllerを直接操作する時に使用してください
	/// </summary>
	/// <returns>The controller.</returns>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	public static TinyAudioController GetController(Type type, string id)
	{
		return Instance.containers [(int)type].FindControllerById (id);
	}

	/// <summary>
	/// TinyAudioControllerを追加する
	/// コンテナに追加したコントローラーは一時停止、停止、マスターボリューム操作が一括で対象になる
	/// </summary>
	/// <returns>The controller.</returns>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	public static TinyAudioController AddController(Type type, string id)
	{
		// An existing id returns that controller instead of a new one. It is parented under the
		// root either way.
		TinyAudioController newController = Instance.containers [(int)type].AddController (id);
		newController.transform.parent = TinyAudio.root.transform;
		return newController;
	}

	/// <summary>
	/// 指定したタイプの音をすべて停止させる
	/// </summary>
	/// <param name="type">Type.</param>
	public static void Stop(Type type)
	{
		// Each controller in the container stops with defaultFadeTime.
		Instance.containers [(int)type].Stop ();
	}

	/// <summary>
	/// すべての音を停止させる
	/// </summary>
	public static void StopAll()
	{
		for (int i = 0; i < Instance.containers.Length; i++)
		{
			Instance.containers [i].Stop ();
		}
	}

	/// <summary>
	/// 指定したタイプの音をすべて一時停止させる
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public static void Pause(Type type, bool pause)
	{
		Instance.containers [(int)type].Pause (pause);
	}

	/// <summary>
	/// すべての音を一時停止させる
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public static void PauseAll(bool pause)
	{
		for (int i = 0; i < Instance.containers.Length; i++)
		{
			Instance.containers [i].Pause (pause);
		}
	}
		
	/// <summary>
	/// 指定したタイプの再生許可/不許可を設定する
	/// 不許可になっていた場合、音が再生されていてもすぐに停止される
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public static void SetEnable(Type type, bool flag)
	{
		// Disabling makes masterVolume read 0 and notifies every controller at once. The stored
		// volume is kept.
		Instance.containers [(int)type].enable = flag;
	}

	/// <summary>
	/// 指定したタイプの再生許可状態を返す
	/// </summary>
	/// <returns><c>true</c>, if enable was gotten, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	public static bool GetEnable (Type type)
	{
		return Instance.containers [(int)type].enable;
	}
	#endregion

	#region ゲームオブジェクトの生成

	/// <summary>
	/// ルート取得(なかったらルート生成して返す)
	/// </summary>
	/// <value>The root.</value>
	public static GameObject root
	{
		get
		{
			// The root is looked up by name on every access. GameObject.Find sees only active
			// objects, so an inactive root leads to a second one being created.
			GameObject root = GameObject.Find (TinyAudio.id);
			if (root == null)
			{
				root = new GameObject ();
				root.name = TinyAudio.id;
				// Keeps the root and its child controllers across scene loads.
				GameObject.DontDestroyOnLoad (root);
			}
			return root;
		}
	}

	#endregion
}
