using UnityEngine;

/// <summary>
/// Vector2 extensions 
/// </summary>
internal static class Vector2Extensions
{
	/// <summary>
	/// z defaults to 0.
	/// </summary>
	public static Vector3 ToVector3(this Vector2 v, float z = 0)
	{
		return new Vector3(v.x, v.y, z);
	}
}
