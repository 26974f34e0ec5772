/// <summary>
/// Message kinds numbered 0 to 5; Undefined is the zero default.
/// </summary>
public enum TypeMessage
{
	Undefined,
	Present,
	News,
	GameUserItem,
	FacebookUserItem,
	UseFree,
}
