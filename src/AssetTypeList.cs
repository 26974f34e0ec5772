/*
 * Groups objects by name, recording the full type names of every object sharing that name. It
 * answers lookups by name alone or by name plus exact type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセットの名前とタイプの配列 
/// </summary>
public class AssetTypeList : BaseAssetList
{
	[System.Serializable]
	class Types
	{
		public string name;
		public string[] types;
		public Types(string name, string[] types)
		{
			this.name = name;
			this.types = types;
		}
	}
	
	[SerializeField]
	private Types[] items;
	
	public string this[int i]
	{
		get { return items == null ? null : i < items.Length ? items[i].name : null; }
	}
	/// <summary>
	/// Returns the type names for a name, or null when the name is absent.
	/// </summary>
	public string[] this[string i]
	{
		get { return items == null ? null : Find(i); }
	}
	public string[] Find(string id)
	{
		if(items != null)
		{
			foreach(Types i in items)
			{
				if(i.name == id) return i.types;
			}
		}
		return null;
	}
	public bool Find(string id, System.Type type)
	{
		if(items != null)
		{
			foreach(Types i in items)
			{
				if(i.name == id)
				{
					// Compares FullName, so a Texture2D named bg matches only typeof(Texture2D)
					// and not its base type Texture.
					foreach(string t in i.types) if(t == type.FullName) return true;
				}
			}
		}
		return false;
	}
	public override bool Contains(Object obj)
	{
		return Find(obj.name, obj.GetType());
	}
	public int Count
	{
		get { return items == null ? 0 : items.Length; }
	}
	public override void Make(Object[] objs)
	{
		// Objects bg of type Texture2D and bg of type Material become one entry, bg, with two type
		// names. Two objects of the same name and type add that type name twice.
		Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
		foreach(Object obj in objs)
		{
			// A null element aborts Make and keeps the previous items.
			if(obj == null) return;
			if(!dic.ContainsKey(obj.name)) dic.Add(obj.name, new List<string>());
			dic[obj.name].Add(obj.GetType().FullName);
		}
		// Entries are written in the dictionary's enumeration order.
		items = new Types[dic.Count];
		int index = 0;
		foreach(KeyValuePair<string, List<string>> item in dic)
		{
			items[index++] = new Types(item.Key, item.Value.ToArray());
		}
	}
	public IEnumerator<string> GetEnumerator()
	{
		foreach(Types item in items)
		{
			yield return item.name;
		}
	}
}
