/// <summary>
/// Maps each listed TypeArea value to a name spelled like it; any other value gives an empty
/// string.
/// </summary>
public static class TypeAreaExtension
{
	public static string ToText(this TypeArea enum_)
	{
		switch (enum_) {
			case TypeArea.City: return "City";
			case TypeArea.Island: return "Island";
			case TypeArea.Factory: return "Factory";
			case TypeArea.IceCave: return "IceCave";
			case TypeArea.Castle: return "Castle";
			default:
				return string.Empty;
		}
	}
}
