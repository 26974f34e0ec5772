/*
 * Shows the locked or unlocked board sprite and labels it with the stage number padded to two
 * digits, e.g. 7 as 07.
 */
using UnityEngine;

public class StageTitleController : MonoBehaviour
{
	public UISprite		boardSprite;
	public UILabel		label;

	public void Initialize ( bool unlocked, int stagenumber ) {
		if( unlocked ) {
			boardSprite.spriteName = "home_stage_board";
		}else {
			boardSprite.spriteName = "home_stage_board_unlock";
		}
		label.text = "すてーじ " + stagenumber.ToString( "D2" );
	}
}
