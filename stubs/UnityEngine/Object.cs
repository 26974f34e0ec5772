// Stand-in for UnityEngine.Object: names, hide flags, Unity's null semantics for destroyed objects,
// Destroy (at the end of the frame), DontDestroyOnLoad, Instantiate (a copy of the object tree) and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string name_;

		public virtual string name
		{
			get { return name_; }
			set { name_ = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString () { return (name ?? "") + " (" + GetType ().FullName + ")"; }
		public override bool Equals (object other) { return ReferenceEquals (this, other) || (other == null && destroyed); }
		public override int GetHashCode () { return instanceId; }

		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed;
			bool bNull = ReferenceEquals (b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static void Destroy (Object obj)
		{
			if (obj == null) return;
			Engine.QueueDestroy (obj);
		}

		public static void DestroyObject (Object obj) { Destroy (obj); }

		public static void DontDestroyOnLoad (Object target)
		{
			if (target == null) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType (Type type)
		{
			foreach (GameObject go in Engine.objects.ToArray ()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType (go)) return go;
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType (c)) return c;
			}
			return null;
		}

		public static Object Instantiate (Object original)
		{
			if (ReferenceEquals (original, null))
				throw new ArgumentException ("The Object you want to instantiate is null.");
			if (original is GameObject)
				return Cloner.CloneTree ((GameObject)original);
			if (original is Component)
				return Cloner.CloneComponentOwner ((Component)original);
			// The member-wise clone keeps every field of the original, so fields Unity does not
			// serialize (delegates included) come over to the copy too. Unity's copy gets only the
			// serialized fields and leaves the rest at their initial values.
			Object copy = (Object)original.MemberwiseClone ();
			copy.instanceId = nextId++;
			copy.destroyed = false;
			copy.name = original.name + "(Clone)";
			Cloner.CopySerialized (original, copy);
			return copy;
		}
	}

	/// Copies a GameObject tree as Unity's Instantiate does: objects and components, each component
	/// constructed anew and given the values of its serialized fields (public and [SerializeField], deep-copied),
	/// with references to objects inside the copied tree remapped to the copies.
	static class Cloner
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object CloneComponentOwner (Component original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			Clone (original.gameObject, map);
			return map [original];
		}

		internal static GameObject CloneTree (GameObject original)
		{
			return Clone (original, new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance));
		}

		/// A ScriptableObject's copy gets deep copies of its serialized fields, as Unity's serializer gives.
		internal static void CopySerialized (Object original, Object copy)
		{
			CopyFields (original, copy, original.GetType (), new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance), 0);
		}

		static GameObject Clone (GameObject original, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>> ();
			Vector3 pos = original.transform.position;
			Quaternion rot = original.transform.rotation;
			GameObject root = CopyObject (original, null, map, pairs);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = pos;
			root.transform.localRotation = rot;
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields (p.Key, p.Value, p.Key.GetType (), map, 0);
			Engine.ActivateTree (root);
			return root;
		}

		static GameObject CopyObject (GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject (src.name);
			go.activeSelfValue = src.activeSelfValue;
			go.tagValue = src.tagValue;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			map [src] = go;
			Transform st = src.transform, t = go.transform;
			map [st] = t;
			t.localPositionValue = st.localPositionValue;
			t.localRotationValue = st.localRotationValue;
			t.localScaleValue = st.localScaleValue;
			if (parent != null) t.AttachTo (parent);
			foreach (Component c in src.components.ToArray ()) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance (c.GetType (), true);
				copy.gameObjectValue = go;
				if (copy is Behaviour) ((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
				go.components.Add (copy);
				if (copy is MonoBehaviour) Engine.behaviours.Add ((MonoBehaviour)copy);
				map [c] = copy;
				pairs.Add (new KeyValuePair<Component, Component> (c, copy));
			}
			foreach (Transform child in st.children.ToArray ())
				if (!child.destroyed) CopyObject (child.gameObject, t, map, pairs);
			return go;
		}

		/// Gives null serialized fields the values Unity's serializer gives objects of a scene or prefab:
		/// "" for strings, empty arrays and lists, new instances of [Serializable] classes and AnimationCurve.
		internal static void FillDefaults (object target, Type type, int depth)
		{
			if (depth > 7) return;
			for (Type ty = type; ty != null && ty != typeof (Object) && ty != typeof (object); ty = ty.BaseType) {
				if (ty == typeof (Component) || ty == typeof (Behaviour) || ty == typeof (MonoBehaviour) || ty.Assembly == typeof (Object).Assembly) continue;
				foreach (FieldInfo f in ty.GetFields (All)) {
					if (!Serialized (f) || f.GetValue (target) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof (string)) f.SetValue (target, "");
					else if (ft.IsArray && ft.GetArrayRank () == 1) f.SetValue (target, Array.CreateInstance (ft.GetElementType (), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition () == typeof (List<>)) f.SetValue (target, Activator.CreateInstance (ft));
					else if (ft == typeof (AnimationCurve)) f.SetValue (target, new AnimationCurve ());
					else if (ft.IsClass && !ft.IsAbstract && !typeof (Object).IsAssignableFrom (ft) && !typeof (Delegate).IsAssignableFrom (ft)
						&& ft.IsDefined (typeof (SerializableAttribute), false) && !(ft.Namespace ?? "").StartsWith ("System")
						&& ft.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
						object o = Activator.CreateInstance (ft, true);
						FillDefaults (o, ft, depth + 1);
						f.SetValue (target, o);
					}
				}
			}
		}

		static bool Serialized (FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined (typeof (NonSerializedAttribute), false)) return false;
			if (f.IsPublic || f.IsDefined (typeof (SerializeField), true)) return true;
			// The stand-ins' own state (auto-properties) travels with the copy too.
			return f.Name.Contains ("k__BackingField") && f.DeclaringType.Assembly == typeof (Object).Assembly;
		}

		static void CopyFields (object from, object to, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type ty = type; ty != null && ty != typeof (Object) && ty != typeof (object); ty = ty.BaseType) {
				if (ty == typeof (Component) || ty == typeof (Behaviour) || ty == typeof (MonoBehaviour)) continue;
				foreach (FieldInfo f in ty.GetFields (All)) {
					if (!Serialized (f)) continue;
					object v = CopyValue (f.GetValue (from), map, depth);
					if (v != NotSerialized) f.SetValue (to, v);
				}
			}
		}

		static readonly object NotSerialized = new object ();

		/// A deep copy of a serialized value; NotSerialized for values Unity does not serialize (the copy keeps its own).
		static object CopyValue (object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Delegate) return NotSerialized;
			// A null string, array, list or [Serializable] class value stays null in the copy.
			// Unity's serializer instead gives the copy an empty string, an empty collection or a
			// new instance.
			if (v == null || v is string || v.GetType ().IsPrimitive || v.GetType ().IsEnum) return v;
			Object o = v as Object;
			if (!ReferenceEquals (o, null)) {
				Object to;
				return map.TryGetValue (o, out to) ? to : v;
			}
			if (depth > 7) return v;
			if (v is Array) {
				Array a = (Array)((Array)v).Clone ();
				for (int i = 0; i < a.Length; i++) {
					object e = CopyValue (a.GetValue (i), map, depth + 1);
					if (e != NotSerialized) a.SetValue (e, i);
				}
				return a;
			}
			Type t = v.GetType ();
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				IList l = (IList)Activator.CreateInstance (t);
				foreach (object e in (IList)v) {
					object c = CopyValue (e, map, depth + 1);
					l.Add (c == NotSerialized ? e : c);
				}
				return l;
			}
			if (t.IsDefined (typeof (SerializableAttribute), false) && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith ("System.")) {
				// A [Serializable] struct is copied whole, so Object references inside it still
				// point into the original tree. Unity remaps such references to the copies.
				if (t.IsValueType) return v;
				object copy = t.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance (t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (t);
				CopyFields (v, copy, t, map, depth + 1);
				return copy;
			}
			// Any other struct, such as DateTime or decimal, is copied as it is. Unity's
			// serializer skips such fields, so its copy keeps their initial value.
			return t.IsValueType ? v : NotSerialized;
		}
	}
}
