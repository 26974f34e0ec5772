/*
 * Keeps only the names of the objects passed to Make, so any object whose name is listed counts as
 * contained, whatever its type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセットの名前の一覧 
/// </summary>
public class AssetNameList : BaseAssetList
{
	[SerializeField]
	private string[] items;
	
	public string this[int i]
	{
		get { return items == null ? null : i < items.Length ? items[i] : null; }
	}
	
	public int Count
	{
		get { return items == null ? 0 : items.Length; }
	}
	public bool Find(string id)
	{
		if(items != null)
		{
			foreach(string i in items)
			{
				// Returns presence as a bool, unlike AssetList.Find, which returns the object.
				if(i == id) return true;
			}
		}
		return false;
	}
	public override bool Contains(Object obj)
	{
		return Find(obj.name);
	}
	public override void Make(Object[] objs)
	{
		string[] arr = new string[objs.Length];
		for(int i = 0; i < objs.Length; i++)
		{
			// On a null element the partly filled array is dropped and the old items stay.
			if(objs[i] == null) return;
			arr[i] = objs[i].name;
		}
		items = arr;
	}
	public IEnumerator<string> GetEnumerator()
	{
		foreach(string item in items)
		{
			yield return item;
		}
	}
}
