/// <summary>
/// Number of strike hits one throw needs to count as a strike; this number is also added to the
/// placed-pin count.
/// </summary>
public static class BowlingStrike
{
	public static int count = 50;
}
