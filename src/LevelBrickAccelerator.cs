/*
 * Fires once: the first Contact marks it acquired and disables its collider until Respawn.
 */
using UnityEngine;

public class LevelBrickAccelerator : LevelBrick
{
	public override void Contact()
	{
		if (this.acquired)
		{
			return;
		}
		this.acquired = true;
		base.collider.enabled = false;
	}
}
