// Stand-ins for NGUI's UIAtlas (a list of sprite rectangles on one material), UISpriteData and
// UIFont. They keep what is set on them.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] Material mMaterial;

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
	}

	public Material spriteMaterial
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	// The sprite of that name, or null.
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in mSprites)
		{
			if (sd.name == name) return sd;
		}
		return null;
	}

	public void SortAlphabetically()
	{
		mSprites.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
	}

	// Would make the widgets using this atlas redraw; nothing is drawn here.
	public void MarkAsChanged()
	{
	}
}

public class UIFont : MonoBehaviour
{
}
