/// <summary>
/// Thirteen bowling phases, numbered 0 to 12 in declaration order.
/// </summary>
public enum BowlingSequence
{
	Start,
	Load,
	Beginning,
	Entry,
	Selected,
	Launch,
	Running,
	Retire,
	Goal,
	Finish,
	Result,
	Extra,
	End
}
