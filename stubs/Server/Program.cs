// The game-server stand-in (placeholder until it lands).
public static class Program
{
	public static void Main (string[] args)
	{
	}
}
