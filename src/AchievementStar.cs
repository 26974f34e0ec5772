/*
 * Sets the attached sprite to one of two star sprite names, depending on whether completed is set.
 */
using UnityEngine;


public class AchievementStar : MonoBehaviour
{
	public bool		completed;
	public UISprite	sprite;
	public void Initialize() 
	{
		if (completed)
		{
			sprite.spriteName = "home_star01";
		}
		else
		{
			sprite.spriteName = "home_star02";
		}
	}
}
