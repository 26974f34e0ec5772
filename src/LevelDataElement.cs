/*
 * One serializable element placed in a level block, enabled by default; Disable leaves it enabled
 * when dontDisable is set.
 */
using UnityEngine;

[System.Serializable]
public class LevelDataElement
{
	public bool enabled;
	public string id;
	public Vector3 position;
	public int horizontalOffset;
	public bool isLarge;
	public bool withBalloon;
	public bool dontDisable;
	public TypeDirection direction;
	public int state;

	public LevelDataElement()
	{
		enabled = true;
	}

	public void Disable()
	{
		if (dontDisable)
		{
			return;
		}
		enabled = false;
	}
}
