/*
 * Collectable pin: Acquire runs once, disabling the source entry, hiding the renderer and
 * collider, and creating a 2D icon in the UI through Acquired, which the subclasses reuse under
 * their own collection rules.
 */
using UnityEngine;

public class LevelBrickPin : LevelBrick
{
	public int id;

	public Vector3 offset;

	public PinType pinType;

	public bool isLarge
	{
		get
		{
			// A source state of 1 marks a large pin; any other value counts as normal.
			return this.source.state == 1;
		}
	}

	public override void Acquire()
	{
		if (this.acquired)
		{
			return;
		}
		this.source.Disable();
		this.acquired = true;
		base.renderer.enabled = false;
		base.collider.enabled = false;
		this.Acquired();
	}

	public override void Respawn()
	{
		this.acquired = false;
		base.renderer.enabled = true;
		base.collider.enabled = true;
	}

	protected void Acquired()
	{
		// Viewport coordinates run 0..1, so scaling by the 3D camera's pixel size gives screen
		// pixels: (0.5, 0.25) on a 1280x720 camera becomes (640, 180). Depth is zeroed before
		// mapping into UI space.
		Vector3 vector = SingletonMonoBehaviour<BowlingManager>.Instance.camera3d.WorldToViewportPoint(base.transform.position);
		vector.x *= (float)SingletonMonoBehaviour<BowlingManager>.Instance.camera3d.pixelWidth;
		vector.y *= (float)SingletonMonoBehaviour<BowlingManager>.Instance.camera3d.pixelHeight;
		vector.z = 0f;
		// The outer object sits at the pin's UI position and carries the PinController; the sprite
		// child is shifted by this pin's offset. Both objects use layer 8, the layer
		// BowlingUIController's raycast mask selects.
		GameObject gameObject = new GameObject();
		gameObject.layer = 8;
		gameObject.transform.parent = SingletonMonoBehaviour<BowlingUI>.Instance.pinRoot;
		gameObject.transform.localPosition = SingletonMonoBehaviour<BowlingUI>.Instance.ScreenspaceToUIPoint(vector);
		gameObject.transform.localScale = Vector3.one;
		GameObject gameObject2 = new GameObject();
		gameObject2.layer = 8;
		gameObject2.transform.parent = gameObject.transform;
		gameObject2.transform.localPosition = this.offset;
		gameObject2.transform.localScale = Vector3.one;
		UISprite uISprite = gameObject2.AddComponent<UISprite>();
		uISprite.atlas = SingletonMonoBehaviour<BowlingUI>.Instance.pinAtlas;
		// The id is padded to two digits, so id 5 gives "Common_1_105_0_TEX".
		uISprite.spriteName = "Common_1_1" + this.id.ToString("D2") + "_0_TEX";
		uISprite.width = 128;
		uISprite.height = 128;
		PinController pinController = gameObject.AddComponent<PinController>();
		pinController.pinType = this.pinType;
	}
}
