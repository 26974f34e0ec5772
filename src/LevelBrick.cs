/*
 * Base for level objects built from a LevelDataElement; the Perform, Contact and Acquire hooks do
 * nothing here, and Respawn clears acquired and re-enables the collider.
 */
using UnityEngine;

public class LevelBrick : MonoBehaviour
{
	public bool isFloated;

	public LevelDataElement source;

	/// <summary>
	/// Read from source, so source must be assigned before this is used.
	/// </summary>
	public TypeDirection direction
	{
		get
		{
			return this.source.direction;
		}
	}

	public bool acquired
	{
		get;
		protected set;
	}

	public virtual void Perform()
	{
	}

	public virtual void Contact()
	{
	}

	public virtual void Acquire()
	{
	}

	public virtual void Respawn()
	{
		this.acquired = false;
		base.collider.enabled = true;
	}
}
