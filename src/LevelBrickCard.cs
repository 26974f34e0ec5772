/*
 * Card pickup present only when the manager's fortune flag is set at Respawn; otherwise it stays
 * hidden and cannot be hit. Acquire runs once, disabling the source entry, hiding the figure and
 * turning off the collider.
 */
using UnityEngine;

public class LevelBrickCard : LevelBrick
{
	public GameObject figure;

	public override void Acquire()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		this.figure.renderer.enabled = false;
		base.collider.enabled = false;
		this.Acquired();
	}

	public override void Respawn()
	{
		if (SingletonMonoBehaviour<BowlingManager>.Instance.fortune)
		{
			this.acquired = false;
			this.figure.renderer.enabled = true;
			base.collider.enabled = true;
		}
		else
		{
			// In this branch acquired keeps its previous value.
			this.figure.renderer.enabled = false;
			base.collider.enabled = false;
		}
	}

	public void Acquired()
	{
	}
}
