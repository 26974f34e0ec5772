// Stand-in for UnityEngine's assets: ScriptableObject, Texture/Texture2D (size, format and pixels kept),
// Material, Shader, Font, AudioClip and Resources (blank placeholders: the game's art is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance (Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance (type, true);
			so.name = "";
			Cloner.FillDefaults (so, type, 0);
			return so;
		}

		public static T CreateInstance<T> () where T : ScriptableObject { return (T)CreateInstance (typeof (T)); }
	}

	public class Texture : Object
	{
		internal int widthValue, heightValue;
		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true) { }

		public Texture2D (int width, int height, TextureFormat format, bool mipmap)
		{
			Init (width, height);
		}

		void Init (int width, int height)
		{
			widthValue = width;
			heightValue = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels [i] = new Color (0.804f, 0.804f, 0.804f, 0.804f);
		}

		public Color GetPixel (int x, int y)
		{
			x = Mathf.Clamp (x, 0, widthValue - 1);
			y = Mathf.Clamp (y, 0, heightValue - 1);
			return pixels [y * widthValue + x];
		}

		public void SetPixel (int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= widthValue || y >= heightValue) return;
			pixels [y * widthValue + x] = color;
		}

		public Color32[] GetPixels32 ()
		{
			Color32[] result = new Color32[pixels.Length];
			for (int i = 0; i < pixels.Length; i++) result [i] = pixels [i];
			return result;
		}

		public void SetPixels32 (Color32[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException ("Array size must be at least width*height");
			for (int i = 0; i < colors.Length; i++) pixels [i] = colors [i];
		}

		/// <summary>
		/// Empty here, since GetPixel reads the same array SetPixel writes; in Unity, Apply uploads
		/// pixel changes to the graphics card.
		/// </summary>
		public void Apply () { }

		/// Keeps the size a PNG header tells (else 8x8); the pixels stay blank.
		public bool LoadImage (byte[] data)
		{
			// Any non-empty array returns true here; Unity decodes PNG or JPG pixels and returns
			// false for data it cannot read.
			if (data == null || data.Length == 0) return false;
			int w = 8, h = 8;
			if (data.Length >= 24 && data [0] == 0x89 && data [1] == (byte)'P' && data [2] == (byte)'N' && data [3] == (byte)'G') {
				w = (data [16] << 24) | (data [17] << 16) | (data [18] << 8) | data [19];
				h = (data [20] << 24) | (data [21] << 16) | (data [22] << 8) | data [23];
			}
			Init (w, h);
			return true;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new shader here; Unity's Shader.Find gives null for a name it does
		/// not know.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();

		public Material (Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		internal Material (Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			foreach (KeyValuePair<string, Vector2> p in source.offsets) offsets [p.Key] = p.Value;
			name = source.name;
		}

		internal Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; }

		public void SetTextureOffset (string propertyName, Vector2 offset) { offsets [propertyName] = offset; }
	}

	public sealed class Font : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// The game's art and sound are not here: every load answers a blank placeholder of the asked type,
	/// named after the path (a plain load answers a blank texture).
	public static class Resources
	{
		public static Object Load (string path) { return Load (path, typeof (Texture2D)); }

		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }

		static Object Load (string path, Type type)
		{
			Object o;
			if (type == typeof (Object) || type == typeof (Texture) || type == typeof (Texture2D)) o = new Texture2D (1, 1);
			else if (typeof (ScriptableObject).IsAssignableFrom (type)) o = ScriptableObject.CreateInstance (type);
			else if (type == typeof (GameObject)) {
				GameObject go = new GameObject (path);
				go.SetActive (false);
				o = go;
			} else if (type == typeof (Material)) o = new Material ((Shader)null);
			else if (typeof (Component).IsAssignableFrom (type)) {
				GameObject go = new GameObject (path);
				go.SetActive (false);
				return go.AddComponent (type);
			} else o = (Object)Activator.CreateInstance (type, true);
			o.name = path.Substring (path.LastIndexOf ('/') + 1);
			return o;
		}

		public static ResourceRequest LoadAsync (string path)
		{
			// Done at once here; in Unity the load runs in the background and isDone starts false.
			return new ResourceRequest { asset = Load (path), isDone = true };
		}
	}
}
