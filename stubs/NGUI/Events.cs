// Stand-ins for NGUI's UIEventListener and UIButton. NGUI delivers a tap as the OnClick message to the
// object under the finger; these pass it on to their delegates. onPress and onDrag only keep what the
// code sets: nothing presses or drags here.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	public void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;

	// The sprite shown when the button is not pressed; setting it shows it on the object's UISprite.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
