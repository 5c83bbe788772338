// Stand-in for MiniJSON (prime31 style): jsonDecode gives Hashtable for objects, ArrayList for arrays,
// string, double for numbers, bool and null; parsing is handed on to LitJson. jsonEncode writes
// dictionaries, lists and primitives as JSON text.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using LitJson;

public class MiniJSON {
	/// <summary>The value of the JSON text, or null when the text is not valid JSON.</summary>
	public static object jsonDecode (string json) {
		if (string.IsNullOrEmpty(json)) return null;
		try {
			return Convert(JsonMapper.ToObject(json));
		} catch (Exception) {
			return null;
		}
	}

	/// <summary>JSON text of the value, or null when it holds something that has no JSON form.</summary>
	public static string jsonEncode (object json) {
		var sb = new StringBuilder();
		return Write(json, sb) ? sb.ToString() : null;
	}

	private static object Convert (JsonData data) {
		if (data == null) return null;
		switch (data.GetJsonType()) {
		case JsonType.Object:
			var table = new Hashtable();
			foreach (string key in data.Keys) table[key] = Convert(data[key]);
			return table;
		case JsonType.Array:
			var list = new ArrayList();
			for (int i = 0; i < data.Count; i++) list.Add(Convert(data[i]));
			return list;
		case JsonType.String:
			return (string)data;
		case JsonType.Int:
			return (double)(int)data;
		case JsonType.Long:
			return (double)(long)data;
		case JsonType.Double:
			return (double)data;
		case JsonType.Boolean:
			return (bool)data;
		default:
			return null;
		}
	}

	private static bool Write (object value, StringBuilder sb) {
		if (value == null) {
			sb.Append("null");
		} else if (value is string || value is char) {
			WriteString(value.ToString(), sb);
		} else if (value is bool) {
			sb.Append((bool)value ? "true" : "false");
		} else if (value is IDictionary) {
			var dict = (IDictionary)value;
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict) {
				if (!first) sb.Append(',');
				first = false;
				WriteString(entry.Key.ToString(), sb);
				sb.Append(':');
				if (!Write(entry.Value, sb)) return false;
			}
			sb.Append('}');
		} else if (value is IList) {
			sb.Append('[');
			bool first = true;
			foreach (object item in (IList)value) {
				if (!first) sb.Append(',');
				first = false;
				if (!Write(item, sb)) return false;
			}
			sb.Append(']');
		} else if (value is Enum) {
			sb.Append(System.Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
		} else if (value is float || value is double || value is decimal) {
			double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (double.IsNaN(d) || double.IsInfinity(d)) return false;
			sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
		} else if (value is IConvertible && value.GetType().IsPrimitive) {
			sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
		} else {
			return false;
		}
		return true;
	}

	private static void WriteString (string s, StringBuilder sb) {
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
