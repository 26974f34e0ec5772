/*
 * Holds one texture's slot: its source index, its size and whether width and height are swapped.
 * Rotate swaps them and toggles the flag, so two calls restore the original.
 */
using UnityEngine;

namespace EasyLib
{
  public class TextureAtlasRect : AtlasRect
  {
    public bool rotated { get; private set; }


    public readonly int index;

    public TextureAtlasRect(int left, int top, int width, int height, int index)
    {
      this.index = index;
      this.left = left;
      this.top = top;
      this.width = width;
      this.height = height;
      rotated = false;
    }

    public void Rotate()
    {
      int tmp = width;
      width = height;
      height = tmp;

      rotated = !rotated;
    }

    public bool IsFit(AtlasRect r)
    {
      return width <= r.width && height <= r.height;
    }

    /// <summary>
    /// Tests the size Rotate would produce, without changing the rect.
    /// </summary>
    public bool IsFitWithRotation(AtlasRect r)
    {
      return height <= r.width && width <= r.height;
    }
  }
}
