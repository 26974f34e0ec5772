/*
 * Base builder that turns level data into scene objects. CreateBlock gets a block instance by id,
 * then for each enabled element gets a brick instance and places it under the block, through the
 * block's LevelField when it has one. It scales the brick, passes the element to every LevelBrick
 * in it and respawns those bricks, then sets up horizontal movement. Subclasses supply instances
 * by overriding CreateBlockInstance and CreateBrickInstance, which return null here, and must fill
 * their pools through Initialize or InitializeWithOptimizeData before building.
 */
using UnityEngine;

public class LevelBuilder : SingletonMonoBehaviour<LevelBuilder>
{
	public GameObject CreateRoot()
	{
		GameObject root = new GameObject();
		root.transform.Identify();
		root.name = "LevelRoot";

		return root;
	}

	public LevelBlock CreateBlock(LevelData.Detail detail)
	{
		GameObject block = CreateBlockInstance(detail.id);
		LevelBlock levelBlock = block.GetComponent<LevelBlock>();
		// A block prefab without a LevelBlock gets one added, so the caller always receives a
		// LevelBlock to release later.
		if (levelBlock == null)
		{
			levelBlock = block.AddComponent<LevelBlock>();
		}
		LevelField levelField = block.GetComponent<LevelField>();

		if (detail.elements != null && detail.elements.Length > 0)
		{
			foreach (var element in detail.elements)
			{
				if (!element.enabled) continue;

				var brick = CreateBrickInstance(element.id);

				if (levelField != null)
				{
					levelField.SetChild(brick, element.position);
				}
				else
				{
					brick.transform.parent = block.transform;
					brick.transform.localPosition = element.position;
				}

				if (element.isLarge)
				{
					brick.transform.localScale = Vector3.one * 2.0f;
				}
				else
				{
					brick.transform.localScale = Vector3.one;
				}

				// This also finds LevelBrick components on child objects. source is assigned
				// before Respawn because Respawn implementations read source.state.
				var levelBricks = brick.GetComponentsInChildren<LevelBrick>();
				foreach (var levelBrick in levelBricks)
				{
					levelBrick.source = element;
					levelBrick.Respawn();
				}

				// For an offset of -3, secondaryPosition is three units left of primaryPosition,
				// time is 3 and SetDirection gets true. Bricks without a LevelMoveObject ignore
				// the offset.
				if (element.horizontalOffset != 0)
				{
					var levelMoveObject = brick.GetComponent<LevelMoveObject>();
					if (levelMoveObject != null)
					{
						levelMoveObject.primaryPosition = brick.transform.localPosition;
						levelMoveObject.secondaryPosition = levelMoveObject.primaryPosition + Vector3.right * (float)element.horizontalOffset;
						levelMoveObject.time = Mathf.Abs(element.horizontalOffset * 1.0f);
						levelMoveObject.SetDirection(element.horizontalOffset < 0);
						if (levelMoveObject.performOnStart) levelMoveObject.Perform();
					}
				}
			}
		}

		return levelBlock;
	}

	public void ReleaseBlock(LevelBlock block)
	{
		block.Discard();
	}

	public virtual void Initialize(TypeArea typeArea) { }
	public virtual void InitializeWithOptimizeData(LevelData.OptimizeData[] optimizeData, TypeArea typeArea) { }

	protected virtual GameObject CreateBlockInstance(string id)
	{
		return null;
	}

	protected virtual GameObject CreateBrickInstance(string id)
	{
		return null;
	}

	protected GameObjectPool CreatePool(GameObject prefab)
	{
		GameObject pool = new GameObject();
		pool.transform.parent = transform;
		GameObjectPool poolComponent = pool.AddComponent<GameObjectPool>();
		// Setting a component's name renames its GameObject, so the pool's name equals the prefab
		// name, which subclasses use as the dictionary key.
		poolComponent.name = prefab.name;
		poolComponent.prefab = prefab;
		return poolComponent;
	}
}
