/*
 * Controls two side particle systems. Play and Stop run both, while SetDirection chooses which
 * side emits: one for Left or Right, none for None.
 */
using UnityEngine;



public class SideslipEffect : MonoBehaviour
{
	public enum Direction
	{
		None,
		Left,
		Right,
	}

	public ParticleSystem leftSide;

	public ParticleSystem rightSide;

	public void Play()
	{
		leftSide.Play ();
		rightSide.Play ();
	}

	public void Stop()
	{
		leftSide.Stop ();
		rightSide.Stop ();
	}

	public void SetDirection(Direction direction)
	{
		switch(direction)
		{
		case Direction.None:
			this.rightSide.enableEmission = false;
			this.leftSide.enableEmission = false;
			break;
		case Direction.Left:
			// The opposite side is switched off only if it is emitting; the chosen side is always
			// turned on.
			if ( this.rightSide.enableEmission )
				this.rightSide.enableEmission = false;
			this.leftSide.enableEmission = true;
			break;
		case Direction.Right:
			if ( this.leftSide.enableEmission )
				this.leftSide.enableEmission = false;
			this.rightSide.enableEmission = true;
			break;
		}
	}
}
