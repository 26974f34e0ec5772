/*
 * Acts a single time: the first Perform sets acquired and disables the collider so no further
 * contact reaches it, and Respawn re-arms both.
 */
using UnityEngine;

public class LevelBrickSystem : LevelBrick
{
	public enum Type
	{
		EndOfField = 0,
		Goal = 1,
		GoalFlag,
	}

	public Type type;

	public override void Perform()
	{
		if (!acquired)
		{
			acquired = true;
			collider.enabled = false;
		}
	}

	public override void Respawn()
	{
		acquired = false;
		collider.enabled = true;
	}
}
