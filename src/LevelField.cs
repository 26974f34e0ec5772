/*
 * Base for special lane surfaces. SetChild puts a child beside the field, under the field's own
 * parent, at the given local position.
 */
using UnityEngine;

public class LevelField : MonoBehaviour
{
	public enum Type
	{
		Conveyor,
	}

	public Type type;

	public virtual void SetChild(GameObject child, Vector3 position)
	{
		child.transform.parent = transform.parent;
		child.transform.localPosition = position;
	}
}
