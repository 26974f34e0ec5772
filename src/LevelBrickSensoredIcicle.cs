/*
 * Icicle box that falls when triggered: Perform starts DoFall once while the source state is 0,
 * lowering the tip and rescaling the crack along two curves over half a second. Contact breaks it
 * the way a box breaks. The fallen state lives on the source, so Respawn puts a fallen icicle in
 * its end pose and an untriggered one in its initial pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelBrickSensoredIcicle : LevelBrickBox
{
	public GameObject tip;

	public GameObject crack;

	public Vector3 initialPosition;

	public Vector3 initialScale;

	public AnimationCurve tipFallAnimationCurve;

	public AnimationCurve crackScaleAnimationCurve;

	public override void Contact()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		base.collider.enabled = false;
		this.tip.renderer.enabled = false;
		this.crack.renderer.enabled = false;
		this.effect.Play();
	}

	public override void Perform()
	{
		// The state is set before the coroutine starts, so repeated triggers do not restart the
		// fall.
		if (this.source.state == 0)
		{
			this.source.state = 1;
			base.StartCoroutine("DoFall");
		}
	}

	public override void Respawn()
	{
		this.acquired = false;
		base.collider.enabled = true;
		this.tip.renderer.enabled = true;
		this.crack.renderer.enabled = true;
		this.effect.Stop();
		// Stopping by name works because Perform starts DoFall by name; a fall in progress is cut
		// off before the pose is reset.
		base.StopCoroutine("DoFall");
		if (this.source.state == 0)
		{
			this.tip.transform.localPosition = this.initialPosition;
			this.crack.transform.localScale = this.initialScale;
		}
		else
		{
			this.tip.transform.localPosition = Vector3.zero;
			this.crack.transform.localScale = Vector3.one;
		}
	}

	private IEnumerator DoFall()
	{
		Vector3 position = this.initialPosition;
		Vector3 scale = this.initialScale;
		float elapsed = 0f;
		while (elapsed < 0.5f)
		{
			elapsed += Time.deltaTime;
			// elapsed can pass 0.5 on the last frame, so delta can exceed 1; the exact end pose is
			// set after the loop.
			float delta = elapsed / 0.5f;
			// The tip moves from initialPosition toward the origin as the curve rises: with
			// initialPosition (0, 4, 0) and a curve value of 0.25 it sits at (0, 3, 0).
			position = this.initialPosition * (1f - this.tipFallAnimationCurve.Evaluate(delta));
			// The crack scale moves from initialScale toward one: with initialScale (2, 2, 2) and
			// a curve value of 0.5 it becomes (1.5, 1.5, 1.5).
			scale = this.initialScale - (this.initialScale - Vector3.one) * this.crackScaleAnimationCurve.Evaluate(delta);
			this.tip.transform.localPosition = position;
			this.crack.transform.localScale = scale;
			yield return null;
		}
		position = Vector3.zero;
		this.tip.transform.localPosition = position;
		scale = Vector3.one;
		this.crack.transform.localScale = scale;
		yield return null;
		yield break;
	}
}
