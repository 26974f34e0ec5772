// Stand-in for UnityEngine's attributes and small enums.
using System;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	/// AddComponent adds the required component first when the object has none.
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Unity also has constructors for two or three types (m_Type1, m_Type2); this stub takes
		/// one.
		/// </summary>
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum HideFlags
	{
		None = 0,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode { }

	public enum TextureWrapMode { }
}
