/*
 * Runtime builder that limits pools to one area's assets. Initialize looks up the area's detail in
 * assetMaster and makes size-1 pools for the local field and gimmick prefabs whose names that
 * detail lists, plus every non-null localPrefab entry. InitializeWithOptimizeData instead makes
 * pools for the listed ids and sizes them by their counts. Both methods end by instantiating the
 * area's background outside any pool. Lookup by id and growth of empty pools work the same way as
 * in LevelBuilderForEditor.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBuilderForGame : LevelBuilder
{
	public GameObject[] localPrefab;
	public LevelAssetMaster assetMaster;

	public GameObject[] localFields;
	public GameObject[] localGimmicks;
	public GameObject[] localBackgrounds;

	private Dictionary<string, GameObjectPool> bricks;
	private Dictionary<string, GameObjectPool> blocks;
	private LevelAssetMaster.Detail assetMasterDetail;

	public override void Initialize(TypeArea typeArea)
	{
		assetMasterDetail = assetMaster.Find(typeArea);

		blocks = new Dictionary<string, GameObjectPool>();
		foreach (var field in assetMasterDetail.field)
		{
			foreach (var prefab in localFields)
			{
				// The break keeps the first local prefab with a matching name. Names in the detail
				// that match no local prefab are skipped without notice.
				if (prefab.name == field)
				{
					var pool = CreatePool(prefab);
					pool.Initialize(1);
					blocks.Add(pool.name, pool);
					break;
				}
			}
		}

		bricks = new Dictionary<string, GameObjectPool>();
		foreach (var prefab in localPrefab)
		{
			// Empty slots in localPrefab are skipped here and in FindPrefab.
			if (prefab != null)
			{
				var pool = CreatePool(prefab);
				pool.Initialize(1);
				bricks.Add(pool.name, pool);
			}
		}
		foreach (var gimmick in assetMasterDetail.gimmick)
		{
			foreach (var prefab in localGimmicks)
			{
				if (prefab.name == gimmick)
				{
					var pool = CreatePool(prefab);
					pool.Initialize(1);
					// localPrefab pools are added before these, so a gimmick named like a
					// localPrefab entry would make Add throw.
					bricks.Add(pool.name, pool);
					break;
				}
			}
		}

		// 背景に関しては再利用しない
		CreateBackground(typeArea);
	}

	public override void InitializeWithOptimizeData(LevelData.OptimizeData[] optimizeData, TypeArea typeArea)
	{
		blocks = new Dictionary<string, GameObjectPool>();
		bricks = new Dictionary<string, GameObjectPool>();

		foreach (LevelData.OptimizeData data in optimizeData)
		{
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

		// 背景に関しては再利用しない
		CreateBackground(typeArea);
	}

	void CreateBackground(TypeArea typeArea)
	{
		// Only the first prefab whose name matches is instantiated, and none is created if no name
		// matches.
		string name = typeArea.ToText() + "_2_000_Background";
		foreach (var prefab in localBackgrounds)
		{
			if (prefab.name == name)
			{
				// The copy is placed at the scene root and is not tracked by this builder, so
				// ReleaseBlock never affects it.
				Instantiate(prefab);
				break;
			}
		}
	}

	GameObject FindPrefab(string id, bool isBlock)
	{
		if (isBlock)
		{
			foreach (var prefab in localFields)
			{
				if (prefab.name == id) return prefab;
			}
		}
		else
		{
			foreach (var prefab in localPrefab)
			{
				// localPrefab entries are checked before localGimmicks, and the first match wins.
				if (prefab != null && prefab.name == id) return prefab;
			}
			foreach (var prefab in localGimmicks)
			{
				if (prefab.name == id) return prefab;
			}
		}

		return null;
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
		if (!dictionary.ContainsKey(id))
		{
			return null;
		}

		if (dictionary[id].isEmpty)
		{
			// Growing by one only when the pool is empty lets a pool sized from the data counts
			// expand if a level needs more copies.
			dictionary[id].Resize(dictionary[id].capacity + 1);
		}

		return dictionary[id].Activate();
	}
}
