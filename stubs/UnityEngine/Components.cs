// Stand-in for UnityEngine's built-in components: colliders, rigidbody, renderer, particles, camera, audio,
// animation, projector and GUIText keep their settings and do nothing (no physics, sound or drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
	}

	public sealed class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}

	public sealed class CapsuleCollider : Collider
	{
		public float height { get; set; } = 2f;
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Mass is fixed at 1 in this stub, unlike Unity, where Rigidbody.mass is a settable
		/// property that defaults to 1.
		/// </summary>
		const float mass = 1f;

		public Vector3 position { get { return transform.position; } }

		public void MovePosition (Vector3 position) { transform.position = position; }

		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }

		/// Changes the velocity as the force would over one physics step; nothing moves.
		public void AddForce (Vector3 force, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
			case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}

		public void WakeUp () { }
	}

	public class Renderer : Component
	{
		Material material_;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		/// The renderer's own copy of its shared material, made on first use as in Unity.
		public Material material
		{
			get {
				if (material_ == null) {
					material_ = sharedMaterial != null ? new Material (sharedMaterial) : new Material ((Shader)null);
					sharedMaterial = material_;
				}
				return material_;
			}
			set { material_ = value; sharedMaterial = value; }
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public void Play () { }
		public void Stop () { }
		public void Pause () { }
		public void Clear () { }

		/// No particles are simulated, so none is ever alive.
		public bool IsAlive () { return false; }
	}

	/// A 2D-style camera: screen points map linearly onto its orthographic view around its position.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect (0f, 0f, 1f, 1f);
		const float nearClipPlane = 0.3f;

		public static Camera main
		{
			get {
				foreach (GameObject go in Engine.objects.ToArray ())
					if (!go.destroyed && go.activeInHierarchy && go.tag == "MainCamera") {
						Camera c = go.GetComponent<Camera> ();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }

		float UnitsPerPixel { get { return pixelHeight == 0 ? 0f : orthographicSize * 2f / pixelHeight; } }

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			// Only the camera's position is used here and its rotation is ignored, unlike Unity,
			// so results match Unity's orthographic camera only when the camera is unrotated and
			// looks along +z.
			return new Vector3 (c.x + (position.x - pixelWidth * 0.5f) * u, c.y + (position.y - pixelHeight * 0.5f) * u, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 c = transform.position;
			float u = UnitsPerPixel;
			if (u == 0f) return Vector3.zero;
			return new Vector3 ((position.x - c.x) / u + pixelWidth * 0.5f, (position.y - c.y) / u + pixelHeight * 0.5f, position.z - c.z);
		}

		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 s = WorldToScreenPoint (position);
			return new Vector3 (pixelWidth == 0 ? 0f : s.x / pixelWidth, pixelHeight == 0 ? 0f : s.y / pixelHeight, s.z);
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			return new Ray (ScreenToWorldPoint (new Vector3 (position.x, position.y, nearClipPlane)), transform.forward);
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Once a clip is set, isPlaying stays true until Stop or Pause, unlike Unity, where it
		/// turns false when a non-looping clip ends.
		/// </summary>
		public void Play () { isPlaying = clip != null; }
		public void Stop () { isPlaying = false; }
		public void Pause () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { }
	}

	public sealed class AnimationState
	{
		public float speed { get; set; } = 1f;
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();
		/// <summary>
		/// Both overloads return true even when there is no clip to play, unlike Unity, which
		/// returns false in that case.
		/// </summary>
		public bool Play () { return true; }
		public bool Play (string animation) { return true; }
		public void Stop () { }
		public void Rewind () { }

		public AnimationState this [string name]
		{
			get {
				AnimationState s;
				// Any name gets a new state here, unlike Unity, whose indexer gives null for a
				// name with no clip.
				if (!states.TryGetValue (name, out s)) states [name] = s = new AnimationState ();
				return s;
			}
		}
	}

	/// Curves are set in the inspector, which is not here: a curve has no keys and evaluates to 0.
	[Serializable]
	public sealed class AnimationCurve
	{
		public float Evaluate (float time) { return 0f; }
	}

	public sealed class Projector : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public Material material { get; set; }
	}

	public sealed class GUIText : Behaviour
	{
		Material material_;
		public string text { get; set; }
		public Material material
		{
			get { return material_ ?? (material_ = new Material ((Shader)null)); }
		}
	}

	public struct Ray
	{
		internal Vector3 origin { get; set; }
		internal Vector3 direction { get; set; }
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public sealed class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
	}

	/// No physics world: rays hit nothing.
	public static class Physics
	{
		public static RaycastHit[] RaycastAll (Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
	}
}
