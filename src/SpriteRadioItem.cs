/*
 * Swaps the required UISprite's sprite name between two inspector-set names on Select and
 * Deselect, and returns a serialized index through GetIndex.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(UIEventListener))]
public class SpriteRadioItem : MonoBehaviour
{
	public string selectedSpriteName;
	public string unselectedSpriteName;
	
	[SerializeField]
	int index;
	
	public void Select()
	{
		var sp = GetComponent<UISprite>();
		sp.spriteName = selectedSpriteName;
	}

	public void Deselect()
	{
		var sp = GetComponent<UISprite>();
		sp.spriteName = unselectedSpriteName;
	}

	public int GetIndex()
	{
		return index;
	}
}
