// Stand-in for UnityEngine.Transform: parent/children, local and world position, rotation and scale, Find by path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPositionValue = Vector3.zero;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform> ();

		internal Transform () { }

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler (value); } }

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint (localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint (value); }
		}

		internal Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale (parentValue.lossyScale, localScaleValue); }
		}

		internal Vector3 forward { get { return rotation * Vector3.forward; } }

		internal Transform root
		{
			get {
				Transform t = this;
				while (t.parentValue != null) t = t.parentValue;
				return t;
			}
		}

		/// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentValue; }
			set { SetParent (value); }
		}

		void SetParent (Transform parent)
		{
			if (parent == parentValue) return;
			for (Transform p = parent; p != null; p = p.parentValue)
				if (p == this) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			Detach ();
			if (parent != null) AttachTo (parent);
			position = pos;
			rotation = rot;
			Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
			localScaleValue = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive && !isActive) Engine.DeactivateTree (gameObject);
			else if (!wasActive && isActive) Engine.ActivateTree (gameObject);
		}

		static float Div (float a, float b) { return b == 0f ? a : a / b; }

		internal void AttachTo (Transform parent)
		{
			parentValue = parent;
			parent.children.Add (this);
		}

		internal void Detach ()
		{
			if (parentValue != null) parentValue.children.Remove (this);
			parentValue = null;
		}

		public int childCount { get { return children.Count; } }

		public void DetachChildren ()
		{
			foreach (Transform child in children.ToArray ())
				child.parent = null;
		}

		/// Finds a child by name or by a path of names ("a/b"), inactive children included.
		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				Transform found = null;
				foreach (Transform child in t.children)
					if (!child.destroyed && child.name == part) { found = child; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public IEnumerator GetEnumerator ()
		{
			// Walks a snapshot, so children added or removed during a foreach do not change the
			// loop. Unity's enumerator reads the live children by index.
			return children.ToArray ().GetEnumerator ();
		}

		internal Vector3 TransformPoint (Vector3 p)
		{
			for (Transform t = this; t != null; t = t.parentValue)
				p = t.localRotationValue * Vector3.Scale (t.localScaleValue, p) + t.localPositionValue;
			return p;
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			if (parentValue != null) p = parentValue.InverseTransformPoint (p);
			p = Quaternion.Inverse (localRotationValue) * (p - localPositionValue);
			return new Vector3 (Div (p.x, localScaleValue.x), Div (p.y, localScaleValue.y), Div (p.z, localScaleValue.z));
		}

		public void LookAt (Transform target)
		{
			Vector3 d = target.position - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation (d, Vector3.up);
		}

		public void Rotate (Vector3 eulerAngles)
		{
			localRotationValue = localRotationValue * Quaternion.Euler (eulerAngles);
		}
	}
}
