/// <summary>
/// Fixed at compile time; both values are copied into callers.
/// </summary>
public static class Platform
{
	public const int id = 2;
	public const string assetPath = "android";
}
