/*
 * An asset listing the textures and their paths for an atlas, together with atlas size, padding,
 * format and texture settings. Contains tests texture membership with Unity equality, and
 * GetTextureArray copies the textures in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EasyLib;

public class EasySpriteCollection : ScriptableObject
{
	[Serializable]
	public class Item
	{
		public Texture2D texture;
		public string path;
	}
	
	public List<Item> items = new List<Item>();
	
	public int atlasWidth;
	public int atlasHeight;
	public int atlasPadding;
	public EasyLib.TextureFormat textureFormat;
	public FilterMode filterMode;
	public TextureWrapMode wrapMode;
	public int anisoLevel = 1;
	public bool mipmapEnabled;
	
	public bool arrangedInTheOrder;
	public int arrangeWidth;
	public int arrangeHeight;

	public bool Contains(Texture2D texture)
	{
		foreach(var item in items) if(item.texture == texture) return true;
		return false;
	}
	public Texture2D[] GetTextureArray()
	{
		// The array is indexed like items, so the position of a texture matches its list entry.
		Texture2D[] textures = new Texture2D[items.Count];
		for(int i = 0; i < textures.Length; i++)
		{
			textures[i] = items[i].texture;
		}
		return textures;
	}
}
