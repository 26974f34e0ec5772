/*
 * Bonus pin whose figure, collider and particle systems are switched together by Activate. Acquire
 * runs once, switching them off and creating the UI icon through Acquired; Respawn switches them
 * back on and clears acquired.
 */
using UnityEngine;

public class LevelBrickPinBonus : LevelBrickPin
{
	public ParticleSystem[] particles;

	public Renderer figure;

	public override void Acquire()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		this.Activate(false);
		this.Acquired();
	}

	public override void Respawn()
	{
		this.Activate(true);
		this.acquired = false;
	}

	private void Activate(bool flag)
	{
		if (flag)
		{
			this.figure.enabled = true;
			base.collider.enabled = true;
			ParticleSystem[] array = this.particles;
			for (int i = 0; i < array.Length; i++)
			{
				ParticleSystem particleSystem = array[i];
				particleSystem.Play();
			}
		}
		else
		{
			this.figure.enabled = false;
			base.collider.enabled = false;
			ParticleSystem[] array2 = this.particles;
			for (int j = 0; j < array2.Length; j++)
			{
				ParticleSystem particleSystem2 = array2[j];
				particleSystem2.Stop();
			}
		}
	}
}
