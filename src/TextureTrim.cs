/// <summary>
/// Three trim modes; None is zero and so the default value.
/// </summary>
public enum TextureTrim
{
	None,
	Resize,
	FillExtend
}
