/// <summary>
/// Small, Medium and Large numbered 0 to 2; unset values read Small.
/// </summary>
public enum TypeBallSize
{
	Small,
	Medium,
	Large
}
