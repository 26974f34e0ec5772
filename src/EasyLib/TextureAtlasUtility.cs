/*
 * Writes a builder's placements as line-based text: a header with the atlas width and height, then
 * for each slot a name line, a position-and-size line and, if rotated, a rotation line, each block
 * ending with "~".
 */
using UnityEngine;

namespace EasyLib
{
  public static class TextureAtlasUtility
  {
    public const string LF = "\n";

    public static string MakeTexturePackerString(TextureAtlasBuilder builder, string[] names)
    {
      string ret = "i tk2d 1\n";
      ret += "w " + builder.width + "\n";
      ret += "h " + builder.height + "\n";
      ret += "~\n";
      // Emits only as many slots as both names and placements cover. Names are looked up by each
      // slot's original texture index, not by placement order.
      int textureCount = names.Length < builder.textureCount ? names.Length : builder.textureCount;
      for (int i = 0; i < textureCount; ++i)
      {
        TextureAtlasRect r = builder.GetRect(i);
        ret += "n " + names[r.index] + "\n";
        ret += "s " + r.left + " " + r.top + " " + r.width + " " + r.height + "\n";
        if (r.rotated)
          ret += "r 1\n";
        ret += "~\n";
      }
      
      return ret;
    }
  }
}
