using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJson
{
	// A JSON value: an object (keys keep the order they were added in), an array, a string,
	// an integer (long), a floating number (double), a boolean, or null (JsonNull).
	// Reading never throws: a missing key or index gives JsonNull, and a getter on a value of
	// another kind converts it or gives the default (0, false, "").
	public class JsonValue
	{
		private object value_;

		public JsonValue()
		{
			value_ = new OrderedDictionary<string, JsonValue>();
		}

		internal JsonValue(object value)
		{
			value_ = value;
		}

		public static JsonValue Object()
		{
			return new JsonValue();
		}

		public static JsonValue Array()
		{
			return new JsonValue(new List<JsonValue>());
		}

		public bool IsNull()
		{
			return value_ == null;
		}

		public bool IsObject()
		{
			return value_ is OrderedDictionary<string, JsonValue>;
		}

		public bool IsArray()
		{
			return value_ is List<JsonValue>;
		}

		// The CLR type of the value: string, long, double, bool, List<JsonValue> or
		// OrderedDictionary<string, JsonValue>; null for JsonNull.
		public Type GetValueType()
		{
			return value_ == null ? null : value_.GetType();
		}

		public JsonValue Get(string key)
		{
			OrderedDictionary<string, JsonValue> members = value_ as OrderedDictionary<string, JsonValue>;
			JsonValue item;
			if (members != null && key != null && members.TryGetValue(key, out item))
			{
				return item;
			}
			return JsonNull.GetInstance();
		}

		public JsonValue Get(int index)
		{
			List<JsonValue> items = value_ as List<JsonValue>;
			if (items != null && index >= 0 && index < items.Count)
			{
				return items[index];
			}
			return JsonNull.GetInstance();
		}

		// Array: the item count; object: the key count; string: its length; otherwise 0.
		public int GetLength()
		{
			if (value_ is List<JsonValue>)
			{
				return ((List<JsonValue>)value_).Count;
			}
			if (value_ is OrderedDictionary<string, JsonValue>)
			{
				return ((OrderedDictionary<string, JsonValue>)value_).Count;
			}
			if (value_ is string)
			{
				return ((string)value_).Length;
			}
			return 0;
		}

		public string[] GetKeys()
		{
			OrderedDictionary<string, JsonValue> members = value_ as OrderedDictionary<string, JsonValue>;
			if (members == null)
			{
				return new string[0];
			}
			string[] keys = new string[members.Count];
			members.Keys.CopyTo(keys, 0);
			return keys;
		}

		// The key's value, or the default when the key is missing or null.
		public int GetInt(string key, int defaultValue)
		{
			JsonValue item = Get(key);
			return item.IsNull() ? defaultValue : item.GetInt();
		}

		public string GetString()
		{
			if (value_ == null)
			{
				return string.Empty;
			}
			if (value_ is string)
			{
				return (string)value_;
			}
			if (value_ is long)
			{
				return ((long)value_).ToString(CultureInfo.InvariantCulture);
			}
			if (value_ is double)
			{
				return ((double)value_).ToString("R", CultureInfo.InvariantCulture);
			}
			if (value_ is bool)
			{
				return (bool)value_ ? "true" : "false";
			}
			return JsonUtility.ToString(this);
		}

		public int GetInt()
		{
			return (int)GetLong();
		}

		public long GetLong()
		{
			if (value_ is long)
			{
				return (long)value_;
			}
			if (value_ is double)
			{
				return (long)(double)value_;
			}
			if (value_ is bool)
			{
				return (bool)value_ ? 1 : 0;
			}
			if (value_ is string)
			{
				string text = ((string)value_).Trim();
				long number;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					return number;
				}
				double real;
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real) && !double.IsNaN(real))
				{
					return (long)real;
				}
			}
			return 0;
		}

		public float GetFloat()
		{
			return (float)GetDouble();
		}

		public double GetDouble()
		{
			if (value_ is double)
			{
				return (double)value_;
			}
			if (value_ is long)
			{
				return (long)value_;
			}
			if (value_ is bool)
			{
				return (bool)value_ ? 1 : 0;
			}
			if (value_ is string)
			{
				double real;
				if (double.TryParse(((string)value_).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out real))
				{
					return real;
				}
			}
			return 0;
		}

		// Numbers are true when not 0; strings when "true" or a number other than 0.
		public bool GetBoolean()
		{
			if (value_ is bool)
			{
				return (bool)value_;
			}
			if (value_ is long || value_ is double)
			{
				return GetDouble() != 0;
			}
			if (value_ is string)
			{
				if (string.Equals(((string)value_).Trim(), "true", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
				return GetDouble() != 0;
			}
			return false;
		}

		// On an object, adds the key or replaces its value in place; ignored on anything else.
		public void Add(string key, JsonValue value)
		{
			OrderedDictionary<string, JsonValue> members = value_ as OrderedDictionary<string, JsonValue>;
			if (members != null && key != null)
			{
				members[key] = value ?? JsonNull.GetInstance();
			}
		}

		public void Add(string key, string value)
		{
			Add(key, Wrap(value));
		}

		public void Add(string key, int value)
		{
			Add(key, new JsonValue((long)value));
		}

		public void Add(string key, long value)
		{
			Add(key, new JsonValue(value));
		}

		public void Add(string key, float value)
		{
			Add(key, new JsonValue(FromFloat(value)));
		}

		public void Add(string key, double value)
		{
			Add(key, new JsonValue(value));
		}

		public void Add(string key, bool value)
		{
			Add(key, new JsonValue(value));
		}

		// On an array, appends; ignored on anything else.
		public void Add(JsonValue value)
		{
			List<JsonValue> items = value_ as List<JsonValue>;
			if (items != null)
			{
				items.Add(value ?? JsonNull.GetInstance());
			}
		}

		public void Add(string value)
		{
			Add(Wrap(value));
		}

		public void Add(int value)
		{
			Add(new JsonValue((long)value));
		}

		public void Remove(string key)
		{
			OrderedDictionary<string, JsonValue> members = value_ as OrderedDictionary<string, JsonValue>;
			if (members != null && key != null)
			{
				members.Remove(key);
			}
		}

		// Objects and arrays give their JSON text; a string, number or boolean gives its plain
		// text (as GetString), and null gives "".
		public override string ToString()
		{
			return GetString();
		}

		internal void Write(StringBuilder sb)
		{
			if (value_ == null)
			{
				sb.Append("null");
			}
			else if (value_ is string)
			{
				WriteString(sb, (string)value_);
			}
			else if (value_ is long)
			{
				sb.Append(((long)value_).ToString(CultureInfo.InvariantCulture));
			}
			else if (value_ is double)
			{
				double real = (double)value_;
				if (double.IsNaN(real) || double.IsInfinity(real))
				{
					sb.Append("null");
					return;
				}
				string text = real.ToString("R", CultureInfo.InvariantCulture);
				sb.Append(text);
				// A floating number keeps a fraction or exponent, so it reads back as one.
				if (text.IndexOfAny(new char[] { '.', 'E', 'e' }) < 0)
				{
					sb.Append(".0");
				}
			}
			else if (value_ is bool)
			{
				sb.Append((bool)value_ ? "true" : "false");
			}
			else if (value_ is List<JsonValue>)
			{
				List<JsonValue> items = (List<JsonValue>)value_;
				sb.Append('[');
				for (int i = 0; i < items.Count; ++i)
				{
					if (i > 0)
					{
						sb.Append(',');
					}
					items[i].Write(sb);
				}
				sb.Append(']');
			}
			else
			{
				OrderedDictionary<string, JsonValue> members = (OrderedDictionary<string, JsonValue>)value_;
				sb.Append('{');
				bool first = true;
				foreach (KeyValuePair<string, JsonValue> pair in members)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					WriteString(sb, pair.Key);
					sb.Append(':');
					pair.Value.Write(sb);
				}
				sb.Append('}');
			}
		}

		// Quotes, backslashes and control characters are escaped; other characters, non-ASCII
		// included, are written as they are.
		private static void WriteString(StringBuilder sb, string text)
		{
			sb.Append('"');
			AppendEscaped(sb, text, false);
			sb.Append('"');
		}

		// With quoteSingle, single quotes are escaped too, as in a JavaScript string literal.
		internal static void AppendEscaped(StringBuilder sb, string text, bool quoteSingle)
		{
			for (int i = 0; i < text.Length; ++i)
			{
				char c = text[i];
				switch (c)
				{
				case '"':
					sb.Append("\\\"");
					break;
				case '\\':
					sb.Append("\\\\");
					break;
				case '\b':
					sb.Append("\\b");
					break;
				case '\f':
					sb.Append("\\f");
					break;
				case '\n':
					sb.Append("\\n");
					break;
				case '\r':
					sb.Append("\\r");
					break;
				case '\t':
					sb.Append("\\t");
					break;
				default:
					if (c < ' ' || c == '\u2028' || c == '\u2029')
					{
						sb.Append("\\u");
						sb.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					}
					else if (c == '\'' && quoteSingle)
					{
						sb.Append("\\'");
					}
					else
					{
						sb.Append(c);
					}
					break;
				}
			}
		}

		private static JsonValue Wrap(string value)
		{
			if (value == null)
			{
				return JsonNull.GetInstance();
			}
			return new JsonValue(value);
		}

		// Keeps the float's shortest text, so 0.1f is written as 0.1.
		private static double FromFloat(float value)
		{
			if (float.IsNaN(value) || float.IsInfinity(value))
			{
				return value;
			}
			return double.Parse(value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}
	}
}
