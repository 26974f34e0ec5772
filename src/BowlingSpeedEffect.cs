/*
 * Plays a speed effect on the ball. Perform(true) starts the primary particles; while the effect
 * runs, Update starts the secondary particles when the ball lands and stops them when it leaves
 * the ground. Perform(false) stops all of them.
 */
using UnityEngine;

public class BowlingSpeedEffect : MonoBehaviour
{
	public ParticleSystem primary;

	public ParticleSystem[] secondary;

	private bool isPlaying;

	private bool grounded;

	private void Update()
	{
		if (this.isPlaying)
		{
			if (SingletonMonoBehaviour<BowlingManager>.Instance.ball.isGrounded)
			{
				if (!this.grounded)
				{
					this.grounded = true;
					ParticleSystem[] array = this.secondary;
					for (int i = 0; i < array.Length; i++)
					{
						ParticleSystem particleSystem = array[i];
						particleSystem.Play();
					}
				}
			}
			else if (this.grounded)
			{
				this.grounded = false;
				ParticleSystem[] array = this.secondary;
				for (int i = 0; i < array.Length; i++)
				{
					ParticleSystem particleSystem = array[i];
					particleSystem.Stop();
				}
			}
		}
	}

	public void Perform(bool flag)
	{
		this.isPlaying = flag;
		if (flag)
		{
			// Cleared so the secondary particles start on the first grounded frame.
			this.grounded = false;
			this.primary.Play();
		}
		else
		{
			this.primary.Stop();
			ParticleSystem[] array = this.secondary;
			for (int i = 0; i < array.Length; i++)
			{
				ParticleSystem particleSystem = array[i];
				particleSystem.Stop();
			}
		}
	}
}
