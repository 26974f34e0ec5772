/// <summary>
/// Event kinds; Undefined at zero is what an unset field holds.
/// </summary>
public enum TypeEvent
{
	Undefined,
	NoActionPointForSpecialStage,
	CatSale
}
