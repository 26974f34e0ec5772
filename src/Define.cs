/// <summary>
/// Compile-time caps for stages, characters, money, gems, action points and selectable characters.
/// </summary>
public static class Define
{
	public const int stageMax = 60;			// 最大面数
	public const int characterMax = 15;		// 最大キャラ数
	public const int moneyMax = 999999;		// 所持金最大値
	public const int gemMax = 999;
	public const int actionPointMax = 6;	// 最大行動力
	public const int selectedCharacterMax = 3; // セレクトできる最大数
}
