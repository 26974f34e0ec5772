/// <summary>
/// Doubly linked list bounded by two sentinel items, each on its own new GameObject, so the ends
/// never need null checks. The head is bound with Specialize and the tail follows it. first, last
/// and isEmpty look past the sentinels, and CountItem walks the chain on every call. Join moves all
/// items in order onto another list, and Clear unlinks them without destroying them; both mark the
/// owner's capacity stale. active is true only for the pool's active list.
/// </summary>
public sealed class GameObjectPoolList
{
	public readonly GameObjectPool owner;
	
	GameObjectPoolSpecialItem head;
	GameObjectPoolSpecialItem tail;

	public GameObjectPoolList(GameObjectPool pool)
	{
		owner = pool;
		
		head = new UnityEngine.GameObject().AddComponent<GameObjectPoolSpecialItem>();
		head.Specialize(this);

		tail = new UnityEngine.GameObject().AddComponent<GameObjectPoolSpecialItem>();
		tail.Follow(head);
	}


	public bool active 
	{
		get 
		{
			return owner == null ? false : owner.IsAwareOf(this);
		}
	}

	public GameObjectPoolItem first 
	{
		get 
		{
			return head.next == tail ? null : head.next;
		}
	}

	public GameObjectPoolItem last 
	{
		get 
		{
			return tail.prev == head ? null : tail.prev;
		}
	}

	public GameObjectPoolItem end 
	{
		get
        {
            return tail;
        }
    }

	public GameObjectPoolItem begin
    {
		get
        {
            return head;
        }
    }

	public bool isEmpty
	{
		get
		{
			return head.next == tail;
		}
	}

	public void Join(GameObjectPoolList list)
	{
		while (head.next != tail)
		{
			GameObjectPoolItem item = head.next;
			item.Leave();
			list.AddLast(item);
		}
		owner.MarkAsDirty();
	}

	public void AddFirst(GameObjectPoolItem item)
	{
		item.Follow(head);
	}

	public void AddLast(GameObjectPoolItem item)
	{
		item.Follow(tail.prev);
	}
	
	public void RemoveFirst()
	{
		if (first != null)
		{
			first.Leave();
		}
	}
	
	public void RemoveLast()
	{
		if (last != null)
		{
			last.Leave();
		}
	}

	public void Clear()
	{
		while (head.next != tail)
		{
			head.next.Leave();
		}
		owner.MarkAsDirty();
	}
	
	public int CountItem()
	{
		int count = 0;
		for (GameObjectPoolItem item = head.next; item != tail; item = item.next)
		{
			++count;
		}

		return count;
	}
}
