/// <summary>
/// Four pin kinds numbered 0 to 3; Normal is the default.
/// </summary>
public enum PinType
{
	Normal,
	Heavy,
	King,
	Bonus
}
