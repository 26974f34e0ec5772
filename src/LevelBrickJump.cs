/*
 * Jump or leap ramp: every Contact disables both its own collider and the slope collider, and
 * Respawn re-enables both and clears acquired.
 */
using System;
using UnityEngine;

public class LevelBrickJump : LevelBrick
{
	public enum Type
	{
		Jump,
		Leap
	}

	public LevelBrickJump.Type type;

	public Collider slope;

	public override void Contact()
	{
		this.acquired = true;
		base.collider.enabled = false;
		this.slope.enabled = false;
	}

	public override void Respawn()
	{
		this.acquired = false;
		base.collider.enabled = true;
		this.slope.enabled = true;
	}
}
