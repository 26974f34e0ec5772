// Stand-in for the ZDatabase plugin's ZMonoSingleton<T>: the one component of type T, found in the
// scene or created on a new GameObject (kept across scene loads) the first time it is asked for.
using UnityEngine;

public class ZMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance_;

	public static T instance
	{
		get
		{
			// A destroyed instance compares equal to null, so a new one is made after it is gone.
			if (instance_ == null)
			{
				instance_ = (T)Object.FindObjectOfType(typeof(T));
				if (instance_ == null)
				{
					GameObject holder = new GameObject(typeof(T).Name);
					Object.DontDestroyOnLoad(holder);
					instance_ = holder.AddComponent<T>();
				}
			}
			return instance_;
		}
	}
}
