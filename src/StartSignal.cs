/*
 * Cycles a start signal. Every 0.5 s the step advances and lights group1, then group2, then group3
 * by changing the last letter of their sprite names to "a". The next interval resets all sprites
 * to "b". isJust is true only while group3 is lit.
 */
using UnityEngine;

public class StartSignal : MonoBehaviour
{
	public const float interval = 0.5f;

	public UISprite[] sprites;

	public int[] group1;

	public int[] group2;

	public int[] group3;

	int step;

	float elapsed;

	public bool isJust
	{
		get { return this.step == 3; }
	}

	void Start()
	{
		this.Reset ();
	}

	void Update()
	{
		this.elapsed += Time.deltaTime;
		if ( this.elapsed >= interval )
		{
			this.elapsed -= interval;

			// Cycle: step 0 (all off), then 1, 2 and 3; step 4 falls to default and resets, so one
			// full cycle takes 2 s.
			switch ( ++this.step )
			{
			case 1:
				for ( int i = 0 ; i < this.group1.Length ; i++ )
				{
					ChangeSprite ( this.sprites[this.group1[i]] , true );
				}
				break;
			case 2:
				for ( int i = 0 ; i < this.group2.Length ; i++ )
				{
					ChangeSprite ( this.sprites[this.group2[i]] , true );
				}
				break;
			case 3:
				for ( int i = 0 ; i < this.group3.Length ; i++ )
				{
					ChangeSprite ( this.sprites[this.group3[i]] , true );
				}
				break;
			default:
				this.Reset ();
				break;
			}
		}
	}

	public void Reset()
	{
		this.elapsed = 0;
		this.step = 0;
		foreach ( var it in this.sprites )
		{
			ChangeSprite ( it , false );
		}
	}

	void ChangeSprite( UISprite sprite , bool flag )
	{
		string suffix = flag ? "a" : "b";
		// Replaces only the last character, so a name ending "_b" becomes "_a"; names must not be
		// empty.
		sprite.spriteName = sprite.spriteName.Substring ( 0 , sprite.spriteName.Length - 1 ) + suffix;
	}
}
