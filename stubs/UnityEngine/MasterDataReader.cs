// Part of the engine stand-in's AssetBundle: turns master-data JSON back into the ScriptableObject it describes
// ("$type": the type's name; the other keys: its serialized fields, as Unity serializes them; a field holding
// a ScriptableObject of the same bundle is an object in place, other references to assets are left null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	static class MasterDataReader
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Read (byte[] json)
		{
			using (JsonDocument doc = JsonDocument.Parse (json)) {
				JsonElement root = doc.RootElement;
				string typeName = root.GetProperty ("$type").GetString ();
				Type type = FindType (typeName);
				if (type == null) throw new InvalidOperationException ("master data type not found: " + typeName);
				ScriptableObject so = ScriptableObject.CreateInstance (type);
				Fill (so, type, root);
				return so;
			}
		}

		static Type FindType (string name)
		{
			return Search (name) ?? (LoadReferenced () ? Search (name) : null);
		}

		/// Loads the assemblies beside the program and those the loaded ones reference (the game's
		/// assembly may not be loaded yet).
		static bool LoadReferenced ()
		{
			HashSet<string> seen = new HashSet<string> ();
			Queue<Assembly> todo = new Queue<Assembly> (AppDomain.CurrentDomain.GetAssemblies ());
			foreach (string file in System.IO.Directory.GetFiles (AppContext.BaseDirectory, "*.dll")) {
				try { todo.Enqueue (Assembly.Load (AssemblyName.GetAssemblyName (file))); } catch (Exception) { }
			}
			while (todo.Count > 0) {
				Assembly a = todo.Dequeue ();
				if (a.IsDynamic || !seen.Add (a.FullName)) continue;
				foreach (AssemblyName r in a.GetReferencedAssemblies ()) {
					if (seen.Contains (r.FullName)) continue;
					try { todo.Enqueue (Assembly.Load (r)); } catch (Exception) { }
				}
			}
			return true;
		}

		static Type Search (string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type t = a.GetType (name);
				if (t != null) return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type[] types;
				try { types = a.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name)) return t;
			}
			return null;
		}

		static void Fill (object target, Type type, JsonElement obj)
		{
			foreach (JsonProperty p in obj.EnumerateObject ()) {
				if (p.Name == "$type") continue;
				// Any instance field with that name is set, including private ones without
				// SerializeField, unlike Unity, which restores only public fields and those marked
				// SerializeField.
				FieldInfo f = FindField (type, p.Name);
				if (f != null) {
					f.SetValue (target, Convert (p.Value, f.FieldType));
					continue;
				}
				// When no field matches, a property is filled as well, unlike Unity's serializer,
				// which reads only fields.
				PropertyInfo prop = type.GetProperty (p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null && prop.CanWrite) prop.SetValue (target, Convert (p.Value, prop.PropertyType));
			}
		}

		static FieldInfo FindField (Type type, string name)
		{
			for (Type t = type; t != null && t != typeof (object); t = t.BaseType) {
				FieldInfo f = t.GetField (name, Fields);
				if (f != null && !f.IsStatic) return f;
			}
			return null;
		}

		static object Convert (JsonElement v, Type type)
		{
			// A JSON null leaves a reference-typed field null in this stub, unlike Unity's
			// serializer, which gives a serializable class field a new instance instead of null.
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance (type) : null;
			if (typeof (Object).IsAssignableFrom (type)) {
				// A ScriptableObject stored in the same bundle (BowlingStages' LevelData) is written in place.
				if (v.ValueKind != JsonValueKind.Object || !typeof (ScriptableObject).IsAssignableFrom (type)) return null;
				ScriptableObject inner = ScriptableObject.CreateInstance (type);
				Fill (inner, type, v);
				return inner;
			}
			if (type == typeof (string)) return v.ValueKind == JsonValueKind.String ? v.GetString () : v.GetRawText ();
			if (type == typeof (bool)) return v.ValueKind == JsonValueKind.Number ? v.GetInt64 () != 0 : v.GetBoolean ();
			if (type.IsEnum) {
				if (v.ValueKind == JsonValueKind.String) return Enum.Parse (type, v.GetString ());
				return Enum.ToObject (type, v.GetInt64 ());
			}
			if (type.IsPrimitive || type == typeof (decimal)) {
				if (v.ValueKind == JsonValueKind.String) return System.Convert.ChangeType (v.GetString (), type, System.Globalization.CultureInfo.InvariantCulture);
				if (type == typeof (float) || type == typeof (double) || type == typeof (decimal))
					return System.Convert.ChangeType (v.GetDouble (), type);
				if (type == typeof (ulong)) return v.GetUInt64 ();
				return System.Convert.ChangeType (v.GetInt64 (), type);
			}
			if (type.IsArray) {
				Type et = type.GetElementType ();
				Array a = Array.CreateInstance (et, v.GetArrayLength ());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray ()) a.SetValue (Convert (e, et), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof (List<>)) {
				Type et = type.GetGenericArguments () [0];
				IList l = (IList)Activator.CreateInstance (type);
				foreach (JsonElement e in v.EnumerateArray ()) l.Add (Convert (e, et));
				return l;
			}
			object o = type.IsValueType || type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance (type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (type);
			Fill (o, type, v);
			return o;
		}
	}
}
