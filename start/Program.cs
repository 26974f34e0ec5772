// The start (placeholder until it lands).
public static class Program
{
	public static void Main (string[] args)
	{
	}
}
