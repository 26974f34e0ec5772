// Stand-ins for NGUI's tweens (TweenAlpha, TweenColor, TweenPosition, TweenScale, TweenRotation,
// TweenOrthoSize): each UITweener applies its from-to value to its own target.
using UnityEngine;

// Alpha of the UIWidget or UIPanel on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			return mValue;
		}
		set
		{
			mValue = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}
	float mValue = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndAtOnceIfNoDuration();
		return comp;
	}
}

// Color of the UIWidget on the same object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Color c = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
			from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = c;
	}
}

// localPosition of the transform.
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.transform.localPosition;
		comp.to = pos;
		comp.EndAtOnceIfNoDuration();
		return comp;
	}
}

// localScale of the transform.
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.transform.localScale;
		comp.to = scale;
		comp.EndAtOnceIfNoDuration();
		return comp;
	}
}

// localRotation of the transform, from and to as Euler angles in degrees.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 e = from * (1f - factor) + to * factor;
		transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
	}
}

// orthographicSize of the Camera on the same object.
public class TweenOrthoSize : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null) cam.orthographicSize = from + (to - from) * factor;
	}

	public static TweenOrthoSize Begin(GameObject go, float duration, float to)
	{
		TweenOrthoSize comp = UITweener.Begin<TweenOrthoSize>(go, duration);
		Camera cam = go.GetComponent<Camera>();
		comp.from = cam != null ? cam.orthographicSize : comp.to;
		comp.to = to;
		comp.EndAtOnceIfNoDuration();
		return comp;
	}
}
