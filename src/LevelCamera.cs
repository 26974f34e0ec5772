/*
 * Positions the camera in LateUpdate relative to the ball held by BowlingManager. While the ball
 * is alive, its height, adjusted by half its size, sets a vertical offset that is eased in with a
 * cosine over moveTime. Horizontal tracing copies the ball's x, a shake jitters x while it decays,
 * and vertical tracing turns the camera toward the ball. cameraPosition carries the offset from
 * frame to frame and is written to the transform each frame.
 */
using UnityEngine;

public class LevelCamera : MonoBehaviour
{
	private const float moveTime = 1.5f;
	public bool traceHorizontal;
	private bool traceVertical_;
	public bool traceVertical
	{
		get
		{
			return traceVertical_;
		}

		set
		{
			traceVertical_ = value;
			if (!traceVertical_)
			{
				// Clears the rotation that LookAt may have left once vertical tracing is switched
				// off.
				transform.localEulerAngles = Vector3.zero;
			}
		}
	}
	public bool traceFlag;
	
	private Vector3 cameraPosition;
	private float moveElapsed = 0.0f;
	private float shake = 0.0f;
	
	void Start()
	{
		// Captures the starting local position as the baseline; Reset replaces it with zero.
		cameraPosition = transform.localPosition;
	}
	
	void LateUpdate()
	{
		if (SingletonMonoBehaviour<BowlingManager>.Instance.ball == null) return;
		
		Transform ball = SingletonMonoBehaviour<BowlingManager>.Instance.ball.transform;
		
		if (!SingletonMonoBehaviour<BowlingManager>.Instance.ball.isDead)
		{
			// With ballSizeScale 1 and the ball at y 0.3, delta is 0.3 + 0.02 - 0.5 = -0.18, which
			// takes the downward branch.
			float delta = ball.position.y + 0.02f - SingletonMonoBehaviour<BowlingManager>.Instance.ball.ballSizeScale * 0.5f;
			// 下に落ちそうになったらシームレスにカメラが下を向く
			if (delta < 0.0f)
			{
				moveElapsed += Time.deltaTime;
				if (moveElapsed > moveTime) moveElapsed = moveTime;
				// (1 - cos(pi * t / T)) / 2 eases from 0 to 1, so the camera's y reaches delta
				// after 1.5 s; at 0.75 s it sits at half of delta.
				float pos = delta * (Mathf.Cos(Mathf.PI * moveElapsed / moveTime) - 1.0f) * -0.5f;
				cameraPosition.y = pos;
            }
			// 上にあがりそうになったらシームレスにカメラが上を向く
			else if (delta > 1.0f && !traceVertical && !traceFlag)
			{
				moveElapsed += Time.deltaTime;
				if (moveElapsed > moveTime) moveElapsed = moveTime;
				float pos = (delta - 1.0f) * (Mathf.Cos(Mathf.PI * moveElapsed / moveTime) - 1.0f) * -0.5f;
				// The upward offset is capped at 1.
				cameraPosition.y = pos > 1.0f ? 1.0f : pos;
			}
			// 通常アレイならカメラが常に真っ直ぐを向く
			else
			{
				// Zeroing moveElapsed makes the next dip or rise ease in from the start.
				moveElapsed = 0.0f;
				cameraPosition.y = 0.0f;
			}
		}
		
		if (traceHorizontal)
		{
			cameraPosition.x = ball.localPosition.x;
			transform.localPosition = cameraPosition;
		}
		else if (shake > 0.01f)
		{
			shake -= 0.01f;
			transform.localPosition = cameraPosition + Vector3.right * Random.Range(0.0f, shake);
		}
		else
		{
			transform.localPosition = cameraPosition;
		}
		
		if (traceVertical)
		{
			transform.LookAt(ball);
			// After LookAt, any pitch below 180 degrees resets the whole rotation to zero; only
			// pitches of 180 degrees or more are kept.
			if (transform.localEulerAngles.x - 180.0f < 0.0f)
			{
				transform.localEulerAngles = Vector3.zero;
			}
		}
	}
	
	public void Shake(bool flag)
	{
		if (flag)
		{
			shake = 0.2f;
		}
		else
		{
			shake = 0.0f;
		}
	}

	public void Reset()
	{
		cameraPosition = Vector3.zero;
		transform.localPosition = cameraPosition;
	}
}
