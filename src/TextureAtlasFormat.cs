/// <summary>
/// Same five names and values as EasyLib.TextureFormat, but a separate type.
/// </summary>
public enum TextureAtlasFormat
{
	Uncompressed,
	Reduced16Bit,
	Dithered16Bit_Alpha,
	Dithered16Bit_NoAlpha,
	Compressed
}
