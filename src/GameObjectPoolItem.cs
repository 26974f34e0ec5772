/*
 * Node of a doubly linked list, where the list field also marks membership. Follow inserts the
 * node after one already in a list, and Leave unlinks it and clears its pointers. Each of them
 * throws when the node is in the wrong state.
 */
using System;
using UnityEngine;

public abstract class GameObjectPoolItem : MonoBehaviour
{
	protected GameObjectPoolList list;

	public GameObjectPoolItem prev { get; private set; }

	public GameObjectPoolItem next { get; private set; }

	public bool isLinked 
	{
		get 
		{
			return list != null;
		}
	}

	public bool isActive
	{
		get
		{
			return isLinked ? list.active : false;
		}
	}

	public bool IsBelongTo(GameObjectPool pool)
	{
		return isLinked && list.owner == pool;
	}

	public void Leave()
	{
		if (!isLinked)
			throw new Exception("Can't Leave.");

		// Unlink reads prev and next, so it must run before Forget clears them.
		Unlink();
		Forget();
	}

	public void Follow(GameObjectPoolItem item)
	{
		if (isLinked || item == null || item.list == null)
			throw new Exception("Can't Follow.");

		list = item.list;
		next = item.next;
		if (next != null)
			next.prev = this;
		item.next = this;
		prev = item;
	}

	protected void Forget()
	{
		list = null;
		prev = null;
		next = null;
	}

	protected void Unlink()
	{
		if (prev != null)
		{
			prev.next = next;
		}
		if (next != null)
		{
			next.prev = prev;
		}
	}
}
