/*
 * Packs textures into one atlas of fixed size and paints their pixels into a new Texture2D. Build
 * runs a greedy free-rectangle packer: each texture, grown by padding on every side, is scored
 * against the free rectangles, the best one is placed, and the free list is split and pruned.
 * BuildArrange instead places equal cells in a row-major grid. Placements are kept in
 * textureRects, which BuildTexture, Rebuild, IsCompatible and GetRect all read, so those give
 * meaningful results only after a successful build. atlasType decides both whether packing may
 * rotate and how rotated pixels are written.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EasyLib
{
  public class TextureAtlasBuilder
  {

    /// <summary>
    /// Counts placements from the last build, including the partial set left by a failed Pack.
    /// </summary>
    public int textureCount { get { return textureRects.Count; } }

    public Texture2D Build(Texture2D[] textures, AtlasType atlasType)
    {
      this.atlasType = atlasType;

      // Clearing first means a build never keeps slots from an earlier build.
      textureRects.Clear();
      var sourceRects = new List<TextureAtlasRect>();
      for (int i=0; i<textures.Length; ++i)
      {
        // Each source rect carries the texture's array index, so pixels and names can be found
        // after packing reorders them. padding*2 reserves a gutter on both sides: a 30x20 texture
        // with padding 2 needs 34x24.
        sourceRects.Add(
          new TextureAtlasRect(0, 0, textures[i].width + padding*2, textures[i].height + padding*2, i)
        );
      }
      var freeRects = new List<AtlasRect>();
      freeRects.Add(new AtlasRect(0, 0, width, height));
      // Returns null unless every texture found a place inside width by height.
      if (Pack(sourceRects, freeRects))
        return BuildTexture(textures);
      return null;
    }
    
    public Texture2D BuildArrange(Texture2D[] textures, AtlasType atlasType,int arrangeWidth,int arrangeHeight)
    {
      this.atlasType = atlasType;
      textureRects.Clear();
      var sourceRects = new List<TextureAtlasRect>();
      for (int i=0; i<textures.Length; ++i)
      {
        // A texture plus its padding must fit in one cell. Every source rect is the full cell
        // size, so all slots are identical.
        if(textures[i].width+padding*2>arrangeWidth || textures[i].height+padding*2>arrangeHeight)
          return null;

        sourceRects.Add(
          new TextureAtlasRect(0, 0, arrangeWidth, arrangeHeight, i)
        );
      }
      var freeRects = new List<AtlasRect>();
      freeRects.Add(new AtlasRect(0, 0, width, height));
      if (PackArrange(sourceRects, arrangeWidth,arrangeHeight))
        return BuildTexture(textures);
      return null;
    }
    
    public Texture2D Rebuild(Texture2D[] textures)
    {
      // Keeps the previous layout and only repaints, which works when the new textures are the
      // same in number and still fit their old slots.
      if (IsCompatible(textures))
        return BuildTexture(textures);
      return null;
    }



    public readonly int width;
    public readonly int height;
    public readonly int padding;

    public enum AtlasType {RotationWithFlip, Rotation, DontRotate }

    AtlasType atlasType;
    List<TextureAtlasRect> textureRects = new List<TextureAtlasRect>();

    /// <summary>
    /// width and height fix the atlas size for every build, and padding is added on each side of
    /// each texture.
    /// </summary>
    public TextureAtlasBuilder(int width, int height, int padding)
    {
      this.width = width;
      this.height = height;
      this.padding = padding;
    }

    Texture2D BuildTexture(Texture2D[] textures)
    {
      // RotationWithFlip writes rotated textures transposed, while Rotation and DontRotate share
      // one writer. DontRotate differs only in that ScoreRect never offers it a rotated fit.
      switch(atlasType)
      {
      case AtlasType.RotationWithFlip: return CreateTextureWithRotationAndFlip(textures); 
      case AtlasType.Rotation:         return CreateTexture(textures);
      case AtlasType.DontRotate:       return CreateTexture(textures);
      }
      return null;
    }

    bool Pack(List<TextureAtlasRect> sourceRects, List<AtlasRect> freeRects)
    {
      int rectCount = sourceRects.Count;
      
      // Each pass scores every unplaced rect against all free rects and commits only the single
      // best one, so placement follows fit quality rather than input order. A tie on area fit goes
      // to the smaller leftover short side.
      while (sourceRects.Count > 0)
      {
        int bestScore1 = int.MaxValue;
        int bestScore2 = int.MaxValue;
        int bestRectIndex = -1;
        AtlasRect bestAtlasRect = null;
        for (int i = 0; i < sourceRects.Count; ++i)
        {
          int score1 = int.MaxValue;
          int score2 = int.MaxValue;
          AtlasRect atlasRect = FindRect(sourceRects[i], freeRects, ref score1, ref score2);
          if (score1 < bestScore1 || (score1 == bestScore1 && score2 < bestScore2))
          {
            bestScore1 = score1;
            bestScore2 = score2;
            bestRectIndex = i;
            bestAtlasRect = atlasRect;
          }
        }
        
        // Nothing left fits anywhere. Misfits score int.MaxValue and the strict comparison never
        // picks them, so packing stops here and fails.
        if (bestRectIndex < 0)
          return textureRects.Count == rectCount;
        
        PlaceRect(sourceRects[bestRectIndex], bestAtlasRect);
        ArrangeFreeRect(freeRects, bestAtlasRect);
        sourceRects.RemoveAt(bestRectIndex);
      }
      return textureRects.Count == rectCount;
    }

    bool PackArrange(List<TextureAtlasRect> sourceRects,int arrangeWidth,int arrangeHeight)
    {

      // Integer division counts whole cells only. A 512x256 atlas with 128x128 cells has 4 columns
      // and 2 rows, so 9 textures fail here.
      var rectsHorizontal = width  /  arrangeWidth;
      var rectsVertical   = height / arrangeHeight;
      if((rectsHorizontal*rectsVertical)<sourceRects.Count)
        return false;

      for (int y=0;y<rectsVertical;++y)
      {

        for (int x=0;x<rectsHorizontal;++x)
        {
          // Cells fill row by row in source order, so texture n goes to column n mod
          // rectsHorizontal, row n div rectsHorizontal.
          int textureIndex = y*rectsHorizontal+x;
          if (textureIndex >= sourceRects.Count)
            break;

          AtlasRect atlasRect = new AtlasRect();
          atlasRect.left   = x*arrangeWidth;
          atlasRect.top    = y*arrangeHeight;
          atlasRect.width  = arrangeWidth;
          atlasRect.height = arrangeHeight;

          // Each source rect has exactly the cell's size, so PlaceRect never rotates it here.
          PlaceRect(sourceRects[textureIndex], atlasRect);
        }
      }
      return true;
    }

    /// <summary>
    /// Checks each stored slot against the texture at its recorded index, swapping width and height
    /// for rotated slots. It also requires the same texture count. A texture that has grown beyond
    /// its slot minus padding fails the check.
    /// </summary>
    public bool IsCompatible(Texture2D[] textures)
    {
      if (textures.Length != textureRects.Count)
        return false;
      for (int i = 0; i < textureRects.Count; ++i)
      {
        Texture2D texture = textures[textureRects[i].index];
        if (textureRects[i].rotated)
        {
          if (textureRects[i].width < texture.height + padding*2 || textureRects[i].height < texture.width + padding*2)
            return false;
        }
        else
        {
          if (textureRects[i].width < texture.width + padding*2 || textureRects[i].height < texture.height + padding*2)
            return false;
        }
      }
      return true;
    }

    AtlasRect FindRect(TextureAtlasRect rect, List<AtlasRect> freeRects, ref int score1, ref int score2)
    {
      AtlasRect r = ScoreRect(rect, freeRects, ref score1, ref score2);
      // ScoreRect leaves its result zero-sized when no free rect fits in either orientation. That
      // result then gets the worst possible scores.
      if (r.height == 0)
      {
        score1 = int.MaxValue;
        score2 = int.MaxValue;
      }
      return r;
    }
    
    /// <summary>
    /// Scores by best area fit, which is the smallest leftover area in a free rect, with ties
    /// broken by the smaller leftover side. Both orientations are tried unless rotation is off. For
    /// example, a 30x50 rect in a 40x60 free rect scores area 900 and short side 10 upright;
    /// rotated it needs 50 in width and is skipped.
    /// </summary>
    AtlasRect ScoreRect(TextureAtlasRect rect, List<AtlasRect> freeRects, ref int bestAreaFit, ref int bestShortSideFit)
    {
      AtlasRect r = new AtlasRect();
      bestAreaFit = int.MaxValue;
      bestShortSideFit = int.MaxValue;
      bool _noRotate = atlasType == AtlasType.DontRotate;
      for (int i = 0; i < freeRects.Count; ++i)
      {
        // Area fit is the same for both orientations, so between them only the short-side leftover
        // decides.
        int areaFit = freeRects[i].area - rect.area;
        // Try to place the rectangle in upright (non-flipped) orientation.
        if (rect.IsFit(freeRects[i]))
        {
          int leftoverHoriz = freeRects[i].width - rect.width;
          int leftoverVert = freeRects[i].height - rect.height;
          int shortSideFit = Mathf.Min(leftoverHoriz, leftoverVert);
          
          if (areaFit < bestAreaFit || (areaFit == bestAreaFit && shortSideFit < bestShortSideFit))
          {
            r.left = freeRects[i].left;
            r.top = freeRects[i].top;
            r.width = rect.width;
            r.height = rect.height;
            bestAreaFit = areaFit;
            bestShortSideFit = shortSideFit;
          }
        }
        if (!_noRotate && rect.IsFitWithRotation(freeRects[i]))
        {
          int leftoverHoriz = freeRects[i].width - rect.height;
          int leftoverVert = freeRects[i].height - rect.width;
          int shortSideFit = Mathf.Min(leftoverHoriz, leftoverVert);
          
          if (areaFit < bestAreaFit || (areaFit == bestAreaFit && shortSideFit < bestShortSideFit))
          {
            r.left = freeRects[i].left;
            r.top = freeRects[i].top;
            // A rotated fit is recorded with swapped dimensions, and PlaceRect detects it by
            // comparing sizes.
            r.width = rect.height;
            r.height = rect.width;
            bestAreaFit = areaFit;
            bestShortSideFit = shortSideFit;
          }
        }
      }
      return r;
    }
    
    void PlaceRect(TextureAtlasRect rect, AtlasRect atlasRect)
    {
      rect.left = atlasRect.left;
      rect.top = atlasRect.top;
      // Rotates the source only when its upright size overflows the chosen slot, so a square
      // texture is never marked rotated.
      if (rect.width > atlasRect.width || rect.height > atlasRect.height)
        rect.Rotate();
      textureRects.Add(rect);
    }
    
    void ArrangeFreeRect(List<AtlasRect> freeRects, AtlasRect rect)
    {
      // Walks backwards, so pieces that SplitFreeRect appends at the end are not split again by
      // the same placement. Every free rect the placement overlapped is removed.
      for (int i = freeRects.Count - 1; i >= 0; --i)
      {
        if (SplitFreeRect(freeRects, i, rect))
          freeRects.RemoveAt(i);
      }
      // Drops any free rect that another one passes the Contains test for. The i-- and j-- keep
      // each index on the next unchecked entry after a removal.
      for (int i = 0; i < freeRects.Count - 1; ++i)
      {
        for (int j = i + 1; j < freeRects.Count; ++j)
        {
          if (freeRects[j].Contains(freeRects[i]))
          {
            freeRects.RemoveAt(i--);
            break;
          }
          else if (freeRects[i].Contains(freeRects[j]))
          {
            freeRects.RemoveAt(j--);
          }
        }
      }
    }
    
    /// <summary>
    /// Returns false when the placement misses this free rect. Otherwise it appends up to four
    /// maximal strips beside the placement, each spanning the free rect's full other dimension;
    /// these strips may overlap until pruning. For example, placing 30x40 at the origin corner of a
    /// free 100x100 adds a 100x60 strip past the placement's bottom edge and a 70x100 strip past
    /// its right edge.
    /// </summary>
    bool SplitFreeRect(List<AtlasRect> freeRects, int textureIndex, AtlasRect splitter)
    {
      AtlasRect rect = freeRects[textureIndex];

      if (splitter.left >= rect.right || splitter.right <= rect.left || splitter.top >= rect.bottom || splitter.bottom <= rect.top)
        return false;
      
      if (splitter.left < rect.right && splitter.right > rect.left)
      {
        if (splitter.top > rect.top && splitter.top < rect.bottom)
        {
          AtlasRect r = new AtlasRect(rect.left, rect.top, rect.width, splitter.top - rect.top);
          freeRects.Add(r);
        }
        if (splitter.bottom < rect.bottom)
        {
          AtlasRect r = new AtlasRect(rect.left, splitter.bottom, rect.width, rect.bottom - splitter.bottom);
          freeRects.Add(r);
        }
      }
      
      if (splitter.top < rect.bottom && splitter.bottom > rect.top)
      {
        if (splitter.left > rect.left && splitter.left < rect.right)
        {
          AtlasRect r = new AtlasRect(rect.left, rect.top, splitter.left - rect.left, rect.height);
          freeRects.Add(r);
        }
        if (splitter.right < rect.right)
        {
          AtlasRect r = new AtlasRect(splitter.right, rect.top, rect.right - splitter.right, rect.height);
          freeRects.Add(r);
        }
      }
      
      return true;
    }

    Texture2D CreateTextureWithRotationAndFlip(Texture2D[] textures)
    {
      Texture2D atlas = new Texture2D(width, height, UnityEngine.TextureFormat.ARGB32, false);
      // HideAndDontSave keeps the atlas out of saves and out of view. Every pixel is then cleared
      // so unused space and padding stay transparent.
      atlas.hideFlags = HideFlags.HideAndDontSave;
      for (int y = 0; y < atlas.height; ++y)
      {
        for (int x = 0; x < atlas.width; ++x)
        {
          atlas.SetPixel(x, y, Color.clear);
        }
      }
      
      for (int i = 0; i < textureRects.Count; ++i)
      {
        Texture2D texture = textures[textureRects[i].index];
        if (textureRects[i].rotated)
        {
          for (int y = 0; y < texture.height; ++y)
          {
            for (int x = 0; x < texture.width; ++x)
            {
              // Rotated slots swap x and y directly, which is a transpose, that is, a rotation
              // combined with a flip.
              atlas.SetPixel(textureRects[i].left + y + padding, textureRects[i].top + x + padding, texture.GetPixel(x, y));
            }
          }
        }
        else
        {
          for (int y = 0; y < texture.height; ++y)
          {
            for (int x = 0; x < texture.width; ++x)
            {
              atlas.SetPixel(textureRects[i].left + x + padding, textureRects[i].top + y + padding, texture.GetPixel(x, y));
            }
          }
        }
      }
      
      // Apply uploads all the SetPixel changes at once; before it runs, the texture does not show
      // them.
      atlas.Apply();
      return atlas;
    }

    Texture2D CreateTexture(Texture2D[] textures)
    {
      Texture2D atlas = new Texture2D(width, height, UnityEngine.TextureFormat.ARGB32, false);
      atlas.hideFlags = HideFlags.HideAndDontSave;
      for (int y = 0; y < atlas.height; ++y)
      {
        for (int x = 0; x < atlas.width; ++x)
        {
          atlas.SetPixel(x, y, Color.clear);
        }
      }
      
      for (int i = 0; i < textureRects.Count; ++i)
      {
        Texture2D texture = textures[textureRects[i].index];
        if (textureRects[i].rotated)
        {
          for (int y = 0; y < texture.height; ++y)
          {
            for (int x = 0; x < texture.width; ++x)
            {
              // Rotated pixels count rows down from the slot's bottom edge, which gives a pure
              // rotation rather than a transpose.
              atlas.SetPixel(
                textureRects[i].left + y + padding,
                textureRects[i].bottom - 1 - (x + padding),
                texture.GetPixel(x, y)
              );
            }
          }
        }
        else
        {
          for (int y = 0; y < texture.height; ++y)
          {
            for (int x = 0; x < texture.width; ++x)
            {
              atlas.SetPixel(
                textureRects[i].left + x + padding,
                textureRects[i].top + y + padding,
                texture.GetPixel(x, y)
              );
            }
          }
        }
      }
      
      atlas.Apply();
      return atlas;
    }

    /// <summary>
    /// Returns a slot's area without padding and flips its vertical coordinate against the atlas
    /// height. For example, in an atlas 256 high, a slot at top 0 with height 36 and padding 2
    /// yields y = 256 - (36 - 2) = 222 and height 32.
    /// </summary>
    public TextureAtlasRect GetRect(int index)
    {
      return new TextureAtlasRect(
        textureRects[index].left + padding,
        height - (textureRects[index].bottom - padding),
        textureRects[index].width - padding*2,
        textureRects[index].height - padding*2,
        textureRects[index].index
      );
    }
  }
}
