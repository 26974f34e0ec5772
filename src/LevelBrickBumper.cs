/*
 * Bumper that replays its body animation on every Contact and stops it on Respawn; radius casts
 * the collider, so a collider of any other type than SphereCollider throws.
 */
using UnityEngine;

public class LevelBrickBumper : LevelBrick
{
	public GameObject body;

	public float radius
	{
		get
		{
			SphereCollider sphereCollider = (SphereCollider)base.collider;
			return sphereCollider.radius;
		}
	}

	public override void Contact()
	{
		this.body.animation.Play();
	}

	public override void Respawn()
	{
		this.body.animation.Stop();
	}
}
