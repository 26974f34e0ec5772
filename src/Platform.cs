/// <summary>
/// Fixed at compile time; each value is copied into callers.
/// </summary>
public static class Platform
{
	public const int id = 2;
	public const int Android = id;
	public const string assetPath = "android";
}
