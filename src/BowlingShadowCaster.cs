/*
 * Keeps a projector shadow above the ball: LateUpdate moves it ten units over the ball each frame
 * after the ball has moved, and SetShadow shows it, sized and colored for the ball's character.
 */
using UnityEngine;

public class BowlingShadowCaster : SingletonMonoBehaviour<BowlingShadowCaster>
{
	public Material[] materials;

	public Projector projector;

	private void Start()
	{
		this.projector.gameObject.SetActive(false);
	}

	private void LateUpdate()
	{
		// With no ball there is nothing to follow, so the shadow keeps its last position.
		if (SingletonMonoBehaviour<BowlingManager>.Instance.ball == null)
		{
			return;
		}
		base.transform.position = SingletonMonoBehaviour<BowlingManager>.Instance.ball.transform.position + Vector3.up * 10f;
	}

	public void ResetShadow()
	{
		this.projector.gameObject.SetActive(false);
	}

	public void SetShadow()
	{
		this.projector.gameObject.SetActive(true);
		// Larger balls get a wider projector angle: 10, 12 or 14 degrees.
		switch (TypeCharacterExtension.BallSize(SingletonMonoBehaviour<BowlingManager>.Instance.ball.typeCharacter))
		{
		case TypeBallSize.Small:
			this.projector.fieldOfView = 10f;
			break;
		case TypeBallSize.Medium:
			this.projector.fieldOfView = 12f;
			break;
		case TypeBallSize.Large:
			this.projector.fieldOfView = 14f;
			break;
		}
		// Materials must hold four entries, in the order blue, green, yellow, red.
		switch (TypeCharacterExtension.BallColor(SingletonMonoBehaviour<BowlingManager>.Instance.ball.typeCharacter))
		{
		case TypeBallColor.Blue:
			this.projector.material = this.materials[0];
			break;
		case TypeBallColor.Green:
			this.projector.material = this.materials[1];
			break;
		case TypeBallColor.Yellow:
			this.projector.material = this.materials[2];
			break;
		case TypeBallColor.Red:
			this.projector.material = this.materials[3];
			break;
		}
	}
}
