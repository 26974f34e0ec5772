/// <summary>
/// Four ball colors numbered 0 to 3; Blue is the default.
/// </summary>
public enum TypeBallColor
{
	Blue,
	Green,
	Yellow,
	Red,
}
