/*
 * Protection or boost pickup: the first Acquire disables its source entry and hides the figure and
 * collider, and Respawn restores them and clears acquired.
 */
using UnityEngine;

public class LevelBrickItem : LevelBrick
{
	public enum TypeItem
	{
		Protection,
		Boost
	}

	public LevelBrickItem.TypeItem type;

	public Renderer figure;

	public override void Acquire()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		base.collider.enabled = false;
		this.figure.enabled = false;
	}

	public override void Respawn()
	{
		this.acquired = false;
		base.collider.enabled = true;
		this.figure.enabled = true;
	}
}
