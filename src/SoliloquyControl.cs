/*
 * Restarts every assigned tween forward on Play. OnFinished deactivates this object and then
 * raises onFinished. Play does not reactivate the object, so the caller must do that first.
 */
using UnityEngine;

// うまワザ演出制御クラス
public class SoliloquyControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region public variables
	public UITweener[] tweeners;
	#endregion
	
	public FinishEvent onFinished;
	
	#region public methods
	public void Play()
	{
		foreach( UITweener tween in tweeners )
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}
	
	public void OnFinished()
	{
		this.gameObject.SetActive( false );
		
		if( onFinished != null )
		{
			onFinished();
		}
	} 
	#endregion
}
