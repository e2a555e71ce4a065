// Stand-in for the MiniJSON script the game uses (its own copy is not here): Deserialize gives
// Dictionary<string,object>, List<object>, long/double, string, bool and null; Serialize writes
// dictionaries (enum keys by name), lists, numbers, bools, strings, and any other object through
// its ToString(). The JSON work is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Parses a JSON text; null when it is null or not valid JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return Convert(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) list.Add(Convert(x));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null) { w.WriteNullValue(); return; }
			if (value is string) { w.WriteStringValue((string)value); return; }
			if (value is bool) { w.WriteBooleanValue((bool)value); return; }
			if (value is Enum) { w.WriteStringValue(value.ToString()); return; }
			if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			}
			if (value is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object o in (IEnumerable)value) Write(w, o);
				w.WriteEndArray();
				return;
			}
			if (value is float || value is double || value is decimal)
			{
				w.WriteRawValue(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture).Replace("E", "e"));
				return;
			}
			if (value is IConvertible && value.GetType().IsPrimitive)
			{
				w.WriteRawValue(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
				return;
			}
			w.WriteStringValue(value.ToString());
		}
	}
}
