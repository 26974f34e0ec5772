/*
 * Editor builder that draws prefabs from inspector arrays. Initialize makes one pool of size 1 for
 * every field, pin and gimmick prefab. InitializeWithOptimizeData makes pools only for the listed
 * ids and sizes them by their counts. Blocks and bricks are kept in separate dictionaries keyed by
 * prefab name, and CreateInstance grows an empty pool by one before activating an instance from
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBuilderForEditor : LevelBuilder
{
	[System.Serializable]
	public class Prefabs
	{
		public GameObject[] fields;
		public GameObject[] gimmicks;
		public GameObject[] pins;
	}

	public Prefabs prefabs;
	private Dictionary<string, GameObjectPool> bricks;
	private Dictionary<string, GameObjectPool> blocks;

	public override void Initialize(TypeArea typeArea)
	{
		blocks = new Dictionary<string, GameObjectPool>();
		foreach (var prefab in prefabs.fields)
		{
			var pool = CreatePool(prefab);
			pool.Initialize(1);
			// Dictionary.Add throws on a duplicate key, so field names must be unique, and pin and
			// gimmick names must be unique across both arrays.
			blocks.Add(pool.name, pool);
		}

		bricks = new Dictionary<string, GameObjectPool>();
		foreach (var prefab in prefabs.pins)
		{
			var pool = CreatePool(prefab);
			pool.Initialize(1);
			bricks.Add(pool.name, pool);
		}
		foreach (var prefab in prefabs.gimmicks)
		{
			var pool = CreatePool(prefab);
			pool.Initialize(1);
			bricks.Add(pool.name, pool);
		}
	}

	public override void InitializeWithOptimizeData(LevelData.OptimizeData[] optimizeData, TypeArea typeArea)
	{
		blocks = new Dictionary<string, GameObjectPool>();
		bricks = new Dictionary<string, GameObjectPool>();

		foreach (LevelData.OptimizeData data in optimizeData)
		{
			// Brick prefabs are searched first, so an id that names both a brick and a field
			// always gets a brick pool. Ids found in neither list get no pool.
			bool isBlock = false;
			GameObject prefab = FindPrefab(data.id, isBlock);
			if (prefab == null)
			{
				isBlock = true;
				prefab = FindPrefab(data.id, isBlock);
			}

			if (prefab != null)
			{
				var pool = CreatePool(prefab);
				pool.Initialize(data.count);
				if (isBlock)
				{
					blocks.Add(pool.name, pool);
				}
				else
				{
					bricks.Add(pool.name, pool);
				}
			}
		}
	}

	protected override GameObject CreateBlockInstance(string id)
	{
		return CreateInstance(id, blocks);
	}

	protected override GameObject CreateBrickInstance(string id)
	{
		return CreateInstance(id, bricks);
	}

	GameObject CreateInstance(string id, Dictionary<string, GameObjectPool> dictionary)
	{
		// An id without a pool returns null rather than throwing.
		if (!dictionary.ContainsKey(id))
		{
			return null;
		}

		if (dictionary[id].isEmpty)
		{
			// If a pool of capacity 1 has its only instance in use, it is resized to 2 and
			// Activate hands out the new instance.
			dictionary[id].Resize(dictionary[id].capacity + 1);
		}

		return dictionary[id].Activate();
	}

	GameObject FindPrefab(string id, bool isBlock)
	{
		if (isBlock)
		{
			foreach (var prefab in prefabs.fields)
			{
				if (prefab.name == id) return prefab;
			}
		}
		else
		{
			// Gimmicks are checked before pins, and the first name match wins.
			foreach (var prefab in prefabs.gimmicks)
			{
				if (prefab.name == id) return prefab;
			}
			foreach (var prefab in prefabs.pins)
			{
				if (prefab.name == id) return prefab;
			}
		}

		return null;
	}
}
