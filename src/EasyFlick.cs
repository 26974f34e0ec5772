/*
 * A base component that turns a drag into a flick. Subclasses call OnStartMove on press, OnMove
 * with each drag delta and OnFinishMove on release. The average of the latest deltas decides which
 * enabled direction, if any, is raised through onFlick.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class EasyFlick : MonoBehaviour
{
	/// <summary>
	/// Only the last ten deltas are averaged, so the direction reflects the end of the drag.
	/// </summary>
	private const int MAX_DELTA_COUNT = 10;
	/// <summary>
	/// Applied to the averaged delta after it is divided by Screen.dpi.
	/// </summary>
	private const float THRESHOLD = 0.1f;
	
	/// <summary>
	/// Bit values, so directionEnable can combine several directions.
	/// </summary>
	public enum Direction
	{
		North = 1 << 0,
		East = 1 << 1,
		South = 1 << 2,
		West = 1 << 3,
	}
	
	public delegate void OnFlickEventHandler(GameObject sender, Direction direction);	
	
	public event OnFlickEventHandler onFlick;
	
	public Direction directionEnable;
	
	private LinkedList<Vector2> deltaList = new LinkedList<Vector2>();
	
	private void OnEnable()
	{
		deltaList.Clear();
	}
	
	protected void OnStartMove()
	{
		deltaList.Clear();
	}
	protected void OnFinishMove()
	{
		if(onFlick == null) return;
		Vector2 average = GetAverage();
		
		// The dominant axis wins, and an exact tie goes to the vertical branch.
		if(Mathf.Abs(average.y) < Mathf.Abs(average.x))
		{
			if(Mathf.Abs(average.x) > THRESHOLD)
			{
				if(average.x < 0)
				{
					if((directionEnable & Direction.West) == Direction.West) onFlick(gameObject, Direction.West);
				}else
				{
					if((directionEnable & Direction.East) == Direction.East) onFlick(gameObject, Direction.East);
				}
			}
		}else
		{
			if(Mathf.Abs(average.y) > THRESHOLD)
			{
				if(average.y < 0)
				{
					if((directionEnable & Direction.South) == Direction.South) onFlick(gameObject, Direction.South);
				}else
				{
					if((directionEnable & Direction.North) == Direction.North) onFlick(gameObject, Direction.North);
				}
			}
		}
	}
	
	protected void OnMove(Vector2 delta)
	{
		deltaList.AddLast(delta);
		if(deltaList.Count > MAX_DELTA_COUNT) deltaList.RemoveFirst();
	}
	
	private Vector2 GetAverage()
	{
		Vector2 result = Vector2.zero;
		foreach(Vector2 i in deltaList) result += i;
		// Deltas (30,0) and (10,0) at 160 dpi give (40,0)/320 = (0.125,0), above 0.1, so East is
		// raised. With no deltas the result is NaN, which fails both tests, so nothing is raised.
		result /= deltaList.Count * Screen.dpi;
		return result;
	}
}
