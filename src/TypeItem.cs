/// <summary>
/// Item kinds numbered 0 to 4, with Undefined as the zero default.
/// </summary>
public enum TypeItem
{
	Undefined,
	NekoCoin,
	ActionPoint,
	GoldTuna,
	Cat
}
