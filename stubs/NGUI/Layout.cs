// Stand-ins for NGUI's layout and scrolling components: UIGrid and UITable place their active
// children by setting localPosition; UIScrollView, UIDragScrollView and UICenterOnChild keep their
// settings (there is no dragging here), UICenterOnChild moves its panel to the nearest child.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	// Children per row (or column when vertical); 0 = all on one line.
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;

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
		int y = 0;
		foreach (Transform t in Children(transform, hideInactive, sorted))
		{
			if (t == skip) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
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

	// The children of parent, the inactive ones left out if asked, sorted by name if asked.
	internal static List<Transform> Children(Transform parent, bool activeOnly, bool byName)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in parent)
		{
			if (!activeOnly || t.gameObject.activeSelf) list.Add(t);
		}
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

public class UITable : MonoBehaviour
{
	// Children per row; 0 = all in one row.
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;

	// Lays the children out in rows going down: each column as wide as its widest child, each row as
	// high as its highest child, a child's size being that of its UIWidget (0 without one).
	public void Reposition()
	{
		List<Transform> list = UIGrid.Children(transform, hideInactive, sorted);
		int cols = columns > 0 ? columns : System.Math.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			UIWidget w = list[i].GetComponent<UIWidget>();
			if (w == null) continue;
			colWidth[i % cols] = System.Math.Max(colWidth[i % cols], w.width);
			rowHeight[i / cols] = System.Math.Max(rowHeight[i / cols], w.height);
		}
		for (int i = 0; i < list.Count; i++)
		{
			float x = padding.x;
			for (int c = 0; c < i % cols; c++) x += colWidth[c] + padding.x * 2f;
			float y = padding.y;
			for (int r = 0; r < i / cols; r++) y += rowHeight[r] + padding.y * 2f;
			list[i].localPosition = new Vector3(x, -y, list[i].localPosition.z);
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
		foreach (Transform t in UIGrid.Children(transform, true, false))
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
