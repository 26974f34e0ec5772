/*
 * List sentinel. Specialize binds it to a list once. Its public Follow accepts only a sentinel
 * with no successor, which attaches the tail to a fresh head, and Awake keeps its GameObject out
 * of saves.
 */
using System;
using UnityEngine;

public sealed class GameObjectPoolSpecialItem : GameObjectPoolItem
{
	new void Leave()
	{
		/* Prevent leaving. */
	}

	new void Follow(GameObjectPoolItem item)
	{
		/* Prevent from following. */
	}

	public void Follow(GameObjectPoolSpecialItem item)
	{
		if (item.next != null)
			throw new Exception("Can't Follow.");
		base.Follow(item);
	}

	public void Specialize(GameObjectPoolList list)
	{
		if (this.list != null || list == null)
			throw new Exception("Can't Specialize.");

		this.list = list;
	}

	void Awake()
	{
		gameObject.hideFlags = HideFlags.DontSave;
	}
}
