/*
 * Keeps reusable GameObjects in two intrusive linked lists, one active and one inactive. Resize
 * creates objects from the prefab, or empty ones, attaches an item component to each and parks it
 * inactive under the pool. Activate moves the first inactive object to the active list and
 * detaches it, and Deactivate moves it back. Initialize must run first, because it creates both
 * lists.
 */
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
	private delegate GameObject Factory();
	
	public delegate void CreateGameObjectHandler(GameObject go);

	public GameObject prefab;

	public event CreateGameObjectHandler onCreate;

	private GameObjectPoolList activeList;
	private GameObjectPoolList inactiveList;

	/// <summary>
	/// Cached total, where -1 means recount on the next read. It starts at 0, so the first Resize
	/// builds the full requested count.
	/// </summary>
	int capacity_;

	public int capacity 
	{
		get
		{
			if (capacity_ < 0)
			{
				capacity_ = activeList.CountItem() + inactiveList.CountItem();
			}
			return capacity_;
		}
	}

	public bool isEmpty 
	{
		get
		{
			return inactiveList.isEmpty;
		}
	}

	public void Initialize(int newCapacity)
	{
		if (activeList == null)
		{
			activeList = new GameObjectPoolList(this);
		}
		if (inactiveList == null)
		{
			inactiveList = new GameObjectPoolList(this);
		}
		Resize(newCapacity);
	}
	
	public bool IsAwareOf(GameObjectPoolList list)
	{
		return list == activeList;
	}
	
	public GameObject Activate()
	{
		if (inactiveList.isEmpty)
		{
			// Returns null instead of growing the pool.
			return null;
		}
		
		GameObjectPoolItem item = inactiveList.first;
		item.Leave();
		activeList.AddLast(item);
		
		item.transform.parent = null;
		item.gameObject.SetActive(true);
		item.gameObject.hideFlags = HideFlags.None;
		
		return item.gameObject;
	}

	public static void Deactivate(GameObject go)
	{
		GameObjectPoolAttachableItem item = go.GetComponent<GameObjectPoolAttachableItem>();
		if (item != null && item.owner != null)
		{
			item.owner.Deactivate(item);
		}
	}
	
	public void DeactivateAll()
	{
		while (!activeList.isEmpty)
		{
			GameObjectPoolItem item = activeList.first;
			item.Leave();
			AddToFree(item);
		}
	}

	public static void DeactivateChildren(GameObject go)
	{
		GameObjectPoolAttachableItem[] items = go.GetComponentsInChildren<GameObjectPoolAttachableItem>();
		foreach(GameObjectPoolAttachableItem item in items)
		{
			if (item.owner != null)
			{
				item.owner.Deactivate(item);
			}
		}
	}

	public void Resize(int newCapacity)
	{
		int cur = capacity;
		if (newCapacity < cur)
		{
			// Shrinking destroys only inactive objects, taken from the tail, so the pool can stay
			// above newCapacity while objects are in use. Leave runs first, so the item's
			// OnDestroy finds it unlinked.
			for ( ; newCapacity < cur; --cur)
			{
				GameObjectPoolItem item = inactiveList.last;
				if (item == null)
					break;
				item.Leave();
				Destroy(item.gameObject);
			}
		}
		else
		{
			Factory factory;
			if (prefab == null)
			{
				factory = CreateNew;
			}
			else
			{
				factory = CreateFromPrefab;
			}

			for ( ; newCapacity > cur; ++cur)
			{
				GameObject go = factory();
				if (go == null)
					break;

				GameObjectPoolItem item = go.AddComponent<GameObjectPoolAttachableItem>();
				AddToFree(item);
				
				// Fires after the object has been parked, so handlers see it inactive under the
				// pool.
				if (onCreate != null)
				{
					onCreate(go);
				}
			}
		}
		
		MarkAsDirty();
	}

	public void MarkAsDirty()
	{
		capacity_ = -1;
	}

	void Destroy()
	{
		activeList.Clear();
		inactiveList.Clear();
	}

	void Deactivate(GameObjectPoolAttachableItem item)
	{
		// Items already inactive are left alone.
		if (item.isActive)
		{
			item.Leave();
			AddToFree(item);
		}
	}

	void AddToFree(GameObjectPoolItem item)
	{
		inactiveList.AddLast(item);
		
		item.transform.parent = this.transform;
		item.gameObject.SetActive(false);
		item.gameObject.hideFlags = HideFlags.DontSave;
	}

	GameObject CreateNew()
	{
		return new GameObject();
	}

	GameObject CreateFromPrefab()
	{
		return Instantiate(prefab) as GameObject;
	}
}
