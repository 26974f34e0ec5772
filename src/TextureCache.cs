/*
 * Keeps one lazily created list of textures keyed by string id, oldest first. Reading through the
 * indexer drops an entry past its age limit, and Add evicts the oldest entry once the list grows
 * past its cap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextureCache
{
	class CachedItem
	{
		public readonly string id;
		public readonly Texture2D texture;

		public readonly DateTime createTime;
		
		public CachedItem(string id, Texture2D texture)
		{
			this.id = id;
			this.texture = texture;
			createTime = DateTime.Now;
		}
	}

	private LinkedList<CachedItem> cachedList;
	private int limit = 100;

	private TextureCache()
	{
		cachedList = new LinkedList<CachedItem>();
	}

	private static TextureCache instance_ = null;
	public static TextureCache Instance
		{
			get
			{
				if (instance_ == null)
				{
					instance_ = new TextureCache();
				}
				return instance_;
			}
		}
	
	public Texture2D this[string i]
	{
		get {
			var find = Find(i);
			if (find != null)
			{
				// キャッシュ期間は4時間
				var expireTime = find.createTime.AddHours(4);
				// The comparison is strict, so an entry created at 09:00 counts as expired at
				// exactly 13:00.
				if (expireTime > DateTime.Now)
				{
					return find.texture;
				}
				cachedList.Remove(find);
			}
			return null;
		}
	}
	
	public void Add(string id, Texture2D texture)
	{
		cachedList.AddLast(new CachedItem(id, texture));
		// Reads never move entries, so the earliest added entry is dropped, not the least recently
		// read one; the 101st Add removes the first.
		if (cachedList.Count > limit)
		{
			cachedList.RemoveFirst();
		}
	}

	public void Remove(string id)
	{
		var find = Find(id);
		if (find != null)
		{
			cachedList.Remove(find);
		}
	}

	public void Clear()
	{
		while (cachedList.Count > 0)
		{
			cachedList.RemoveFirst();
		}
	}

	/// <summary>
	/// Returns the first match, so if Add stored an id twice, the oldest copy is the one read or
	/// removed.
	/// </summary>
	private CachedItem Find(string id)
	{
		foreach (var item in cachedList)
		{
			if (item.id == id)
			{
	         	return item;
	       	}
		}
		return null;
	}
}
