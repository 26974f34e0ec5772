// The game-server stand-in's own msgpack helper: reads a request body (a msgpack map) into dictionaries
// and writes an answer map with MessagePack's writer.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using MessagePack;

namespace ServerStandIn
{
	/// <summary>An answer map: keys in the order they were added.</summary>
	public class Map : List<KeyValuePair<string, object>>
	{
		public void Add (string key, object value)
		{
			Add (new KeyValuePair<string, object> (key, value));
		}
	}

	/// <summary>The fields of a request: a msgpack map read into a dictionary.</summary>
	public class Args
	{
		readonly Dictionary<string, object> values;

		public Args (Dictionary<string, object> values)
		{
			this.values = values ?? new Dictionary<string, object> ();
		}

		public object this [string key] { get { object v; return values.TryGetValue (key, out v) ? v : null; } }
		public ulong Num (string key) { var v = this [key]; return v == null || v is string ? 0 : Convert.ToUInt64 (v); }
		public string Str (string key) { return this [key] as string; }
		public object[] List (string key) { return this [key] as object[] ?? new object[0]; }
	}

	public static class Pack
	{
		public static byte[] Write (Map map)
		{
			var buffer = new ArrayBufferWriter<byte> ();
			var writer = new MessagePackWriter (buffer);
			WriteValue (ref writer, map);
			writer.Flush ();
			return buffer.WrittenSpan.ToArray ();
		}

		static void WriteValue (ref MessagePackWriter writer, object o)
		{
			switch (o) {
			case null: writer.WriteNil (); return;
			case string s: writer.Write (s); return;
			case bool b: writer.Write (b); return;
			case int v: writer.Write (v); return;
			case uint v: writer.Write (v); return;
			case long v: writer.Write (v); return;
			case ulong v: writer.Write (v); return;
			case ushort v: writer.Write (v); return;
			case Map map:
				writer.WriteMapHeader (map.Count);
				foreach (var pair in map) {
					writer.Write (pair.Key);
					WriteValue (ref writer, pair.Value);
				}
				return;
			case IEnumerable list: {
				var items = new List<object> ();
				foreach (var item in list)
					items.Add (item);
				writer.WriteArrayHeader (items.Count);
				foreach (var item in items)
					WriteValue (ref writer, item);
				return;
			}
			}
			throw new ArgumentException ("cannot write " + o.GetType ());
		}

		/// <summary>Reads a msgpack value: maps become dictionaries, arrays object[], integers long or ulong.</summary>
		public static object Read (byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return null;
			var reader = new MessagePackReader (bytes);
			return ReadValue (ref reader);
		}

		static object ReadValue (ref MessagePackReader reader)
		{
			if (reader.TryReadNil ())
				return null;
			switch (reader.NextMessagePackType) {
			case MessagePackType.Integer:
				return reader.NextCode == MessagePackCode.UInt64 ? (object)reader.ReadUInt64 () : reader.ReadInt64 ();
			case MessagePackType.Boolean: return reader.ReadBoolean ();
			case MessagePackType.Float: return reader.ReadDouble ();
			case MessagePackType.String: return reader.ReadString ();
			case MessagePackType.Array: {
				var items = new object[reader.ReadArrayHeader ()];
				for (int i = 0; i < items.Length; i++)
					items [i] = ReadValue (ref reader);
				return items;
			}
			case MessagePackType.Map: {
				var map = new Dictionary<string, object> ();
				int count = reader.ReadMapHeader ();
				for (int i = 0; i < count; i++) {
					var key = ReadValue (ref reader);
					map [Convert.ToString (key)] = ReadValue (ref reader);
				}
				return map;
			}
			default:
				reader.Skip ();
				return null;
			}
		}
	}
}
