/*
 * Flies a collected pin to the pin stocker over two seconds along a B-spline through four points,
 * spinning as it goes, then destroys it. Only Normal and Bonus pins are added to the stocker.
 * Other types aim 0.3 to the right of it and are not counted.
 */
using UnityEngine;
using System.Collections;

public class PinController : MonoBehaviour
{
	/// <summary>
	/// 獲得ピンの移動を制御するクラス
	/// </summary>

	private const float time = 2f;

	public PinType pinType;

	private float elapsed;
	private Vector3[] controlPosition;

	private IEnumerator Start()
	{
		controlPosition = new Vector3[4];
		controlPosition[0] = transform.position;
		// The two middle points lift the pin and push it right before it curves toward the
		// stocker.
		controlPosition[1] = controlPosition[0] + Vector3.up * 0.5f + Vector3.right * 0.1f;
		controlPosition[2] = controlPosition[1] + Vector3.right * 0.5f;
		// The target is read once, so the flight does not follow the stocker if it moves later.
		controlPosition[3] = SingletonMonoBehaviour<BowlingUI>.Instance.pinStocker.position;
		if (!IsCountable)
		{
			controlPosition[3] += Vector3.right * 0.3f;
		}

		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			float delta = elapsed / time;
			transform.position = Spline.GetPoint(controlPosition, Ease(delta));

			// 回転
			transform.Rotate(Vector3.forward * -20f * delta * Time.timeScale);
			yield return null;
		}

		if (IsCountable)
		{
			SingletonMonoBehaviour<BowlingUI>.Instance.pinStocker.AddPin(pinType);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// イーズ関数
	/// </summary>
	/// <param name="t">経過時間</param>
	/// <returns>パラメータ値</returns>
	private float Ease(float t)
	{
		// For example, t = 0.25 gives about 0.32, and t = 1 gives about 0.92, which already maps
		// to a point almost on the stocker.
		if (t < 0.5f)
		{
			return Mathf.Sin(Mathf.PI * t * 0.9f) * 0.5f;
		}
		else
		{
			t -= 0.5f;
			return 1 - Mathf.Cos(Mathf.PI * t * 0.9f) * 0.5f;
		}
	}

	private bool IsCountable
	{
		get { return pinType == PinType.Normal || pinType == PinType.Bonus; }
	}
}
