/*
 * Moves an object in a straight line between two local positions over time seconds: once, back and
 * forth, or restarting from the start. Perform starts a run from primaryPosition to
 * secondaryPosition. Each fixed step advances the run while both its own flag and the static
 * isActive are set. Back-and-forth moves also turn the related transforms to face the new
 * direction.
 */
using UnityEngine;

public class LevelMoveObject : MonoBehaviour
{
	/// <summary>
	/// 移動
	/// </summary>
	public static bool isActive = false;

	public TypeMove typeMove;
	public bool performOnStart;
	public Vector3 primaryPosition;
	public Vector3 secondaryPosition;
	public float time;
	public Transform[] relativeTransform;

	private bool move;
	private float elapsed;

	public bool isReverse { get; private set; }
	public Vector3 from { get; private set; }
	public Vector3 to { get; private set; }

	private void FixedUpdate()
	{
		if (!move || !isActive)
		{
			return;
		}

		elapsed += Time.fixedDeltaTime;

		// With time 0, the ratio is infinite after the first step, so the object jumps straight to
		// its target.
		float t = elapsed / time;
		if (t < 1.0f)
		{
			// This is linear interpolation: t = 0.25 puts the object a quarter of the way from
			// from to to.
			transform.localPosition = from - (from - to) * t;
		}
		else
		{
			transform.localPosition = to;

			switch (typeMove)
			{
				// 往復

				case TypeMove.PingPong:
					Vector3 save = from;
					from = to;
					to = save;
					isReverse = !isReverse;
					TurnOver();
					elapsed = 0.0f;
					break;
				
				// 1回だけ移動

				case TypeMove.Once:
					move = false;
					break;
				
				// ループ

				case TypeMove.Loop:
					// Loop snaps back to from on the next step instead of travelling back.
					elapsed = 0.0f;
					break;
			}
		}
	}

	// 反復移動方向転換
	public void SetDirection(bool isReverse)
	{
		// Only the facing changes; from and to are not swapped.
		this.isReverse = isReverse;
		TurnOver();
	}

	// 移動開始
	public void Perform()
	{
		from = primaryPosition;
		to = secondaryPosition;
		elapsed = 0.0f;
		move = true;
	}

	// 移動停止
	public void Stop()
	{
		move = false;
	}

	/// <summary>
	/// x座標を範囲内に制限する
	/// </summary>
	/// <param name="x">移動物のx座標</param>
	/// <returns>範囲内の座標</returns>
	public float HorizontalRanged(float x)
	{
		float left, right;
		// The two x values are ordered first. For example, primary x 3 and secondary x -2 give the
		// range -2 to 3, so 5 returns 3.
		if (primaryPosition.x > secondaryPosition.x)
		{
			left = secondaryPosition.x;
			right = primaryPosition.x;
		}
		else
		{
			left = primaryPosition.x;
			right = secondaryPosition.x;
		}

		if (x < left)
		{
			return left;
		}
		if (x > right)
		{
			return right;
		}

		return x;
	}

	/// <summary>
	/// プラーヌを反転する（発射台用）
	/// </summary>
	private void TurnOver()
	{
		if (relativeTransform != null)
		{
			// Reversed faces 0 degrees around y; otherwise the facing is 180.
			Vector3 angle = Vector3.up * (isReverse ? 0 : 180);
			foreach (Transform obj in relativeTransform)
			{
				obj.localEulerAngles = angle;
			}
		}
	}
}
