/// <summary>
/// Plain-text alerts; each repeats a MenuMessages string without its leading [000000] tag.
/// </summary>
public static class Messages
{
	public const string connectionError = "通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ";
	public const string lowerVersion = "アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ";
	public const string maintenance = "メンテナンス中にゃ";
	public const string sentPresent = "行動力を1つ\nプレゼントしたにゃ！";
}
