// Stand-ins for NGUI's widgets and panels (UIWidget, UISprite, UILabel, UITexture, UIPanel, UIRoot,
// UIProgressBar, UISlider) and NGUIText.Alignment: they keep what is set on them and give it back.
// Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	// Would size the widget to its art; there is no art here.
	public void MakePixelPerfect()
	{
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] UIFont mFont;
	[SerializeField] Font mTrueTypeFont;

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Center,
		Right,
	}
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] int mDepth;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	// The clip region's offset from the panel's own position, moved as the panel scrolls.
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}
}

public class UIRoot : MonoBehaviour
{
	// The virtual screen height the UI is laid out for (fixed-size scaling).
	public int manualHeight = 720;

	// UI units per screen pixel.
	public float pixelSizeAdjustment
	{
		get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	// 0 to 1.
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}
