// Stand-ins for NGUI's layout and scrolling components: UIGrid and UITable place their active
// children in one row by setting localPosition; UIScrollView, UIDragScrollView and UICenterOnChild keep their
// settings (there is no dragging here), UICenterOnChild moves its panel to the nearest child.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	// The distance between two children on the grid's one row.
	const float cellWidth = 200f;

	bool mReposition;

	// Set to lay out the children on the next frame.
	public bool repositionNow
	{
		set { if (value) mReposition = true; }
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		Reposition(null);
	}

	void Reposition(Transform skip)
	{
		mReposition = false;
		int x = 0;
		foreach (Transform t in Children(transform))
		{
			if (t == skip) continue;
			t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
		}
	}

	// Parents trans to the grid and lays the grid out again.
	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	// Lays the grid out without t; false if t is not one of its children.
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		Reposition(t);
		return true;
	}

	// The active children of parent.
	internal static List<Transform> Children(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in parent)
		{
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}
}

public class UITable : MonoBehaviour
{
	// Lays the active children out in one row, each to the right of the one before it by that one's
	// UIWidget width (0 without one).
	public void Reposition()
	{
		float x = 0f;
		foreach (Transform t in UIGrid.Children(transform))
		{
			t.localPosition = new Vector3(x, 0f, t.localPosition.z);
			UIWidget w = t.GetComponent<UIWidget>();
			if (w != null) x += w.width;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	// Called when a drag has come to rest; there is no dragging here.
	public OnDragNotification onStoppedMoving;

	// Would move the content back to its start within the panel's bounds; nothing is measured here.
	public void ResetPosition()
	{
	}

	// Would update the scroll bars from the content's position; there are none here.
	public void UpdatePosition()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	// Moves the panel above this object so that the active child nearest to the panel's centre sits
	// at the centre, then calls onCenter with that child. Nothing happens without children.
	public void Recenter()
	{
		UIPanel panel = null;
		for (Transform p = transform.parent; p != null && panel == null; p = p.parent)
		{
			panel = p.GetComponent<UIPanel>();
		}
		Vector3 toPanel = Vector3.zero;
		if (panel != null)
		{
			for (Transform p = transform; p != null && p != panel.transform; p = p.parent)
			{
				toPanel = toPanel + p.localPosition;
			}
		}
		Vector2 center = panel != null ? panel.clipOffset : Vector2.zero;

		Transform closest = null;
		float best = float.MaxValue;
		Vector2 offset = Vector2.zero;
		foreach (Transform t in UIGrid.Children(transform))
		{
			Vector3 pos = toPanel + t.localPosition;
			float dx = pos.x - center.x;
			float dy = pos.y - center.y;
			float d = dx * dx + dy * dy;
			if (d < best)
			{
				best = d;
				closest = t;
				offset = new Vector2(dx, dy);
			}
		}
		if (closest == null) return;

		if (panel != null)
		{
			Vector3 lp = panel.transform.localPosition;
			panel.transform.localPosition = new Vector3(lp.x - offset.x, lp.y - offset.y, lp.z);
			panel.clipOffset = new Vector2(center.x + offset.x, center.y + offset.y);
		}
		if (onCenter != null) onCenter(closest.gameObject);
	}
}
