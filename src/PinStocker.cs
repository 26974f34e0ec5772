/*
 * Counts pins that reach the stocker, shows the count as x followed by the number, and changes the
 * pot sprite by fill level. Each added pin starts a short pop in which the sprite and label shrink
 * from 1.3 times to normal size over 0.33 seconds.
 */
using UnityEngine;

public class PinStocker : MonoBehaviour
{
	private const float animationTime = 0.33f;

	public UILabel label;
	public UISprite sprite;

	private float animationRemain;
	private Vector3 scale;

	public int numberOfPins { get; private set; }
	public Vector3 position { get { return this.sprite.transform.position; } }

	private void Start()
	{
		numberOfPins = 0;
		label.text = "x" + numberOfPins.ToString();
		sprite.spriteName = GetPotName(numberOfPins);
		scale = Vector3.one;
	}

	private void Update()
	{
		if (animationRemain > 0.0f)
		{
			animationRemain -= Time.deltaTime;
			float t = animationRemain / animationTime;
			if (t < 0.0f)
			{
				t = 0.0f;
			}
			// t runs from 1 down to 0, so s goes from 1.3 to 1.0; halfway through it is 1.15.
			float s = 1.0f - (1.0f - 1.3f) * t;
			scale.Set(s, s, 1.0f);
			sprite.transform.localScale = scale;
			label.transform.localScale = scale;
		}
	}

	public void AddPin(PinType pinType)
	{
		// Every call adds one, whatever the pin type.
		numberOfPins++;
		sprite.spriteName = GetPotName(numberOfPins);
		label.text = "x" + numberOfPins.ToString();
		animationRemain = animationTime;
	}

	private string GetPotName(int num)
	{
		// 0 is empty, 1 to 9 is middle, and 10 or more is full.
		if (num == 0)
		{
			return "pot_empty";
		}
		else if (num < 10)
		{
			return "pot_middle";
		}
		else
		{
			return "pot_full";
		}
	}
}
