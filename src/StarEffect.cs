/*
 * Star that flies into a target sprite. It is hidden at start. Perform shows it, waits 1.5 s,
 * moves and spins it onto the sprite over 0.5 s, then swaps the sprite's image and hides itself.
 */
using UnityEngine;
using System.Collections;

public class StarEffect : MonoBehaviour
{
	public const float performTime = 0.5f;

	void Start()
	{
		this.gameObject.SetActive ( false );
	}

	public void Perform( UISprite sprite )
	{
		this.gameObject.SetActive ( true );

		this.StartCoroutine ( "DoPerform" , sprite );
	}

	IEnumerator DoPerform( UISprite sprite )
	{
		yield return new WaitForSeconds ( 1.5f );
		float erapsed = 0;
		Vector3 origin = this.transform.position;
		Vector3 target = sprite.transform.position;
		while ( erapsed < performTime )
		{
			erapsed += Time.deltaTime;
			// delta runs from 0 to 1; at 0.25 s it is 0.5, halfway there with 180° of turn left.
			// On the last frame it can pass 1 slightly.
			float delta = erapsed / performTime;
			this.transform.position = origin - ( origin - target ) * delta;
			this.transform.localEulerAngles = Vector3.back * 360.0f * ( 1.0f - delta );
			yield return null;
		}

		sprite.GetComponent<UITweener>().PlayForward();
		sprite.spriteName = "norma_star02";
		this.gameObject.SetActive ( false );		
	}
}
