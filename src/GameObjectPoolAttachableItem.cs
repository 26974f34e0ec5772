/*
 * Finds its pool through its list. If destroyed while still linked, it marks the pool's count
 * stale and unlinks itself.
 */
using UnityEngine;

public sealed class GameObjectPoolAttachableItem : GameObjectPoolItem
{
	public GameObjectPool owner 
	{
		get 
		{
			return list == null ? null : list.owner;
		}
	}

	void OnDestroy()
	{
		if (isLinked) Destroy();
	}

	void Destroy()
	{
		if (isLinked)
		{
			owner.MarkAsDirty();
		}
		Leave();
	}
}
