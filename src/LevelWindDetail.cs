/*
 * Gives a fixed-size sideways wind force whose sign follows the direction: East gives -3.2 and
 * West gives +3.2.
 */
using UnityEngine;

public class LevelWindDetail : MonoBehaviour
{
	public enum Direction
	{
		East,
		West,
	}

	public const float defaultWindForce = 3.2f;

	public Direction direction;

	public float windForce
	{
		get { return direction == Direction.East ? -defaultWindForce : defaultWindForce; }
	}
}
