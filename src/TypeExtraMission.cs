/// <summary>
/// Extra mission kinds; Unknown is zero and nine others follow.
/// </summary>
public enum TypeExtraMission
{
	Unknown,
	DestroyBox,
	DontDestroyBox,
	DontDestroySnowman,
	Accelerate,
	JumpOverHeavy,
	CatchTheBus,
	Penetration,
	Infiltration,
	NoItems
}
