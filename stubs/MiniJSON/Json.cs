// Stand-in for MiniJSON's Json: hands on to System.Text.Json. Objects come back as
// Dictionary<string,object>, arrays as List<object>, whole numbers as long, other numbers as double.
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
		internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		// null when the text is null or not JSON, as MiniJSON does
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, global::MiniJSON.Json.Options))
				{
					return Convert(doc.RootElement, false);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		// legacy: objects as Hashtable, arrays as ArrayList, every number as double (VP.MiniJSON)
		internal static object Convert(JsonElement e, bool legacy)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				if (legacy)
				{
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						table[p.Name] = Convert(p.Value, true);
					}
					return table;
				}
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					dict[p.Name] = Convert(p.Value, false);
				}
				return dict;
			case JsonValueKind.Array:
				IList list = legacy ? (IList)new ArrayList() : new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(Convert(item, legacy));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long whole;
				if (!legacy && e.TryGetInt64(out whole))
				{
					return whole;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
			case null:
				w.WriteNullValue();
				break;
			case string s:
				w.WriteStringValue(s);
				break;
			case bool b:
				w.WriteBooleanValue(b);
				break;
			case char c:
				w.WriteStringValue(c.ToString());
				break;
			case Enum en:
				w.WriteStringValue(en.ToString());
				break;
			// NaN and infinities make Utf8JsonWriter throw here, while MiniJSON writes them as
			// their "R" text.
			case float f:
				w.WriteNumberValue(f);
				break;
			case double d:
				w.WriteNumberValue(d);
				break;
			case decimal m:
				w.WriteNumberValue(m);
				break;
			case ulong ul:
				w.WriteNumberValue(ul);
				break;
			case IConvertible n when n is sbyte || n is byte || n is short || n is ushort || n is int || n is uint || n is long:
				w.WriteNumberValue(n.ToInt64(CultureInfo.InvariantCulture));
				break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				break;
			// Any IEnumerable that is not a string or dictionary becomes an array here; MiniJSON
			// writes only IList values as arrays and other objects as their ToString text.
			case IEnumerable list:
				w.WriteStartArray();
				foreach (object item in list)
				{
					Write(w, item);
				}
				w.WriteEndArray();
				break;
			default:
				w.WriteStringValue(value.ToString());
				break;
			}
		}
	}
}
