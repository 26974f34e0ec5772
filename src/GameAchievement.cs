/// <summary>
/// Holds the achievement identifier strings: five area entries, three each for special, extra,
/// chara, card and perfect, and one coin entry, 21 in all. They are compile-time constants, so
/// callers in other assemblies get the text built in and must be rebuilt when a value changes.
/// </summary>
public static class GameAchievement
{
	public const string area1 = "ACHIEVEMENT_ID_AREA1";
	public const string area2 = "ACHIEVEMENT_ID_AREA2";
	public const string area3 = "ACHIEVEMENT_ID_AREA3";
	public const string area4 = "ACHIEVEMENT_ID_AREA4";
	public const string area5 = "ACHIEVEMENT_ID_AREA5";
	public const string special1 = "ACHIEVEMENT_ID_SPECIAL1";
	public const string special2 = "ACHIEVEMENT_ID_SPECIAL2";
	public const string special3 = "ACHIEVEMENT_ID_SPECIAL3";
	public const string extra1 = "ACHIEVEMENT_ID_EXTRA1";
	public const string extra2 = "ACHIEVEMENT_ID_EXTRA2";
	public const string extra3 = "ACHIEVEMENT_ID_EXTRA3";
	public const string chara1 = "ACHIEVEMENT_ID_CHARA1";
	public const string chara2 = "ACHIEVEMENT_ID_CHARA2";
	public const string chara3 = "ACHIEVEMENT_ID_CHARA3";
	public const string card1 = "ACHIEVEMENT_ID_CARD1";
	public const string card2 = "ACHIEVEMENT_ID_CARD2";
	public const string card3 = "ACHIEVEMENT_ID_CARD3";
	/// <summary>
	/// Coin has a single entry, unlike the groups of three around it.
	/// </summary>
	public const string coin1 = "ACHIEVEMENT_ID_COIN1";
	public const string perfect1 = "ACHIEVEMENT_ID_PERFECT1";
	public const string perfect2 = "ACHIEVEMENT_ID_PERFECT2";
	public const string perfect3 = "ACHIEVEMENT_ID_PERFECT3";
}
