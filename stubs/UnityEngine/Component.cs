// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the owner object, the Unity 4 shortcut
// properties, the GetComponent family and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue == null ? null : gameObjectValue.transform; } }

		public override string name
		{
			get { return gameObjectValue == null ? base.name : gameObjectValue.name; }
			set { if (gameObjectValue == null) base.name = value; else gameObjectValue.name = value; }
		}

		/// <summary>
		/// Get only here; in Unity, tag also has a setter.
		/// </summary>
		public string tag { get { return gameObjectValue.tag; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }

		public T GetComponent<T> () where T : Component { return gameObjectValue.GetComponent<T> (); }
		public T GetComponentInChildren<T> () where T : Component { return gameObjectValue.GetComponentInChildren<T> (); }
		public T[] GetComponents<T> () where T : Component { return gameObjectValue.GetComponents<T> (); }
		public T[] GetComponentsInChildren<T> () where T : Component { return gameObjectValue.GetComponentsInChildren<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component { return gameObjectValue.GetComponentsInChildren<T> (includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set {
				if (value == enabledValue) return;
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && !destroyed && gameObjectValue.activeInHierarchy)
					Engine.Call (mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine> ();

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return StartCoroutine (routine, null);
		}

		Coroutine StartCoroutine (IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (destroyed || !gameObjectValue.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine (this, routine, methodName);
			coroutines.Add (co);
			Engine.coroutines.Add (co);
			Engine.Advance (co);
			return co;
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null, false);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			return StartCoroutine (methodName, value, true);
		}

		Coroutine StartCoroutine (string methodName, object value, bool withValue)
		{
			MethodInfo m = Engine.FindMethod (GetType (), methodName, withValue ? 1 : 0);
			if (m == null) m = Engine.FindMethod (GetType (), methodName, withValue ? 0 : 1);
			if (m == null) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters ().Length == 0 ? null : new object[] { value };
			IEnumerator routine = Engine.Invoke (this, m, args) as IEnumerator;
			return StartCoroutine (routine, methodName);
		}

		public void StopCoroutine (string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray ())
				if (co.methodName == methodName) co.Stop ();
		}

		/// <summary>
		/// Internal here, so game code cannot call it; Unity's StopAllCoroutines is public.
		/// </summary>
		internal void StopAllCoroutines ()
		{
			foreach (Coroutine co in coroutines.ToArray ())
				co.Stop ();
		}
	}

	public class YieldInstruction
	{
	}

	/// A running coroutine: a stack of iterators (nested IEnumerators) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object waitingFor;
		internal int waitFrame;
		internal float resumeAt;
		internal bool done;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push (routine);
		}

		internal void Stop ()
		{
			done = true;
			owner.coroutines.Remove (this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Only isDone here; Unity's AsyncOperation also has progress, priority and
		/// allowSceneActivation.
		/// </summary>
		public bool isDone { get; internal set; }
	}
}
