/// <summary>
/// Area kinds; Unknown is zero, so an unset field reads Unknown.
/// </summary>
public enum TypeArea
{
	Unknown,
	City,
	Island,
	Factory,
	IceCave,
	Castle
}
