/*
 * Flips a two-frame texture animation every half second by moving the material's texture offset;
 * frame alternates 0 and 1, so the offset x is 0 or offset.
 */
using UnityEngine;

public class PinAnimator : MonoBehaviour
{
	/// <summary>
	/// 一枚絵アニメ
	/// </summary>

	private const float time = 0.5f;

	public float offset;

	private float elapsed;
	private int frame;
	private Vector2 uv;

	private void Awake()
	{
		elapsed = 0f;
		frame = 0;
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed > time)
		{
			elapsed -= time;
			frame = (frame + 1) & 1;
			uv.x = frame * offset;
			// sharedMaterial is used by every renderer with this material, so all of them animate
			// together; OnDestroy sets the offset back to zero.
			renderer.sharedMaterial.SetTextureOffset("_MainTex", uv);
		}
	}

	private void OnDestroy()
	{
		renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
	}
}
