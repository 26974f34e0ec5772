/*
 * Polls touches every frame and marks a side as held when a touch's nearest ray hit is the arrows
 * collider, splitting left from right at half the 2D camera's pixel width; onLeft and onRight fire
 * only when that side's state differs from the previous frame.
 */
using System;
using UnityEngine;

public class BowlingUIController : MonoBehaviour
{
	public delegate void EventHandler(GameObject sender, bool isPressed);

	public BowlingUIController.EventHandler onLeft;

	public BowlingUIController.EventHandler onRight;

	public GameObject arrows;

	private bool left;

	private bool right;

	private Collider target;

	private void Awake()
	{
		this.target = this.arrows.GetComponent<Collider>();
	}

	private void Update()
	{
		// Previous frame's state, kept so handlers fire on changes only; a touch held for ten
		// frames fires onLeft(true) once and onLeft(false) once when lifted.
		bool flag = this.left;
		bool flag2 = this.right;
		this.left = false;
		this.right = false;
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (this.Raycast(Input.touches[i].position.ToVector3(0f)))
			{
				// With a 1080-pixel-wide camera, touches with x below 540 count as left and the
				// rest as right.
				if (Input.touches[i].position.x < (float)SingletonMonoBehaviour<BowlingUI>.Instance.camera2d.pixelWidth * 0.5f)
				{
					this.left = true;
				}
				else
				{
					this.right = true;
				}
			}
		}
		if (this.onLeft != null && this.left != flag)
		{
			this.onLeft(base.gameObject, this.left);
		}
		if (this.onRight != null && this.right != flag2)
		{
			this.onRight(base.gameObject, this.right);
		}
	}

	private bool Raycast(Vector3 screenPosition)
	{
		float num = float.PositiveInfinity;
		Collider collider = null;
		Ray ray = SingletonMonoBehaviour<BowlingUI>.Instance.camera2d.ScreenPointToRay(screenPosition);
		// Mask 256 selects layer 8 only; the closest hit decides, so another layer-8 collider in
		// front of the arrows makes the touch miss.
		RaycastHit[] array = Physics.RaycastAll(ray, float.PositiveInfinity, 256);
		RaycastHit[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			RaycastHit raycastHit = array2[i];
			if (raycastHit.distance < num)
			{
				num = raycastHit.distance;
				collider = raycastHit.collider;
			}
		}
		return collider == this.target;
	}
}
