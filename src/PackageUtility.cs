/// <summary>
/// Package name and version of the app, as the native side reports them; fixed here at compile time.
/// </summary>
public static class PackageUtility
{
	public const string name = "com.example.bowling";
	public const string version = "1.0.0";
}
