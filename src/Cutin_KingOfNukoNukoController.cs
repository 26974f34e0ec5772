/*
 * Wraps one AppearLeaveTweenPlayControl. Play shows it and forwards its appear completion to
 * onFinished. Stop hides it after the leave completes and then calls onFinished, and Skip hides it
 * at once.
 */
using UnityEngine;

public class Cutin_KingOfNukoNukoController : MonoBehaviour
{
	public delegate void FinishEvent();

	public AppearLeaveTweenPlayControl control;

	public FinishEvent onFinished;

	public void Play()
	{
		this.control.gameObject.SetActive ( true );
		this.control.onFinished = OnAppear;
		this.control.PlayAppear ();
	}

	public void Stop()
	{
		this.control.onFinished = OnLeave;
		this.control.PlayLeave ();
	}

	public void Skip()
	{
		this.control.gameObject.SetActive ( false );
		if( this.onFinished != null )
		{
			this.onFinished();
		}
	}

	void OnAppear()
	{
		if( this.onFinished != null )
		{
			this.onFinished();
		}
	}

	void OnLeave()
	{
		this.control.gameObject.SetActive ( false );

		if( this.onFinished != null )
		{
			this.onFinished();
		}
	}
}
