/*
 * Transform helpers that reset the local transform, find a child GameObject by path, collect
 * numbered children in sequence, and destroy all children.
 */
using UnityEngine;
using System.Collections.Generic;

internal static class TransformExtensions
{
	public static void Identify(this Transform tr)
	{
		tr.localScale = Vector3.one;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
	}
	public static GameObject FindGameObject(this Transform tr, string s)
	{
		Transform t = tr.Find(s);
		return t == null ? null : t.gameObject;
	}
	
	/// <summary>
	/// Looks up s+startIndex, then s+startIndex+step, and so on, stopping at the first missing
	/// name. With s Item, startIndex 1 and format 00 it finds Item01, Item02 and continues until a
	/// gap. A step of 0 returns null because the index would never advance.
	/// </summary>
	public static GameObject[] FindGameObjectsByOrder(this Transform tr, string s, int startIndex = 0, int step = 1, string stringFormat = null)
	{
		if(step == 0) return null;
		List<GameObject> list = new List<GameObject>();
		int index = startIndex;
		if(string.IsNullOrEmpty(stringFormat))
		{
			while(true)
			{
				Transform t = tr.Find(s + index);
				index += step;
				GameObject g = t == null ? null : t.gameObject;
				if(g == null) break;
				list.Add(g);
			}
		}else
		{
			while(true)
			{
				Transform t = tr.Find(s + index.ToString(stringFormat));
				index += step;
				GameObject g = t == null ? null : t.gameObject;
				if(g == null) break;
				list.Add(g);
			}
		}

		return list.ToArray();
	}
	
	public static void DestroyAllChildren(this Transform tr)
	{
		if(tr.childCount == 0) return;
		foreach(Transform child in tr)
		{
			GameObject.Destroy(child.gameObject);
		}
		// Destroy takes effect after the current frame, so detaching makes childCount zero at
		// once.
		tr.DetachChildren();
	}
	
}
