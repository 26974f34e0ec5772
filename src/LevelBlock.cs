/*
 * Tears down a block by stopping every active LevelMoveObject beneath it before passing the block
 * to GameObjectPool.DeactivateChildren.
 */
using UnityEngine;

public class LevelBlock : MonoBehaviour
{
	public void Discard()
	{
		LevelMoveObject[] componentsInChildren = base.GetComponentsInChildren<LevelMoveObject>();
		LevelMoveObject[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++)
		{
			LevelMoveObject levelMoveObject = array[i];
			levelMoveObject.Stop();
		}
		GameObjectPool.DeactivateChildren(base.gameObject);
	}
}
