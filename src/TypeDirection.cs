/// <summary>
/// Bit flags with one bit each, so directions combine: North|South is 5.
/// </summary>
public enum TypeDirection
{
	None = 0,
	North = 1 << 0,
	East = 1 << 1,
	South = 1 << 2,
	West =	1 << 3
}
