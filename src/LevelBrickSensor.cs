/*
 * Trigger that fires its target once: the first Perform marks it acquired, disables every collider
 * on its object and calls target.Perform; Respawn re-enables the colliders so it can fire again.
 */
using UnityEngine;

public class LevelBrickSensor : LevelBrick
{
	public LevelBrick target;

	public Collider[] colliders;

	private void Awake()
	{
		// Replaces the inspector array with all colliders on this object, so every one of them is
		// switched.
		this.colliders = base.GetComponents<Collider>();
	}

	public override void Perform()
	{
		if (this.acquired)
		{
			return;
		}
		this.acquired = true;
		Collider[] array = this.colliders;
		for (int i = 0; i < array.Length; i++)
		{
			Collider collider = array[i];
			collider.enabled = false;
		}
		this.target.Perform();
	}

	public override void Respawn()
	{
		Collider[] array = this.colliders;
		for (int i = 0; i < array.Length; i++)
		{
			Collider collider = array[i];
			collider.enabled = true;
		}
		this.acquired = false;
	}
}
