/*
 * Animates a siren by scrolling the texture offset of its shared material while at least one
 * sensored shutter is active. Play and Stop keep a list of active shutters: the first Play
 * switches x to the second half of the texture and starts scrolling, and the Stop that empties the
 * list resets x and halts. OnDestroy zeroes the offset because the shared material keeps its
 * values beyond this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FactorySirenAnimator : SingletonMonoBehaviour<FactorySirenAnimator>
{
	private Vector2 offset;

	private bool isOperate;

	private List<LevelBrickSensoredShutter> list;

	private void Start()
	{
		this.offset = Vector2.zero;
		this.list = new List<LevelBrickSensoredShutter>();
	}

	private void OnDestroy()
	{
		base.renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
	}

	public void Play(LevelBrickSensoredShutter shutter)
	{
		// Each shutter is listed once, so repeated Play calls from the same shutter need only one
		// Stop.
		if (!this.list.Contains(shutter))
		{
			if (this.list.Count == 0)
			{
				this.Perform(true);
			}
			this.list.Add(shutter);
		}
	}

	public void Stop(LevelBrickSensoredShutter shutter)
	{
		// Perform(false) runs whenever the list ends up empty, even if the shutter was not in it.
		this.list.Remove(shutter);
		if (this.list.Count == 0)
		{
			this.Perform(false);
		}
	}

	private void Perform(bool flag)
	{
		// x selects which half of the texture is shown: 0.5 while on and 0 while off.
		this.offset.x = ((!flag) ? 0f : 0.5f);
		this.isOperate = flag;
	}

	private void Update()
	{
		if (this.isOperate)
		{
			// Scrolls 3 texture lengths per second, wrapped into 0..1; y of 0.98 plus 0.05 becomes
			// 0.03.
			this.offset.y += Time.deltaTime * 3f;
			while (this.offset.y > 1f)
			{
				this.offset.y -= 1f;
			}
		}
		base.renderer.sharedMaterial.SetTextureOffset("_MainTex", this.offset);
	}
}
