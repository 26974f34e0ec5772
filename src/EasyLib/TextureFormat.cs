/*
 * Texture import choices; TextureAtlasFormat repeats these same five names.
 */
namespace EasyLib
{
	public enum TextureFormat
	{
		Uncompressed,
		Reduced16Bit,
		Dithered16Bit_Alpha,
		Dithered16Bit_NoAlpha,
		Compressed
	}
}
