// Stand-in for MiniJSON: Json.Deserialize gives Dictionary<string, object>, List<object>, long, double,
// bool, string or null; Json.Serialize writes those (and any IDictionary / IList / number) back.
// The parsing and writing are done by System.Text.Json.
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
		// Returns null when the text is not valid JSON, as MiniJSON does.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long l;
				// Integers too large for a long, and exponent forms such as 1e2, give a double
				// here. MiniJSON parses any number without a '.' as a long, which gives 0 for
				// them.
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
			case null: w.WriteNullValue(); break;
			case string s: w.WriteStringValue(s); break;
			case char c: w.WriteStringValue(c.ToString()); break;
			case bool b: w.WriteBooleanValue(b); break;
			case float f: w.WriteNumberValue(f); break;
			case double d: w.WriteNumberValue(d); break;
			case decimal m: w.WriteNumberValue(m); break;
			case ulong ul: w.WriteNumberValue(ul); break;
			case sbyte or byte or short or ushort or int or uint or long:
				w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				break;
			// Any IEnumerable becomes an array here. MiniJSON accepts only IList and writes other
			// objects as their ToString string.
			case IEnumerable list:
				w.WriteStartArray();
				foreach (object item in list) Write(w, item);
				w.WriteEndArray();
				break;
			default: w.WriteStringValue(value.ToString()); break;
			}
		}
	}
}
