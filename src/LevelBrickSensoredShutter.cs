/*
 * Runs a timed shutter hazard. Perform starts a five-step countdown coroutine; each step plays an
 * alert sound and advances the signal. At the end it marks the shutter closed and starts the drop
 * animation. PassThrough lets the ball through only while the shutter is not closed, and it halts
 * the siren, the countdown and the collider. Respawn restores the open state and door position and
 * stops both coroutines by name, so the strings passed to StartCoroutine and StopCoroutine must
 * keep matching the method names.
 */
using UnityEngine;
using System.Collections;

public class LevelBrickSensoredShutter : LevelBrick
{
	public const float sensorDistance = 150.0f;
	public const float assumedSpeed = 42.5f;
	/// <summary>
	/// 150 / 42.5 / 5 is about 0.706 s per step, so the five waits in DoPerform total about 3.53 s,
	/// the time to travel sensorDistance at assumedSpeed.
	/// </summary>
	public const float sectionTime = sensorDistance / assumedSpeed / 5.0f;

	public Vector3 initialDoorPosition;
	public AnimationCurve doorAnimationCurve;

	public GameObject door;
	public LevelShutterSignal signal;

	private Vector3 doorPosition;
	private bool closed;

	public override void Perform()
	{
		StartCoroutine("DoPerform");
	}

	public override void Respawn()
	{
		collider.enabled = true;
		closed = false;
		door.transform.localPosition = initialDoorPosition;
		StopCoroutine("DoPerform");
		StopCoroutine("DoDropShutter");
		signal.Initialize();
	}

	public bool PassThrough()
	{
		// Once the countdown has finished, the ball is refused and nothing else is changed.
		if (closed) return false;

		SingletonMonoBehaviour<FactorySirenAnimator>.Instance.Stop(this);
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterPass);
		collider.enabled = false;
		// Stopping the countdown here keeps it from ever reaching closed = true, so a ball that
		// passed in time cannot trigger the drop.
		StopCoroutine("DoPerform");

		return true;
	}

	IEnumerator DoPerform()
	{
		SingletonMonoBehaviour<FactorySirenAnimator>.Instance.Play(this);
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterAlert);

		signal.Kick();
		yield return new WaitForSeconds(sectionTime);

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterAlert);
		signal.Next();
		yield return new WaitForSeconds(sectionTime);

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterAlert);
		signal.Next();
		yield return new WaitForSeconds(sectionTime);

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterAlert);
		signal.Next();
		yield return new WaitForSeconds(sectionTime);

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterAlert);
		signal.Next();
		yield return new WaitForSeconds(sectionTime);

		closed = true;
		signal.Alert();
		StartCoroutine("DoDropShutter");

		SingletonMonoBehaviour<FactorySirenAnimator>.Instance.Stop(this);
	}

	IEnumerator DoDropShutter()
	{
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.shutterClose);
		// Over 0.1 s the door moves from initialDoorPosition toward zero by a factor of (1 - curve
		// value); a curve value of 0.5 puts it at half the starting offset. The snap to zero after
		// the loop makes the end position exact whatever the curve returns at its last sample.
		doorPosition = initialDoorPosition;
		float elapsed = 0.0f;
		while (elapsed < 0.1f)
		{
			elapsed += Time.deltaTime;
			float delta = doorAnimationCurve.Evaluate(elapsed / 0.1f);
			doorPosition = initialDoorPosition * (1.0f - delta);
			door.transform.localPosition = doorPosition;
			yield return null;
		}
		doorPosition = Vector3.zero;
		door.transform.localPosition = doorPosition;
		yield return null;
	}
}
