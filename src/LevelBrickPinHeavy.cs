/*
 * Heavy pin with two outcomes: Contact plays the hit animation and turns off both colliders and
 * the signboard while leaving the figure visible, whereas Acquire hides the figure and creates the
 * UI icon. Contact sets acquired without disabling the source, so a later Acquire returns early.
 * Respawn restores everything and restarts the idle animation.
 */
using UnityEngine;

public class LevelBrickPinHeavy : LevelBrickPin
{
	public GameObject figure;

	public GameObject signboard;

	public Collider flag;

	public override void Contact()
	{
		base.collider.enabled = false;
		this.flag.enabled = false;
		this.acquired = true;
		this.figure.animation.Play("Common_1_150_Mucchiri_Hit");
		this.signboard.SetActive(false);
	}

	public override void Acquire()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		this.figure.renderer.enabled = false;
		this.Acquired();
		base.collider.enabled = false;
		this.flag.enabled = false;
		this.signboard.SetActive(false);
	}

	public override void Respawn()
	{
		this.acquired = false;
		this.figure.renderer.enabled = true;
		base.collider.enabled = true;
		this.flag.enabled = true;
		this.signboard.SetActive(true);
		this.figure.animation.Play("Common_1_150_Mucchiri_Idle");
	}
}
