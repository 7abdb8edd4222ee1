// Stand-in for the MiniJSON plug-in: a small JSON reader/writer. Reading hands the parsing to System.Text.Json and
// gives Dictionary<string, object>, List<object>, long, double, string, bool and null; writing takes the same kinds
// (and any number, enum or IDictionary/IList) back to JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		static readonly JsonSerializerOptions s_stringOptions = new JsonSerializerOptions() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// JSON text to objects; null when the text is not JSON
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;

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

		// objects to JSON text
		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		static void Write(StringBuilder sb, object obj)
		{
			if (obj == null)
			{
				sb.Append("null");
			}
			else if (obj is string || obj is char)
			{
				sb.Append(JsonSerializer.Serialize(obj.ToString(), s_stringOptions));
			}
			else if (obj is bool)
			{
				sb.Append((bool)obj ? "true" : "false");
			}
			else if (obj is Enum)
			{
				// Enums are written here as their number, while MiniJSON writes an enum as a
				// string of its name.
				sb.Append(Convert.ToInt64(obj).ToString(CultureInfo.InvariantCulture));
			}
			else if (obj is float)
			{
				sb.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (obj is double || obj is decimal)
			{
				sb.Append(Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (obj is IConvertible && !(obj is DateTime))
			{
				sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			}
			else if (obj is IDictionary)
			{
				IDictionary dict = (IDictionary)obj;
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dict)
				{
					if (!first)
						sb.Append(',');
					Write(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
					first = false;
				}
				sb.Append('}');
			}
			else if (obj is IEnumerable)
			{
				// Any enumerable becomes an array here, while MiniJSON writes only an IList as an
				// array and other values as the string of ToString.
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)obj)
				{
					if (!first)
						sb.Append(',');
					Write(sb, item);
					first = false;
				}
				sb.Append(']');
			}
			else
			{
				Write(sb, obj.ToString());
			}
		}
	}
}
