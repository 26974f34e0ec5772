/// <summary>
/// Perk kinds 0 to 7; None is zero, the default for an unset field.
/// </summary>
public enum TypePerk
{
	None,
	HighManeuver,
	DontFlowInTheWind,
	DieHard,
	DontSlipOnIce,
	CaptureTheBigCat,
	CardAppearAnytime,
	Slowly
}
