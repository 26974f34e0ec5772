/*
 * A ScriptableObject list of Unity objects, filled by Make and searched by name, by name and exact
 * runtime type, or by reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセット一覧 
/// </summary>
public class AssetList : BaseAssetList
{
	[SerializeField]
	private Object[] items;
	
	public Object this[int i]
	{
		// An index at or past the end returns null instead of throwing.
		get { return items == null ? null : i < items.Length ? items[i] : null; }
	}
	
	public Object Find(string id)
	{
		if(items != null)
		{
			foreach(Object obj in items)
			{
				if(obj.name == id) return obj;
			}
		}
		return null;
	}
	public Object Find(string id, System.Type type)
	{
		if(items != null)
		{
			foreach(Object obj in items)
			{
				// GetType must equal type exactly, so an object of a subclass does not match.
				if(obj.name == id && obj.GetType() == type) return obj;
			}
		}
		return null;
	}
	
	public int Count
	{
		get { return items == null ? 0 : items.Length; }
	}
	
	public override bool Contains(Object obj)
	{
		if(items != null)
		{
			foreach(Object o in items)
			{
				if(o == obj) return true;
			}
		}
		return false;
	}
	
	public override void Make(Object[] objs)
	{
		foreach(Object obj in objs)
		{
			// A single null element aborts Make and leaves the previous items unchanged.
			if(obj == null) return;
		}
		items = objs;
	}
	
	public IEnumerator<Object> GetEnumerator()
	{
		foreach(Object obj in items)
		{
			yield return obj;
		}
	}
}
