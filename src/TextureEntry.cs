/*
 * Holds one source texture for atlas packing. rect is the padded footprint that the packer moves
 * and rotates, draw is the region of the source that gets copied, and trim is the inclusive
 * bounding box of pixels with nonzero alpha. Trim can shrink draw and rect to that box and has to
 * run before packing, because the packer reads rect. Draw then copies the region into the atlas
 * and, for Extend padding, fills the border from the nearest edge color with alpha 0.
 */
using UnityEngine;

/// <summary>
/// テクスチャAtlas時に、アトラス画像に一枚い含まれるテクスチャ情報を示したクラス
/// </summary>
public class TextureEntry
{
	
	//Trim情報
	private class TrimCoordinate
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
		
        //トリム情報なので訳初期化
		public TrimCoordinate(int x, int y, int width, int height)
		{
			// Takes a width and height but stores inclusive edges: a 64-wide texture gives left 0
			// and right 63, and the width property adds the 1 back.
			left = x;
			top = y;
			right = width - 1;
			bottom = height - 1;
        }

		public int width { get { return right - left + 1; } }
		public int height { get { return bottom - top + 1; } }
	}

	private TextureRect draw;       //Draw領域の画像のROI
    private TrimCoordinate trim;    //Texture(テクスチャ)のTrim(縁)領域の座標

	
	public TextureEntry(Texture2D texture, TexturePadding pad)
	{

        //テクスチャRect情報をパディングも鑑みて格納
        rect = new TextureRect(0, 0, texture.width + pad.amount * 2, texture.height + pad.amount * 2);

        //Draw情報の初期化(最初は全部Drawする)
        draw = new TextureRect(0, 0, texture.width, texture.height);

        //Trim領域の初期化
        trim = new TrimCoordinate(0, 0, texture.width, texture.height);		

        //テクスチャデータとパディングを格納
        this.texture = texture;
		this.pad = pad;
	}

    //テクスチャを取得
	public Texture2D texture
	{
        get;
		private set;
	}

    //OneEntryのテクスチャ情報(パディングも鑑みて格納)
	public TextureRect rect
	{
		get;
		private set;
	}

    //回転済みか
    public bool rotated
    {
        get;
        private set;
    }

    //テクスチャパディング
    public TexturePadding pad
    {
        get;
        private set;
    }
	
    
	/// <summary>
	/// The four trim properties count the source pixels cut off each side of draw. trimRight is
	/// texture.width minus draw.right, and draw.right is already one past the last drawn column.
	/// </summary>
	public int trimLeft
	{
		get { return draw.left; }
	}
	
	public int trimRight
	{
        get { return texture.width - draw.right; }
	}
	
	public int trimTop
	{
		get { return draw.top; }
	}
	
	public int trimBottom
	{
		// Source rows count upward from the texture's bottom row, so trimTop measures the margin
		// at the bottom of the image and trimBottom the margin at the top.
		get { return texture.height - draw.bottom; }
	}

	public void MoveTo(int x, int y)
	{
		rect.left = x;
		rect.top = y;
	}
	
	public void Rotate()
	{
        //領域の入れ替え
		int temp = rect.width;
		rect.width = rect.height;
		rect.height = temp;
        //回転情報の変換
		rotated = !rotated;
	}
	
	/// <summary>
	/// fillExtend patch領域を拡大するかどうか
	/// true: Atlas時に、画像のDraw領域を決める
	/// false: 大きさは変わらない
	/// </summary>
	/// <param name='fillExtend'>
	/// </param>
	public void Trim (bool fillExtend)
	{
        //テクスチャ初期設定
        trim.left = texture.width - 1;
        // Each bound starts at its far extreme, so the first pixel with nonzero alpha sets all
        // four.
        trim.right = 0;
        trim.top = texture.height - 1;
        trim.bottom = 0;		
		
		Color32[] pixels = texture.GetPixels32();

        //テクスチャの縦横のループ
		for (int y = 0; y < texture.height; y++)
		{
			int index = y * texture.width;
			for (int x = 0; x < texture.width; x++)
			{				
				if (pixels [index + x].a != 0) {
					//xが、ROIの入れられている左端の座標よりも、左にあるなら左の値を更新
					if (x < trim.left) {
						trim.left = x;
					}
					
					//xが、ROIの入れられている右端の座標よりも、右にあるなら右の値を更新
					if (x > trim.right) {
						trim.right = x;
					}

					//yが、ROIの入れられている上端の座標よりも、上にあるなら上の値を更新
					if (y < trim.top) {
						trim.top = y;
					}
					
					//yが、ROIの入れられている下端の座標よりも、下にあるなら下の値を更新
					if (y > trim.bottom) {
						trim.bottom = y;
					}
				}
				
			}
		}

		//不透明なピクセルが無い場合は、テクスチャ全体をTrim領域とする
		if (trim.right < trim.left)
			trim = new TrimCoordinate(0, 0, texture.width, texture.height);

        //画像を中央据え置き設定の場合、TrimインスによってROI領域を調整
		if (!fillExtend)
        {            
			// Example: in a 64 by 64 texture with content in x 10 to 49 and y 5 to 54, draw
			// becomes (10, 5, 40, 50), and with pad 2 rect becomes 44 by 54.
			draw.left = trim.left;
			draw.top = trim.top;
			draw.width = trim.width;
			draw.height = trim.height;
            //画像のサイズを変えていないので、テクスチャ切り取られた矩形サイズを保持したまま合わせた矩形サイズ
			rect.width = trim.width + pad.amount * 2;
			rect.height = trim.height + pad.amount * 2;
		}

	}
	
	private Color GetPixelExtend(int x, int y, float alpha)
	{
        //x,yの値を　Trim領域(Draw)内に入れる
		x = Mathf.Clamp(x, trim.left, trim.right);
		y = Mathf.Clamp(y, trim.top, trim.bottom);
		
        //xy座標の色情報を保存し
		Color pixel = texture.GetPixel(x, y);
        //アルファ値の設定を入れ替え
		pixel.a = alpha;
		
		return pixel;
	}
	
	private Color GetPixel(int x, int y)
	{
        //draw領域は、UI画像上
		x += draw.left;
		y += draw.top;

        //xy座標のデータを加工のために、一時保存
        Color pixel = texture.GetPixel(x, y);
	    return GetPixelExtend(x, y, pixel.a);
	}
	
	private Color GetPixel(int x, int y, float alpha)
	{
        //xy座標
		x += draw.left;
		y += draw.top;
		
        //拡大したxy座標にアルファ値を足し合わせてリターン
		return GetPixelExtend(x, y, alpha);
	}	
	
	public void Draw(Texture2D dest)
	{
        //draw領域を指定
		for (int y = 0; y < draw.height; y++)
		{
			// row and col are offset by pad.amount so the content starts inside the padding border
			// reserved in rect.
			int row = rect.top + pad.amount + y;
			int col = rect.left + pad.amount;
            for (int x = 0; x < draw.width; x++)
			{
                //加工した、ピクセルを矩形の始点までの座標に対してSetさせ
                //ROIの高さの数だけ、loopを施す
				dest.SetPixel(col + x, row, GetPixel(x, y));
			}
		}
		
        
        //パディンングのぶん、ROI領域を広げる
		if (pad.method == TexturePadding.Method.Extend)
		{
			// The pad rows at rect.top and at rect.bottom repeat the first and last content rows
			// with alpha 0. rect.height lies past the last row, but GetPixelExtend clamps it.
			for (int i = 0; i < pad.amount; i++)
			{
				for (int x = 0; x < rect.width; x++)
				{
					dest.SetPixel(rect.left + x, rect.top + i, GetPixel(x - pad.amount, 0, 0f));
					dest.SetPixel(rect.left + x, rect.bottom - i - 1, GetPixel(x - pad.amount, rect.height, 0f));
				}
			}
			// The left and right pad columns repeat the first and last content columns the same
			// way, overwriting the corners written above.
			for (int i = 0; i < pad.amount; i++)
			{
				for (int y = 0; y < rect.height; y++)
				{
					dest.SetPixel(rect.left + i, rect.top + y, GetPixel(0, y - pad.amount, 0f));
					dest.SetPixel(rect.right - i - 1, rect.top + y, GetPixel(rect.width, y - pad.amount, 0f));
				}
			}
		}
		

        
	}

}
