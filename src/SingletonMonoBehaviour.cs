/*
 * Gives each subclass one shared instance, found in the scene or created on first access. Awake
 * destroys a duplicate component, and quitting clears the cached reference.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = (T)FindObjectOfType(typeof(T));
				if (instance_ == null)
				{
					instance_ = (new GameObject {name = typeof(T).ToString()}).AddComponent<T>();
				}
			}
			return instance_;
		}
	}

	public virtual void OnApplicationQuit()
	{
		instance_ = null;
	}

	protected void Awake()
	{
		if (Instance != this)
		{
			UnityEngine.Object.Destroy(this);
		}
	}

	private static T instance_;
}
