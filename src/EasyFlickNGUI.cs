/*
 * Feeds NGUI press and drag events into EasyFlick: a press starts tracking, each drag adds a
 * delta, and a release evaluates the flick.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
public class EasyFlickNGUI : EasyFlick
{
	private void Awake()
	{
		UIEventListener uiEventListener = GetComponent<UIEventListener>();
		// Plain assignment replaces any handlers already set on the listener.
		uiEventListener.onPress = OnPress_;
		uiEventListener.onDrag = OnDrag_;
	}
	
	private void OnPress_(GameObject sender, bool isPressed)
	{
		if(isPressed)
		{
			OnStartMove();
		}else
		{
			OnFinishMove();
		}
	}
	private void OnDrag_(GameObject sender, Vector2 delta)
	{
		OnMove(delta);
	}
}
