// Stand-in for UnityEngine.GameObject: components, activation, tag, layer and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		internal string tagValue = "Untagged";
		internal bool keepOnLoad;
		readonly Transform transform_;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name)
		{
			this.name = name;
			transform_ = new Transform ();
			transform_.gameObjectValue = this;
			components.Add (transform_);
			Engine.objects.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transform_; } }
		public int layer { get; set; }

		public string tag
		{
			get { return tagValue; }
			// Any string is accepted in this stub, unlike Unity, which throws for a tag that is
			// not defined in the project.
			set { tagValue = value; }
		}

		public bool activeSelf { get { return activeSelfValue; } }

		internal bool activeInHierarchy
		{
			get {
				for (Transform t = transform_; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return !destroyed;
			}
		}

		public void SetActive (bool value)
		{
			if (value == activeSelfValue) return;
			bool before = activeInHierarchy;
			if (!value) {
				if (before) Engine.DeactivateTree (this);
				activeSelfValue = false;
			} else {
				activeSelfValue = true;
				if (activeInHierarchy) Engine.ActivateTree (this);
			}
		}

		public Collider collider { get { return GetComponent<Collider> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		internal Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (r.m_Type0 != null && GetComponent (r.m_Type0) == null) AddComponent (r.m_Type0);
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObjectValue = this;
			Cloner.FillDefaults (c, type, 0);
			components.Add (c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				Engine.behaviours.Add (mb);
				if (activeInHierarchy) Engine.Awaken (mb);
			}
			return c;
		}

		internal Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType (c)) return c;
			return null;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof (T)); }

		public T[] GetComponents<T> () where T : Component
		{
			List<T> list = new List<T> ();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add ((T)c);
			return list.ToArray ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			T[] all = GetComponentsInChildren<T> (false);
			return all.Length > 0 ? all [0] : null;
		}

		public T[] GetComponentsInChildren<T> () where T : Component { return GetComponentsInChildren<T> (false); }

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component
		{
			List<T> list = new List<T> ();
			Collect (this, includeInactive, list);
			return list.ToArray ();
		}

		static void Collect<T> (GameObject go, bool includeInactive, List<T> list) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T) list.Add ((T)c);
			foreach (Transform child in go.transform_.children)
				if (!child.destroyed) Collect (child.gameObject, includeInactive, list);
		}

		public static GameObject Find (string name)
		{
			if (name == null) return null;
			string path = name.TrimStart ('/');
			int slash = path.IndexOf ('/');
			foreach (GameObject go in Engine.objects.ToArray ()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (slash < 0) {
					if (go.name == path) return go;
				} else if (go.name == path.Substring (0, slash) && (!name.StartsWith ("/") || go.transform.parent == null)) {
					Transform t = go.transform.Find (path.Substring (slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}
	}
}
