/*
 * Builds an NGUI UIAtlas at runtime from a set of textures. Each texture becomes a TextureEntry
 * with the same padding, and TextureAtlas packs them without rotation, freely in Create or into a
 * fixed grid in CreateCustom, drawing them into one texture. Each placed entry then becomes a
 * UISpriteData, and a new GameObject receives the UIAtlas with a material using that texture. Both
 * methods return null when packing fails.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UIAtlasUtility
{
	public static UIAtlas Create(Texture2D[] textures, int width, int height, TexturePadding pad)
	{
		List<TextureEntry> entries = new List<TextureEntry>();
		
        //テクスチャそれぞれの設定情報を追加
		foreach (Texture2D texture in textures)
		{
			entries.Add(new TextureEntry(texture, pad));
        }
		
		// DontRotate keeps every entry upright, so no rotated entry ever reaches MakeSpriteData.
		TextureAtlas atlas = new TextureAtlas(TextureAtlas.Type.DontRotate);
        //アトラステクスチャの構築
		Texture2D dest = atlas.Build(entries, width, height);
        //テクスチャパックの作成ができなかったら
		if (dest == null)
		{
            //UIATLAS　生成に失敗し、nulllで戻る
			return null;
		}
		
		// Entries come back in placement order, not input order; SortAlphabetically later orders
		// the sprites by name.
		TextureEntry[] results = atlas.GetEntries();
		
        //コンポーネントの追加して　UiAtlas生成
		UIAtlas uiAtlas = new GameObject().AddComponent<UIAtlas>();

		// MakeSpriteData strips the padding from rect and flips y against the atlas height,
		// because packing counts texture rows from the bottom. With height 512, rect.top 0,
		// rect.height 34 and pad 1, sprite.y is 512 - 33 = 479. For the same flip, paddingTop
		// takes trimBottom and paddingBottom takes trimTop.
		foreach (TextureEntry result in results)
		{
            //テクスチャ画像の切り取りの操作
			MakeSpriteData(uiAtlas.spriteList, result, height); 
        }
		
        //シェーダを見つけて設定
		Material atlasMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        //このシェーダにテクスチャを貼る
		atlasMaterial.mainTexture = dest;
        //UIAtlasにマテリアルを設定
		uiAtlas.spriteMaterial = atlasMaterial;
        //格納した情報のソートを行い
		uiAtlas.SortAlphabetically();
        //設定した情報を反映
		uiAtlas.MarkAsChanged();
		
		return uiAtlas;
	}
	/// <summary>
	/// 画像が固定幅の時に、画像を詰めて配置する
	/// </summary>
	/// <returns><c>true</c>, if custom was created, <c>false</c> otherwise.</returns>
	/// <param name="textures">テクスチャたち</param>
	/// <param name="width">Atlas 横幅</param>
	/// <param name="height">Atlas 縦幅</param>
	/// <param name="cellWidth">Atlas座標格納クラスの固定横幅</param>
	/// <param name="cellHeight">Atlas座標格納クラスの固定縦幅</param>
	/// <param name="pad">テクスチャが切り取られたときの生成方法</param>
	public static UIAtlas CreateCustom(Texture2D[] textures, int width, int height,int cellWidth,int cellHeight, TexturePadding pad)
	{
		List<TextureEntry> entries = new List<TextureEntry>();
		
		//テクスチャそれぞれの設定情報を追加
		foreach (Texture2D texture in textures)
		{
			entries.Add(new TextureEntry(texture, pad));
		}
		
		// The flow matches Create, except that BuildCustomArrange puts each padded texture at the
		// corner of its own cellWidth by cellHeight cell.
		TextureAtlas atlas = new TextureAtlas(TextureAtlas.Type.DontRotate);
		//アトラステクスチャの構築
		Texture2D dest = atlas.BuildCustomArrange(entries, width, height,cellWidth,cellHeight);
		//テクスチャパックの作成ができなかったら
		if (dest == null)
		{
			//UIATLAS　生成に失敗し、nulllで戻る
			return null;
		}
		
		TextureEntry[] results = atlas.GetEntries();
		
		//コンポーネントの追加して　UiAtlas生成
		UIAtlas uiAtlas = new GameObject().AddComponent<UIAtlas>();
		
		foreach (TextureEntry result in results)
		{
			//テクスチャ画像の切り取りの操作
			MakeSpriteData(uiAtlas.spriteList, result, height); 
		}
		
		//シェーダを見つけて設定
		Material atlasMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		//このシェーダにテクスチャを貼る
		atlasMaterial.mainTexture = dest;
		//UIAtlasにマテリアルを設定
		uiAtlas.spriteMaterial = atlasMaterial;
		//格納した情報のソートを行い
		uiAtlas.SortAlphabetically();
		//設定した情報を反映
		uiAtlas.MarkAsChanged();
		
		return uiAtlas;
	}

    /// <summary>
    /// テクスチャ画像の切り取りの操作。切れ目によって、パディングの設定を行い、割り出した座標とテクスチャ情報を登録
    /// </summary>
    /// <param name="spriteDataList"></param>
    /// <param name="entry"></param>
    /// <param name="height"></param>
	private static void MakeSpriteData(List<UISpriteData> spriteDataList, TextureEntry entry, int height)
    {
        //Atlas座標格納クラスのインスタンス生成
		UISpriteData sprite = new UISpriteData();

        //テクスチャの名前をコンポーネントの名前に登録
        sprite.name = entry.texture.name;

        //UIのリストに追加する
		spriteDataList.Add(sprite);

        //TextureEntryから画像左端座標を取得
		sprite.x = entry.rect.left + entry.pad.amount;

        //TextureEntryから画像上端座標を取得
		sprite.y = height - (entry.rect.bottom - entry.pad.amount);

        //TextureEntryから画像幅を取得
		sprite.width = entry.rect.width - entry.pad.amount * 2;
		
        //TextureEntryから画像高さを取得
		sprite.height = entry.rect.height - entry.pad.amount * 2;

        //TextureEntryから画像左Pad情報を取得
		sprite.paddingLeft = entry.trimLeft;
		
        //TextureEntryから画像右Pad情報を取得
		sprite.paddingRight = entry.trimRight;
		
        //TextureEntryから画像上Pad情報を取得
		sprite.paddingTop = entry.trimBottom;
		
        //TextureEntryから画像下Pad情報を取得
        sprite.paddingBottom = entry.trimTop;
		
	}
}
