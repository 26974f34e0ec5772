// Stands in for the msgpack library's MsgPack.ObjectPacker, on the MessagePack package's writer and reader.
// Objects become maps keyed by their public instance field names, arrays become arrays, null becomes nil.
using System;
using System.Buffers;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using MessagePack;

namespace MsgPack
{
	public class ObjectPacker
	{
		const BindingFlags Fields = BindingFlags.Public | BindingFlags.Instance;

		public byte[] Pack (object o)
		{
			var buffer = new ArrayBufferWriter<byte> ();
			var writer = new MessagePackWriter (buffer);
			Write (ref writer, o);
			writer.Flush ();
			return buffer.WrittenSpan.ToArray ();
		}

		public T Unpack<T> (byte[] buf)
		{
			var reader = new MessagePackReader (buf);
			return (T)Read (ref reader, typeof (T));
		}

		static void Write (ref MessagePackWriter writer, object o)
		{
			switch (o) {
			case null: writer.WriteNil (); return;
			case string s: writer.Write (s); return;
			case bool b: writer.Write (b); return;
			case byte v: writer.Write (v); return;
			case sbyte v: writer.Write (v); return;
			case short v: writer.Write (v); return;
			case ushort v: writer.Write (v); return;
			case int v: writer.Write (v); return;
			case uint v: writer.Write (v); return;
			case long v: writer.Write (v); return;
			case ulong v: writer.Write (v); return;
			case float v: writer.Write (v); return;
			case double v: writer.Write (v); return;
			case IList list:
				writer.WriteArrayHeader (list.Count);
				foreach (var item in list)
					Write (ref writer, item);
				return;
			}
			var fields = o.GetType ().GetFields (Fields);
			writer.WriteMapHeader (fields.Length);
			foreach (var f in fields) {
				writer.Write (f.Name);
				Write (ref writer, f.GetValue (o));
			}
		}

		static object Read (ref MessagePackReader reader, Type type)
		{
			if (reader.TryReadNil ())
				return type.IsValueType ? Activator.CreateInstance (type) : null;
			switch (reader.NextMessagePackType) {
			case MessagePackType.Integer:
				object n = reader.NextCode == MessagePackCode.UInt64 ? (object)reader.ReadUInt64 () : reader.ReadInt64 ();
				return Convert.ChangeType (n, type);
			case MessagePackType.Float:
				return Convert.ChangeType (reader.ReadDouble (), type);
			case MessagePackType.Boolean:
				return Convert.ChangeType (reader.ReadBoolean (), type);
			case MessagePackType.String:
				return reader.ReadString ();
			case MessagePackType.Array: {
				var element = type.GetElementType ();
				var array = Array.CreateInstance (element, reader.ReadArrayHeader ());
				for (int i = 0; i < array.Length; i++)
					array.SetValue (Read (ref reader, element), i);
				return array;
			}
			case MessagePackType.Map: {
				// Element classes without a parameterless constructor are made without running one.
				var o = type.IsValueType || type.GetConstructor (Type.EmptyTypes) == null
					? RuntimeHelpers.GetUninitializedObject (type)
					: Activator.CreateInstance (type);
				int count = reader.ReadMapHeader ();
				for (int i = 0; i < count; i++) {
					var field = type.GetField (reader.ReadString (), Fields);
					if (field == null)
						reader.Skip ();
					else
						field.SetValue (o, Read (ref reader, field.FieldType));
				}
				return o;
			}
			default:
				reader.Skip ();
				return type.IsValueType ? Activator.CreateInstance (type) : null;
			}
		}
	}
}
