using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Groups the controllers of one type. Master volume, enable, stop and pause apply to all of them.
/// </summary>
public class TinyAudioContainer
{
	private float masterVolume_;							// マスターボリューム
	private bool enable_;									// このタイプの音がプレイできるかどうかをコントロール

	private List<TinyAudioController> items;				// このコンテナに入っているTinyAudioController

	public TinyAudioContainer()
	{
		// Starts at full volume, enabled, with no controllers.
		this.masterVolume_ = 1.0f;
		this.enable_ = true;
		this.items = new List<TinyAudioController>();
	}

	/// <summary>
	/// マスターボリューム操作
	/// このタイプの音量をここで調整できる
	/// 0 ~ 1を設定可
	/// </summary>
	/// <value>The master volume.</value>
	public float masterVolume
	{
		get
		{
			// A disabled container reads as 0 while the stored value is kept, so re-enabling
			// restores the previous volume.
			return this.enable ? this.masterVolume_ : 0.0f;
		}
		set
		{
			this.masterVolume_ = Mathf.Clamp01 (value);
			// Controllers are notified on every set, even when the clamped value is unchanged.
			ChangeMasterVolume ();
		}
	}


	/// <summary>
	/// 再生許可設定
	/// 許可、不許可はここで設定
	/// </summary>
	/// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
	public bool enable
	{
		get
		{
			return this.enable_;
		}
		set
		{
			this.enable_ = value;
			ChangeMasterVolume ();
		}
	}

	#region TinyAudioControllerの管理

	/// <summary>
	/// TinyAudioController追加
	/// 追加したい新しいコントローラーのIDを指定して追加する
	/// </summary>
	/// <returns>The controller.</returns>
	/// <param name="id">Identifier.</param>
	public TinyAudioController AddController(string id)
	{
		// Ids are unique per container. Adding an existing id returns that controller without
		// creating a GameObject.
		TinyAudioController controller = FindControllerById(id);
		if (controller == null)
		{
			GameObject go = new GameObject();
			controller = go.AddComponent<TinyAudioController>();
			controller.Initialize(this, id);
			this.items.Add(controller);
		}
		return controller;
	}

	/// <summary>
	/// TinyAudioController削除
	/// 削除したいコントローラーをわたして削除する
	/// </summary>
	/// <param name="controller">Controller.</param>
	public void RemoveController(TinyAudioController controller)
	{
		//NULLは渡ってこないだろうからチェックはしない
		if (controller.owner == this)
		{
			// Removes only controllers owned by this container. The controller's GameObject is not
			// destroyed.
			this.items.Remove(controller);
		}
	}

	/// <summary>
	/// すべてのクリップを停止させる
	/// </summary>
	public void Stop()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items [i].StopClip (TinyAudio.defaultFadeTime);
		}
	}

	/// <summary>
	/// すべてのクリップの一時停止設定
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public void Pause(bool pause)
	{
		for (int i = 0; i < items.Count; i++)
		{
			items [i].PauseClip (pause);
		}
	}

	/// <summary>
	/// フェードしない状態の最終決定マスターボリューム取得
	/// </summary>
	/// <returns>The raw master volume.</returns>
	public float GetRawMasterVolume()
	{
		return this.masterVolume_;
	}
		
	/// <summary>
	/// IDでTinyAudioControllerを検索
	/// </summary>
	/// <returns>The controller by identifier.</returns>
	/// <param name="id">AddControllerで指定したID。</param>
	public TinyAudioController FindControllerById(string id)
	{
		for (int i = 0; i < items.Count; i++)
		{
			// String ids compare by value, and the first match is returned.
			if (items [i].id == id)
			{
				return items [i];
			}
		}
		return null;
	}

	/// <summary>
	/// 管理対象のコントローラーへ適切なボリューム(見た目上のボリューム)を通知
	/// </summary>
	private void ChangeMasterVolume()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items [i].OnChangeMasterVolume ();
		}
	}

	#endregion
}
