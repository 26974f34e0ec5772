/*
 * Gives each TypeBallSize a uniform scale factor, either as a float or a Vector3. Unlisted sizes
 * get 1.
 */
using UnityEngine;

public static class TypeBallSizeExtension
{
	/// <summary>
	/// Each component equals ToScale's factor, so the two switches must change together; for
	/// example, Medium gives (1.5, 1.5, 1.5).
	/// </summary>
	public static Vector3 ToVector3(this TypeBallSize enum_)
	{
		switch (enum_) {
			case TypeBallSize.Small: return new Vector3(1.2f, 1.2f, 1.2f);
			case TypeBallSize.Medium: return new Vector3(1.5f, 1.5f, 1.5f);
			case TypeBallSize.Large: return new Vector3(1.8f, 1.8f, 1.8f);
			default:
				return Vector3.one;
		}
	}

	public static float ToScale(this TypeBallSize enum_)
	{
		switch (enum_) {
			case TypeBallSize.Small: return 1.2f;
			case TypeBallSize.Medium: return 1.5f;
			case TypeBallSize.Large: return 1.8f;
			default:
				return 1;
		}
	}
}
