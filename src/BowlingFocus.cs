/*
 * Tracks a stack of focused objects, with the most recent push taken as current.
 */
using System.Collections.Generic;
using UnityEngine;

public class BowlingFocus {
	Stack<GameObject> stack;

	public BowlingFocus() {
		stack = new Stack<GameObject>();
	}

	public void Push(GameObject go) {
		// Null is never pushed, so current returns null only when the stack is empty.
		if (go != null) {
			stack.Push(go);
		}
	}

	public void Pop() {
		// Stack.Pop throws InvalidOperationException when the stack is empty.
		stack.Pop();
	}

	public GameObject current {
		get {
			return stack.Count > 0 ? stack.Peek() : null;
		}
	}
}
