/*
 * Shows one veil sprite for nested requests: each Show pushes its depth, and Hide pops it,
 * restoring the previous depth or hiding the veil when none remain. Extra Hides are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class BowlingScreenVeil : SingletonMonoBehaviour<BowlingScreenVeil>
{
	public UISprite sprite;

	private Stack<int> stack_ = new Stack<int>();

	public void Show(int depth = 300)
	{
		this.stack_.Push(depth);
		this.sprite.depth = depth;
		this.sprite.gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (this.stack_.Count > 0)
		{
			this.stack_.Pop();
			if (this.stack_.Count > 0)
			{
				this.sprite.depth = this.stack_.Peek();
			}
			else
			{
				this.sprite.gameObject.SetActive(false);
			}
		}
	}
}
