/*
 * King pin carried by a LevelMoveObject: Perform, which a LevelBrickSensor calls on its target,
 * moves it once from its current spot to move.to. Contact knocks it out without collecting it,
 * Acquire collects it like other pins, and Respawn restores it and puts the mover back into
 * ping-pong.
 */
using UnityEngine;

public class LevelBrickPinKing : LevelBrickPin
{
	public LevelMoveObject move;

	public GameObject figure;

	public GameObject signboard;

	public override void Perform()
	{
		if (this.acquired)
		{
			return;
		}
		this.move.primaryPosition = this.move.transform.localPosition;
		this.move.secondaryPosition = this.move.to;
		// Travel time is 0.2 seconds per unit of horizontal distance; moving from x = 3 to x = -2
		// takes 1 second.
		this.move.time = Mathf.Abs(this.move.transform.localPosition.x - this.move.to.x) * 0.2f;
		this.move.typeMove = TypeMove.Once;
		this.move.Perform();
	}

	public override void Contact()
	{
		base.collider.enabled = false;
		this.acquired = true;
		this.signboard.SetActive(false);
	}

	public override void Acquire()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		this.figure.renderer.enabled = false;
		this.Acquired();
		base.collider.enabled = false;
		this.signboard.SetActive(false);
	}

	public override void Respawn()
	{
		this.acquired = false;
		this.figure.renderer.enabled = true;
		base.collider.enabled = true;
		// The ping-pong time is one second per unit of the source's horizontal offset magnitude,
		// so an offset of -3 gives 3 seconds.
		this.move.time = Mathf.Abs((float)this.source.horizontalOffset) * 1f;
		this.move.typeMove = TypeMove.PingPong;
		this.signboard.SetActive(true);
	}
}
