/*
 * Breakable box: the first Contact disables its source entry, hides the renderer and collider and
 * plays the effect, while later contacts return early; Respawn restores everything and stops the
 * effect.
 */
using UnityEngine;

public class LevelBrickBox : LevelBrick
{
	public TypeBoxMaterial type;

	public ParticleSystem effect;

	public override void Contact()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		base.renderer.enabled = false;
		base.collider.enabled = false;
		this.effect.Play();
	}

	public override void Respawn()
	{
		this.acquired = false;
		base.renderer.enabled = true;
		base.collider.enabled = true;
		this.effect.Stop();
	}
}
