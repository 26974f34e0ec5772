/*
 * Slides four door panels along local x between the slots -4.2, -1.4, 1.4 and 4.2, which are 2.8
 * apart. Respawn takes the layout from source.state. Place sets each panel's start slot, adds
 * small forward offsets so moving panels pass over fixed ones, and reparents all four to this
 * brick. Perform runs DoPerform for the four two-panel layouts, which move two panels together, or
 * DoPerformTriple for H___ and ___H, which slide panels one after another while chaining them as
 * children. The shared positions array is edited only in x by the coroutines, so Place's z offsets
 * are kept.
 */
using UnityEngine;
using System.Collections;

public class LevelBrickSensoredSlidingDoor : LevelBrick
{
	/// <summary>
	/// Respawn casts source.state straight to this enum, so stored states 0 to 5 map to these
	/// members in declaration order.
	/// </summary>
	public enum Type
	{
		H__H,
		_HH_,
		H_H_,
		_H_H,
		H___,
		___H
	}
	public Type type;

	/// <summary>
	/// Each slide step lasts 0.15 s, so the triple layouts take about 0.45 s in three steps.
	/// </summary>
	public const float performTime = 0.15f;

	public Transform[] doors;
	/// <summary>
	/// Holds exactly four entries, and Place indexes doors 0 to 3, so doors needs at least four
	/// elements.
	/// </summary>
	private Vector3[] positions = new Vector3[4];
	public GameObject pillar;

	public override void Respawn()
	{
		// Reading type again lets a pooled instance that is reused take on the new element's
		// layout. Stopping both coroutines keeps an unfinished slide from moving panels away from
		// the slots Place has just set.
		type = (Type)source.state;
		Place();

		StopCoroutine("DoPerform");
		StopCoroutine("DoPerformTriple");
	}

	public override void Perform()
	{
		if (type == Type.H___ || type == Type.___H) StartCoroutine("DoPerformTriple");
		else StartCoroutine("DoPerform");
	}

	void Place()
	{
		switch (type)
		{
		case Type.H__H:
			positions[0] = Vector3.right * -4.2f;
			positions[1] = Vector3.right * -1.4f + Vector3.forward * 0.2f;
			positions[2] = Vector3.right *  1.4f + Vector3.forward * 0.2f;
			positions[3] = Vector3.right *  4.2f;
			pillar.SetActive(false);
			break;

		case Type._HH_:
			positions[0] = Vector3.right * -4.2f + Vector3.forward * 0.2f;
			positions[1] = Vector3.right * -1.4f;
			positions[2] = Vector3.right *  1.4f;
			positions[3] = Vector3.right *  4.2f + Vector3.forward * 0.2f;
			pillar.SetActive(true);
			break;

		case Type.H_H_:
			positions[0] = Vector3.right * -4.2f;
			positions[1] = Vector3.right * -1.4f + Vector3.forward * 0.2f;
			positions[2] = Vector3.right *  1.4f;
			positions[3] = Vector3.right *  4.2f + Vector3.forward * 0.2f;
			pillar.SetActive(false);
			break;

		case Type._H_H:
			positions[0] = Vector3.right * -4.2f + Vector3.forward * 0.2f;
			positions[1] = Vector3.right * -1.4f;
			positions[2] = Vector3.right *  1.4f + Vector3.forward * 0.2f;
			positions[3] = Vector3.right *  4.2f;
			pillar.SetActive(false);
			break;

		// In the triple layouts, each panel sits 0.2 further forward than the one it slides over,
		// so the stacked panels do not overlap in depth.
		case Type.H___:
			positions[0] = Vector3.right * -4.2f;
			positions[1] = Vector3.right * -1.4f + Vector3.forward * 0.2f;
			positions[2] = Vector3.right *  1.4f + Vector3.forward * 0.4f;
			positions[3] = Vector3.right *  4.2f + Vector3.forward * 0.6f;
			pillar.SetActive(false);
			break;

		case Type.___H:
			positions[0] = Vector3.right * -4.2f + Vector3.forward * 0.6f;
			positions[1] = Vector3.right * -1.4f + Vector3.forward * 0.4f;
			positions[2] = Vector3.right *  1.4f + Vector3.forward * 0.2f;
			positions[3] = Vector3.right *  4.2f;
			pillar.SetActive(false);
			break;
		}

		// Reparenting to this brick undoes the chaining that DoPerformTriple leaves behind. It has
		// to come before setting localPosition so the slots are relative to the brick.
		for (int i = 0; i < 4; i++)
		{
			doors[i].parent = transform;
			doors[i].localPosition = positions[i];
		}
	}

	IEnumerator DoPerform()
	{
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);

		float elapsed = 0.0f;
		// In each case delta = elapsed / performTime, clamped to 1, shifts a panel by 2.8 (written
		// 2.7999997). For H__H at elapsed 0.075, delta is 0.5 and panel 1 is at -1.4 - 1.4 = -2.8.
		// The final writes snap panels to exact slots, because the clamped last frame leaves
		// values like -4.1999997.
		switch (type)
		{
		case Type.H__H:
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[1].x = -1.4f - 2.7999997f * delta;
				// The double minus adds the offset, so panel 2 moves right while panel 1 moves
				// left.
				positions[2].x =  1.4f - -2.7999997f * delta;

				doors[1].localPosition = positions[1];
				doors[2].localPosition = positions[2];

				yield return null;
			}
			positions[1].x = -4.2f;
			positions[2].x =  4.2f;
			doors[1].localPosition = positions[1];
			doors[2].localPosition = positions[2];
			break;

		case Type._HH_:
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[0].x = -4.2f - -2.7999997f * delta;
				positions[3].x =  4.2f - 2.7999997f * delta;

				doors[0].localPosition = positions[0];
				doors[3].localPosition = positions[3];

				yield return null;
			}
			positions[0].x = -1.4f;
			positions[3].x =  1.4f;
			doors[0].localPosition = positions[0];
			doors[3].localPosition = positions[3];
			break;

		case Type.H_H_:
			while(elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[1].x = -1.4f - 2.7999997f * delta;
				positions[3].x =  4.2f - 2.7999997f * delta;

				doors[1].localPosition = positions[1];
				doors[3].localPosition = positions[3];

				yield return null;
			}
			positions[1].x = -4.2f;
			positions[3].x =  1.4f;
			doors[1].localPosition = positions[1];
			doors[3].localPosition = positions[3];
			break;

		case Type._H_H:
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[0].x = -4.2f - -2.7999997f * delta;
				positions[2].x =  1.4f - -2.7999997f * delta;

				doors[0].localPosition = positions[0];
				doors[2].localPosition = positions[2];

				yield return null;
			}
			positions[0].x = -1.4f;
			positions[2].x =  4.2f;
			doors[0].localPosition = positions[0];
			doors[2].localPosition = positions[2];
			break;
		}
	}

	IEnumerator DoPerformTriple()
	{
		float elapsed = 0.0f;
		switch (type)
		{
		// Panel 3 slides from 4.2 to 1.4 onto panel 2 and then becomes its child. Panel 2 then
		// carries it to -1.4 and becomes panel 1's child, and panel 1 carries both to -4.2. All
		// three end stacked at the left slot.
		case Type.H___:
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);

			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[3].x = 4.2f - 2.7999997f * delta;

				doors[3].localPosition = positions[3];

				yield return null;
			}
			elapsed = 0.0f;
			// Assigning Transform.parent keeps the panel's world position, so from here panel 3
			// simply follows panel 2's movement.
			doors[3].parent = doors[2];

			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[2].x =  1.4f - 2.8f * delta;

				doors[2].localPosition = positions[2];

				yield return null;
			}
			elapsed = 0.0f;
			doors[2].parent = doors[1];

			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[1].x = -1.4f - 2.7999997f * delta;

				doors[1].localPosition = positions[1];

				yield return null;
			}
			// Only panel 1 is snapped; panels 2 and 3 are its descendants and follow it.
			positions[1].x = -4.2f;
			doors[1].localPosition = positions[1];
			break;

		// Mirror of H___: panel 0 rides on panel 1, panel 1 rides on panel 2, and the stack ends
		// at 4.2.
		case Type.___H:
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);

			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[0].x = -4.2f - -2.7999997f * delta;

				doors[0].localPosition = positions[0];

				yield return null;
			}
			elapsed = 0.0f;
			doors[0].parent = doors[1];

			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[1].x = -1.4f - -2.8f * delta;

				doors[1].localPosition = positions[1];

				yield return null;
			}
			elapsed = 0.0f;
			doors[1].parent = doors[2];

			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.slidingDoor);
			while (elapsed < performTime)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / performTime;
				if (delta > 1.0f) delta = 1.0f;

				positions[2].x = 1.4f - -2.7999997f * delta;

				doors[2].localPosition = positions[2];

				yield return null;
			}
			positions[2].x = 4.2f;
			doors[2].localPosition = positions[2];
			break;
		}
	}
}
