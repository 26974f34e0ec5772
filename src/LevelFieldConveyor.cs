/*
 * A conveyor lane that carries children sideways on a row of 15 hook transforms under hookRoot,
 * spaced one unit apart. Each fixed step adds to a timer, and every 0.4 seconds the hook list
 * rotates by one. Each hook then moves one unit and the end hook wraps to the other side. The
 * leftover fraction shifts hookRoot, so motion is smooth in between. The static isActive flag
 * pauses every conveyor at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelFieldConveyor : LevelField
{
	public enum Direction
	{
		LeftToRight,
		RightToLeft,
	}

	public const int numberOfSections = 15;
	public const float speed = 2.5f;
	public const float perGrid = 0.4f;

	public Transform hookRoot;

	[SerializeField]
	private Direction direction;

	public static bool isActive = false;

	private float elapsed;
	private LinkedList<Transform> hooks;
	private Vector3 offset;

	private void Awake()
	{
		hooks = new LinkedList<Transform>();
		// left is 7, so the hooks sit at x = -7 through 7.
		int left = (numberOfSections - 1) / 2;
		for (int i = 0; i < numberOfSections; i++)
		{
			GameObject hookObj = new GameObject();
			hookObj.name = i.ToString();
			hooks.AddLast(hookObj.transform);
			hookObj.transform.parent = hookRoot;
			hookObj.transform.localPosition = Vector3.right * (i - left);
		}

		offset = Vector3.zero;
	}

	private void OnEnable()
	{
		// On the same object OnEnable follows Awake, so the hook list already exists here.
		Reset();
	}

	private void FixedUpdate()
	{
		if (!isActive)
		{
			return;
		}
		elapsed += Time.fixedDeltaTime;

		if (direction == Direction.LeftToRight)
		{
			while (elapsed > perGrid)
			{
				elapsed -= perGrid;
				Forward();
			}
			// For example, 0.5 seconds gives one step with 0.1 left over, so hookRoot sits 0.25 to
			// the right.
			offset.x = elapsed / perGrid;
		}
		else
		{
			while (elapsed > perGrid)
			{
				elapsed -= perGrid;
				Backward();
			}
			offset.x = -elapsed / perGrid;
		}

		hookRoot.transform.localPosition = offset;
	}

	public override void SetChild(GameObject child, Vector3 position)
	{
		// Hooks are checked in list order, left to right after Reset. The first whose x + 0.5 is
		// above position.x takes the child, so x = 2.3 goes to the hook at 2 and x = 2.6 to the
		// hook at 3. A position of 7.5 or more matches no hook, and the child is left as it is.
		foreach (Transform hook in hooks)
		{
			const float threshold = 0.5f;
			if (position.x < hook.localPosition.x + threshold)
			{
				child.transform.parent = hook;
				position.x = 0.0f;
				child.transform.localPosition = position;
				break;
			}
		}
	}

	public Direction GetDirection()
	{
		return direction;
	}

	private void Reset()
	{
		int left = (numberOfSections - 1) / 2;
		int i = 0;
		Vector3 pos = Vector3.zero;
		foreach (Transform hook in hooks)
		{
			pos.x = i++ - left;
			hook.localPosition = pos;
		}
	}

	private void Forward()
	{
		// The last hook moves to the front, so after Reset it sits at -7 and every other hook
		// shifts one unit right.
		Transform hook = hooks.Last.Value;
		hooks.RemoveLast();
		hooks.AddFirst(hook);
		Reset();
	}

	private void Backward()
	{
		Transform hook = hooks.First.Value;
		hooks.RemoveFirst();
		hooks.AddLast(hook);
		Reset();
	}
}
