using UnityEngine;

//矩形結果クラス
[System.Serializable]
public class TextureRect
{
	
	
	public int left;
	public int top;
	public int width;
	public int height;


    /// <summary>
    /// 値の初期化,左上の座標と、横幅、高さ
    /// </summary>
    /// <param name="left">左の座標</param>
    /// <param name="top">上の座標</param>
    /// <param name="width">横幅</param>
    /// <param name="height">縦幅</param>
	public TextureRect(int left, int top, int width, int height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

    //値の初期化
	public TextureRect ()
	{
	}

    //矩形の右側の座標
	public int right
	{
		// right and bottom are exclusive edges, for example left 10 with width 5 gives right 15.
		get { return left + width; }

	}
	
	//矩形の下側の座標
	public int bottom
    {
       get { return top + height; }
	}
	
    //矩形の総面積
	public int size
	{
		get { return width * height; }
	}

    /// <summary>
    /// 矩形の引数で入ってくる矩形情報が矩形とかぶっているか
    /// </summary>
    /// <param name="other">矩形情報</param>
    /// <returns>入ってたらtrue</returns>
	public bool Contains(TextureRect other)
	{
		// Inclusive containment: a rectangle equal to this one counts as contained.
		return  left <= other.left &&   //選んだ矩形情報の左端より矩形が、全て右側にある
                right >= other.right && //矩形情報が矩形よりも右側にあり切れていない(矩形の方が大きい)
                top <= other.top &&     //選んだ矩形情報の上端より矩形が上にある
                bottom >= other.bottom; //下にない
	}
	
    /// <summary>
    /// 矩形の引数で入ってくる矩形情報よりも自分の矩形の方が横幅が大きいか
    /// </summary>
    /// <param name="w">width</param>
    /// <param name="h">height</param>
    /// <returns></returns>
	public bool Contains(int w, int h)
	{
		// Compares size only and ignores position.
		return  width >= w && height >= h;
	}

    /// <summary>
    /// Strict inequalities, so rectangles that only touch at an edge do not conflict.
    /// </summary>
    public bool Conflict(TextureRect other)
    {
        return  left < other.right && 
                right > other.left &&
                top < other.bottom &&
                bottom > other.top;

    }
	
}
