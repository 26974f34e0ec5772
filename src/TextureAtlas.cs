/*
 * Packs rectangles for a list of TextureEntry objects into one atlas and renders them into a new
 * transparent Texture2D. Build runs a greedy free-rectangle packer. Each round, Pack scores every
 * remaining source against the free rectangles through FindRect and Score, and places the source
 * with the smallest leftover area through PlaceRect. ArrangeFreeRect then splits the free
 * rectangles that placement overlaps and prunes any held inside another. BuildCustomArrange
 * instead lays fixed-size cells out in a grid. Placed entries collect in the shared entries list,
 * which BuildTexture draws from and GetEntries returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureAtlas
{
	/// <summary>
	/// DontRotate makes Score try each source only as given; Rotation and RotationWithFlip also try
	/// it turned on its side.
	/// </summary>
	public enum Type
	{
		DontRotate,
		Rotation,
		RotationWithFlip

	}
	
	public readonly Type type;
	/// <summary>
	/// Holds the entries placed by the latest build, in placement order. It is cleared at the start
	/// of each build; after a failed build it keeps whatever was placed before packing stopped.
	/// </summary>
	private List<TextureEntry> entries;
	
	public TextureAtlas(Type type)
	{
		this.type = type;
		entries = new List<TextureEntry>();
	}
	
	/// <summary>
	/// Returns null for a non-positive size or when not every source fits. Pack removes each placed
	/// entry from sources, so after success the caller's list is empty.
	/// </summary>
	public Texture2D Build(List<TextureEntry> sources, int width, int height)
	{
        if (width <= 0 || height <= 0)
        {
            return null;
        }

		entries.Clear();
		
		List<TextureRect> freeList = new List<TextureRect>();
		freeList.Add(new TextureRect(0, 0, width, height));	// 最初は何もない領域が一つ
		if (Pack(sources, freeList))
		{
			return BuildTexture(width, height);
		}
		return null;
	}

	/// <summary>
	/// Grid variant. Every source's padded rect must fit inside one arrangeWidth by arrangeHeight
	/// cell, or the method returns null before anything is placed.
	/// </summary>
	public Texture2D BuildCustomArrange(List<TextureEntry> sources, int width, int height,int arrangeWidth,int arrangeHeight)
	{
        if (width <= 0 || height <= 0)
        {
            return null;
        }
		
		entries.Clear();

		//横、縦のどちらかのサイズが、座標格納領域以上であったらはじく
		foreach (TextureEntry  entry  in  sources)
		   {			    
			if (entry.rect.width > arrangeWidth || entry.rect.height > arrangeHeight )
			{
				return null;
			}
		   }
		                	

		if (PackArrange(sources, width, height,arrangeWidth, arrangeHeight))
		{
			return BuildTexture(width, height);
		}
		return null;
	}
	
	public TextureEntry[] GetEntries()
	{
		return entries.ToArray();
	}
	
	/// <summary>
	/// 整列済みの画像を指定領域に ピッタリになるように(きれいに並べる)
	/// width,heightは、最低 arrangeWidth * arrangeHeight * Count のサイズが必要
	/// </summary>
	/// <param name="sources">整列済みの画像</param>
	/// <param name="width">出力するテクスチャWidth</param>
	/// <param name="height">出力するテクスチャHeight</param>
	/// <param name="arrangeWidth">横幅分割数</param>
	/// <param name="arrangeHeight">縦幅分割数</param>
	private bool PackArrange(List<TextureEntry> sources, int width, int height, int arrangeWidth, int arrangeHeight)
	{				
			
		// row is the number of cells across and col the number down. A 512 by 256 atlas with 64 by
		// 64 cells gives 8 and 4, so up to 32 sources fit.
		int row = width / arrangeWidth;
		int col = height / arrangeHeight;		
		
		if ( ( row * col )  < sources.Count )
		{
			return false;			
		}
		

		int idx = 0;
		for (int y = 0; y < col; y++)
		{
			for (int x = 0; x < row; x++)
			{
				// The break only leaves the inner loop; every later row then breaks at once, so
				// those rows place nothing.
				if (idx >= sources.Count)
				{
					break;
				}
				
				// Cells fill along x, then move to the next row of larger y. Each entry sits at
				// its cell's corner, and the size check in BuildCustomArrange means PlaceRect
				// never rotates it.
				TextureRect rect = new TextureRect(x * arrangeWidth, y * arrangeHeight,arrangeWidth, arrangeHeight);				
				PlaceRect(sources[idx++], rect);				
			}
		}
		return true;
	}

	
/// <summary>
/// 貼り付けられる四角形がなくなるまでループ
/// </summary>
/// <param name='sources'>貼り付けたい四角形たち</param>
/// <param name='freeList'>貼れる場所 (最初は貼れる場所は、Atlasサイズのみの矩形)</param>
	private bool Pack(List<TextureEntry> sources, List<TextureRect> freeList)
	{		
		
		// The count is stored before the loop because sources shrinks as entries are placed;
		// success means every original source reached entries.
		int count = sources.Count;
		
		while (sources.Count > 0)
		{
			int bestArea = int.MaxValue;
			int bestShortSide = int.MaxValue;
			int sourceIndex = -1;
			TextureRect bestRect = null;
			
			for (int i = 0; i < sources.Count; i++)
			{
				int area = int.MaxValue;
				int sort = int.MaxValue;
                
				TextureRect rect = FindRect(sources[i].rect, freeList, ref area, ref sort);
                
				// The smallest leftover area wins, with ties going to the smaller leftover side. A
				// source that fits nowhere scores int.MaxValue and can never win, since the
				// comparison is strict.
				if (area < bestArea || (area == bestArea && sort < bestShortSide))
				{
					bestArea = area;
					bestShortSide = sort;
					sourceIndex = i;
					bestRect = rect;

				}
				
				
			}
			

			//高さが0の時は貼り付けることが出来なかったので終了
			if (sourceIndex < 0)
			{
				// This is reached only while some sources are still unplaced, so the comparison is
				// false here.
				return (entries.Count == count);
			}

			//PlaceRect(の中でmoveTo)で四角形の座標を決め、一覧を格納します
			PlaceRect(sources[sourceIndex], bestRect);
			
            //貼り付けた 矩形が貼られていたフリー矩形にかかる領域の配置を行う
            //この作業で、フリーだった矩形がバラバラになったり、含まれる矩形、含まれる閉まれる矩形は削除され
            //矩形の貼り付けにTryが行いやすくする
            ArrangeFreeRect(freeList, bestRect);
            
			//貼りつけた矩形の配列をQueueから削除
			sources.RemoveAt(sourceIndex);
			
		}
		
		return (entries.Count == count);
	}

/// <summary>
/// 貼りつける座標探し
/// </summary>
/// <returns>The rec.</returns>
/// <param name='rect'>貼りつける矩形</param>
/// <param name='freeList'>空いている領域</param>
/// <param name='score1'>矩形と、空いている矩形との横の差分 矩形足りなかったら intmax</param>
/// <param name='score2'>矩形と、空いている矩形との縦の差分 矩形足りなかったら intmax</param>
	private TextureRect FindRect(TextureRect rect, List<TextureRect> freeList, ref int score1, ref int score2)
	{
		// Score returns a zero-height rect when no free rectangle can hold the source. Both scores
		// are then forced to int.MaxValue so Pack passes over it.
		TextureRect newRect = Score(rect, freeList, ref score1, ref score2);
		
		//高さが0の時は貼り付けることが出来なかった?
		if (newRect.height == 0)
		{
			score1 = int.MaxValue;
			score2 = int.MaxValue;
		}
		
		return newRect;
	}
	
	/// <returns>The rac.</returns>
	/// <param name='rect'>貼りつける矩形</param>
	/// <param name='freeList'>空いている領域</param>
	/// <param name='bestAreaFit'>貼りつける矩形と貼りつける先のフリー矩形との面積の差分(賢く面積の差分を取るfreeListの他の項目を参照しない,フリー矩形内に収まらなかったら,intmax)</param>
	/// <param name='bestShortSideFit'>貼りつける矩形と貼りつける先のフリー矩形との縦,横の差分が小さい方(賢く面積の差分を取るfreeListの他の項目を参照しない,フリー矩形内に収まらなかったら,intmax)</param>	
	private TextureRect Score(TextureRect rect, List<TextureRect> freeList, ref int bestAreaFit, ref int bestShortSideFit)
	{
		// newRect stays all zeros unless some free rectangle fits. bestAreaFit is not reset here;
		// Pack passes int.MaxValue in through FindRect.
		TextureRect newRect = new TextureRect();		
		bestShortSideFit = int.MaxValue;

		bool allowRotate = type != Type.DontRotate;
		for (int i = 0; i < freeList.Count; i++)
		{
			// Only areas are compared here. For a 100 by 100 free rect and a 30 by 20 source,
			// areaFit is 9400 and the short-side score is min(70, 80) = 70.
			int areaFit = freeList[i].size - rect.size;			
			
			//フリー矩形付けるかもしれない
			if (freeList[i].Contains(rect.width, rect.height))
			{
				int leftoverH = freeList[i].width - rect.width;
				int leftoverV = freeList[i].height - rect.height;				
			    int shortSideFit = Mathf.Min(leftoverH, leftoverV);
                
				if (areaFit < bestAreaFit || (areaFit == bestAreaFit && shortSideFit < bestShortSideFit))
				{
					newRect.left = freeList[i].left;	//フリー矩形の座標(矩形が含む時、貼りつける矩形を同じ座標)
					newRect.top = freeList[i].top;
					newRect.width = rect.width;			//貼りつける矩形の幅(貼りつける矩形の幅を入れれる)
					newRect.height = rect.height;		//貼りつける矩形の高さ
					bestAreaFit = areaFit;				//貼りつける矩形と貼りつける先のフリー矩形との面積の差分(賢く面積の差分を取るfreeListの他の項目を参照しない)
					bestShortSideFit = shortSideFit;	//貼りつける矩形と貼りつける先のフリー矩形との縦,横の差分が小さい方(賢く面積の差分を取るfreeListの他の項目を参照しない)		
                }
			}

            //回転を許しているのであれば回転させたものも含める
            if (allowRotate && freeList[i].Contains(rect.height, rect.width))
            {
                // In the turned orientation, the source's height is measured against the free
                // width and its width against the free height. areaFit is unchanged because
                // turning keeps the area.
                int leftoverH = freeList[i].width - rect.height;
                int leftoverV = freeList[i].height - rect.width;
                int shortSideFit = Mathf.Min(leftoverH, leftoverV);
                if (areaFit < bestAreaFit || (areaFit == bestAreaFit && shortSideFit < bestShortSideFit))
                {
                    newRect.left = freeList[i].left;		//フリー矩形の座標(矩形が含む時、貼りつける矩形を同じ座標)
                    newRect.top = freeList[i].top;
                    newRect.width = rect.height;		//貼りつける矩形の幅(貼りつける矩形の幅を入れれる)
                    newRect.height = rect.width;		//貼りつける矩形の高さ
                    bestAreaFit = areaFit;              //貼りつける矩形と貼りつける先のフリー矩形との面積の差分(賢く面積の差分を取るfreeListの他の項目を参照しない)
                    bestShortSideFit = shortSideFit;    //貼りつける矩形と貼りつける先のフリー矩形との縦,横の差分が小さい方(賢く面積の差分を取るfreeListの他の項目を参照しない)		                        
                }
            }
			
		}
		return newRect;		
	}
	

    /// <summary>
    /// 矩形を選んだフリー空間を選択し、フリー空間の格納リストに矩形の座標を格納して、矩形数を追加
    /// </summary>
	private void PlaceRect(TextureEntry entry, TextureRect rect)
	{
		entry.MoveTo(rect.left, rect.top);    //確保したスペースによって変わる矩形のスタート位置		
		
		//矩形の横幅余裕が無い時は回転を行う
		if (entry.rect.width > rect.width || entry.rect.height > rect.height) 
		{
			// Score returns swapped dimensions only when it chose the turned orientation, so a
			// size mismatch here means the entry must be rotated to match.
			entry.Rotate();
		}
		
		entries.Add(entry); //作った矩形座標を      
	}

/// <summary>
/// 矩形が格納されていたフリー空間(必ずAtlasのサイズと同じfreeListの最初は、atlasのサイズの空間が存在)は矩形分の削除
/// 矩形が格納されることにより生まれる空間を追加を行うのは、いらない矩形の削除を行う
/// </summary>
/// <param name='freeList'>これから貼り付ける矩形たち</param>
/// <param name='rect'>貼り付け空間が決まった矩形</param>
	private void ArrangeFreeRect(List<TextureRect> freeList, TextureRect rect)
	{

		// Walks backwards from the original end because SplitFreeRect appends new pieces. Those
		// pieces never overlap the placed rect, so they need no split.
		for (int i = freeList.Count - 1; i >= 0; i--)
		{
            //フリー空間の格納リストContainsに矩形を格納したので,矩形にかかるフリー空間は削除される			
			if (SplitFreeRect(freeList, i, rect))
			{
				freeList.RemoveAt(i);
			}
		}
		// Prunes free rects that lie inside another, so only maximal ones stay. Of two identical
		// rects, the earlier is removed and the later kept.
		for (int i = 0; i < freeList.Count - 1; i++)
		{
			for (int j = i + 1; j < freeList.Count; j++)
			{
                //floatListにおいて矩形と衝突した矩形の削除
				if (freeList[j].Contains(freeList[i]))
				{
					// After the removal, break ends the inner scan, and the outer i++ returns to
					// the element that slid into slot i.
					freeList.RemoveAt(i--);
					break;
				}

                //freeListの領域がぶつかり押したら、少ないほうを削除
                if (freeList[i].Contains(freeList[j]))
                {
                    // j-- keeps the element that slid into slot j from being skipped.
                    freeList.RemoveAt(j--);
                }
            }
        }
    }

    /// <summary>
    /// 同じ領域に矩形を複数置かれないように 矩形に含まれるフリー矩形を削除
    /// </summary>
    /// <param name="freeList">矩形を貼り付けるフリー矩形のリスト</param>
    /// <param name="index">削除対象</param>
    /// <param name="splitter">矩形</param>
    /// <returns>
    /// false: 矩形の領域が、武利となっている矩形の場所と被ってない
    /// true: 矩形がフリー矩形と被っている
    /// </returns>
	private bool SplitFreeRect(List<TextureRect> freeList, int index, TextureRect splitter)
	{
		// Returns false and leaves the list alone when free does not overlap the placed rect.
		// Otherwise it appends the strips of free lying at smaller y, larger y, smaller x and
		// larger x than the placed rect. For example, free (0,0,100,100) and placed (0,0,30,20)
		// give (0,20,100,80) and (30,0,70,100); these strips may overlap each other.
		TextureRect free = freeList[index];
        //1つ目のTrue
		if (!splitter.Conflict(free))
		{
			return false;
		}

        //不要な矩形を分割する (不要な矩形は隣り合う矩形を作りだす）
        //矩形が、不要な矩形の 横の間 に 入っているか？
		if (splitter.left < free.right && splitter.right > free.left)
        {

            //矩形が、不要な矩形の 縦の間 に 入っているか？
			if (splitter.top > free.top && splitter.top < free.bottom)
            {
                //矩形が、矩形に入っている domainをfreeListに変更
				TextureRect domain = new TextureRect(free.left, free.top, free.width, splitter.top - free.top);
                freeList.Add(domain);
            }

            //矩形が不要な矩形の縦横の範囲に入っていたら、あたらしい四角分離に追加
            if (splitter.bottom < free.bottom)
            {
                TextureRect domain = new TextureRect(free.left, splitter.bottom, free.width, free.bottom - splitter.bottom);
                freeList.Add(domain);
            }

		}

        //とちチェックして矩形を横に追加（隣り合う矩形）
		if (splitter.top < free.bottom && splitter.bottom > free.top)
		{

            //分断されたものと本体を、元々の始点に寄せる
            //fileeListに追加する矩形を同じ座標で作成
			if (splitter.left > free.left && splitter.left < free.right)
			{
				TextureRect domain = new TextureRect (free.left, free.top, splitter.left - free.left, free.height);
				freeList.Add(domain);
			}


			if (splitter.right < free.right)
			{
				TextureRect domain = new TextureRect (splitter.right, free.top, free.right - splitter.right, free.height);
				freeList.Add(domain);
			}

		}


		// true tells ArrangeFreeRect to remove free, which its appended pieces now replace.
		return true;
	}
	
    /// <summary>
    /// 型によって、テクスチャ作成を分ける
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
	private Texture2D BuildTexture(int width, int height)
	{
		switch (type)
		{
			case Type.RotationWithFlip: return CreateTextureWithRotationAndFlip(width, height);
			case Type.Rotation: return CreateTexture(width, height);
			case Type.DontRotate: return CreateTextureWithoutRotation(width, height);
			default: return null;
		}
	}
	
	private Texture2D CreateTextureWithRotationAndFlip(int width, int height)
	{
		Texture2D dest = CreateAtlas(width, height);
		
		dest.Apply();
		
		return dest;		
	}
	
	private Texture2D CreateTexture(int width, int height)
	{
		Texture2D dest = CreateAtlas(width, height);
		
		dest.Apply();
		
		return dest;
	}
	
	private Texture2D CreateTextureWithoutRotation(int width, int height)
	{
		Texture2D dest = CreateAtlas(width, height);
		
		//回転機能はoff 
		foreach (TextureEntry entry in entries)
		{
			// Each entry writes its pixels with SetPixel at its packed position; nothing reaches
			// the texture until Apply below uploads the changes.
			entry.Draw(dest);
		}
		dest.Apply();
		
		return dest;
	}
	
	//全ての領域を透明な色で初期化
	private Texture2D CreateAtlas(int width, int height)
	{
		// ARGB32 without mipmaps. DontSave keeps the generated texture out of saved scenes, so it
		// is not unloaded with them.
		Texture2D dest = new Texture2D(width, height, TextureFormat.ARGB32, false);
		dest.hideFlags = HideFlags.DontSave;

		Color32[] colors = dest.GetPixels32();
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = Color.clear;
		}
		dest.SetPixels32(colors);

		return dest;
	}
}
