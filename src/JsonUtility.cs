/*
 * Parses JSON text into JsonValue trees with a recursive-descent reader, writes trees back through
 * JsonValue.Write, and adds JavaScript-style escaping for JSON carried inside strings. TryParse
 * drives the parse: it skips whitespace, reads one value through ParseValue, which dispatches on
 * the first character to the object, array, string, number or literal reader, and then requires
 * the text to end. Each reader advances a shared pos by reference and returns false at the first
 * error, which the public entry points turn into JsonNull. Key lookups with defaults sit on top
 * for reading configs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJson
{
	public static class JsonUtility
	{
		// Parses JSON text. Empty or malformed text gives JsonNull.
		public static JsonValue ToObject(string text)
		{
			JsonValue result;
			if (!TryParse(text, out result))
			{
				return JsonNull.GetInstance();
			}
			return result;
		}

		// JSON text kept in a string field: either plain, or escaped by ToStringForJS.
		public static JsonValue ToObjectFromJS(string text)
		{
			JsonValue result;
			// The plain parse comes first, so plain text is never unescaped; the escaped form
			// {\"a\":1} fails the first parse, unescapes to {"a":1} and then parses.
			if (TryParse(text, out result) || TryParse(UnEscapeJavascriptString(text), out result))
			{
				return result;
			}
			return JsonNull.GetInstance();
		}

		public static string ToString(JsonValue json)
		{
			// A C# null writes as the JSON literal null instead of throwing.
			if (json == null)
			{
				return "null";
			}
			StringBuilder sb = new StringBuilder();
			json.Write(sb);
			return sb.ToString();
		}

		// The JSON text escaped to travel inside a string; ToObjectFromJS reads it back.
		public static string ToStringForJS(JsonValue json)
		{
			return EscapeJavascriptString(ToString(json));
		}

		// Backslash-escapes quotes, backslashes and control characters, as in a JavaScript string
		// literal; other characters, non-ASCII included, stay as they are.
		public static string EscapeJavascriptString(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder(text.Length + 8);
			JsonValue.AppendEscaped(sb, text, true);
			return sb.ToString();
		}

		// Undoes EscapeJavascriptString, and also reads \/, \0, \xXX and \uXXXX. An unknown escape
		// gives the escaped character; a backslash at the end stays.
		public static string UnEscapeJavascriptString(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			// Text with no backslash comes back as the same string, without copying.
			if (text.IndexOf('\\') < 0)
			{
				return text;
			}
			StringBuilder sb = new StringBuilder(text.Length);
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i++];
				if (c != '\\' || i >= text.Length)
				{
					sb.Append(c);
					continue;
				}
				char e = text[i++];
				int code;
				switch (e)
				{
				case 'b':
					sb.Append('\b');
					break;
				case 'f':
					sb.Append('\f');
					break;
				case 'n':
					sb.Append('\n');
					break;
				case 'r':
					sb.Append('\r');
					break;
				case 't':
					sb.Append('\t');
					break;
				case 'v':
					sb.Append('\v');
					break;
				case '0':
					sb.Append('\0');
					break;
				case 'u':
					if (TryReadHex(text, i, 4, out code))
					{
						sb.Append((char)code);
						i += 4;
					}
					else
					{
						sb.Append(e);
					}
					break;
				case 'x':
					if (TryReadHex(text, i, 2, out code))
					{
						sb.Append((char)code);
						i += 2;
					}
					else
					{
						sb.Append(e);
					}
					break;
				default:
					sb.Append(e);
					break;
				}
			}
			return sb.ToString();
		}

		// Replaces the list's content with the array's items as ints; anything but an array
		// leaves it empty.
		public static void CopyJsonToIntList(JsonValue json, List<int> list)
		{
			// Cleared even when the input is null or not an array, so stale entries never survive
			// a call.
			list.Clear();
			if (json == null || !json.IsArray())
			{
				return;
			}
			for (int i = 0; i < json.GetLength(); ++i)
			{
				list.Add(json.Get(i).GetInt());
			}
		}

		// The key's value, or the default when the key is missing or null.
		public static int GetInt(JsonValue json, string key, int defaultValue)
		{
			JsonValue item = json == null ? JsonNull.GetInstance() : json.Get(key);
			// A key present with a JSON null value also gives the default, so {"n":null} and {}
			// read the same.
			return item.IsNull() ? defaultValue : item.GetInt();
		}

		public static long GetLong(JsonValue json, string key, long defaultValue)
		{
			JsonValue item = json == null ? JsonNull.GetInstance() : json.Get(key);
			return item.IsNull() ? defaultValue : item.GetLong();
		}

		public static string GetString(JsonValue json, string key, string defaultValue)
		{
			JsonValue item = json == null ? JsonNull.GetInstance() : json.Get(key);
			return item.IsNull() ? defaultValue : item.GetString();
		}

		public static bool GetBoolean(JsonValue json, string key, bool defaultValue)
		{
			JsonValue item = json == null ? JsonNull.GetInstance() : json.Get(key);
			return item.IsNull() ? defaultValue : item.GetBoolean();
		}

		private static bool TryParse(string text, out JsonValue result)
		{
			result = null;
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			int pos = 0;
			SkipSpace(text, ref pos);
			if (!ParseValue(text, ref pos, out result))
			{
				result = null;
				return false;
			}
			SkipSpace(text, ref pos);
			// Anything but whitespace after the first value fails the whole parse: "1 2" and "{}x"
			// both give false.
			if (pos != text.Length)
			{
				result = null;
				return false;
			}
			return true;
		}

		private static void SkipSpace(string text, ref int pos)
		{
			// U+FEFF is skipped as well, so text with a byte order mark left at its start still
			// parses.
			while (pos < text.Length && (char.IsWhiteSpace(text[pos]) || text[pos] == '\uFEFF'))
			{
				++pos;
			}
		}

		private static bool ParseValue(string text, ref int pos, out JsonValue result)
		{
			result = null;
			if (pos >= text.Length)
			{
				return false;
			}
			char c = text[pos];
			// The first character picks the reader; letters fall through to the literals, and
			// anything else, such as ' or +, fails.
			if (c == '{')
			{
				return ParseObject(text, ref pos, out result);
			}
			if (c == '[')
			{
				return ParseArray(text, ref pos, out result);
			}
			if (c == '"')
			{
				string value;
				if (!ParseString(text, ref pos, out value))
				{
					return false;
				}
				result = new JsonValue(value);
				return true;
			}
			if (c == '-' || (c >= '0' && c <= '9'))
			{
				return ParseNumber(text, ref pos, out result);
			}
			// MatchWord checks for no boundary after the word: in "truex" it matches true, and the
			// trailing x then fails in the caller.
			if (MatchWord(text, ref pos, "true"))
			{
				result = new JsonValue(true);
				return true;
			}
			if (MatchWord(text, ref pos, "false"))
			{
				result = new JsonValue(false);
				return true;
			}
			if (MatchWord(text, ref pos, "null"))
			{
				result = JsonNull.GetInstance();
				return true;
			}
			return false;
		}

		private static bool ParseObject(string text, ref int pos, out JsonValue result)
		{
			result = JsonValue.Object();
			++pos;
			SkipSpace(text, ref pos);
			// An empty {} is handled before the loop, because the loop needs at least one key.
			if (pos < text.Length && text[pos] == '}')
			{
				++pos;
				return true;
			}
			while (true)
			{
				SkipSpace(text, ref pos);
				string key;
				// Keys must be double-quoted strings; an unquoted key or a comma right after {
				// fails.
				if (pos >= text.Length || text[pos] != '"' || !ParseString(text, ref pos, out key))
				{
					return false;
				}
				SkipSpace(text, ref pos);
				if (pos >= text.Length || text[pos] != ':')
				{
					return false;
				}
				++pos;
				SkipSpace(text, ref pos);
				JsonValue item;
				if (!ParseValue(text, ref pos, out item))
				{
					return false;
				}
				result.Add(key, item);
				bool done;
				if (!ParseSeparator(text, ref pos, '}', out done))
				{
					return false;
				}
				if (done)
				{
					return true;
				}
			}
		}

		private static bool ParseArray(string text, ref int pos, out JsonValue result)
		{
			result = JsonValue.Array();
			++pos;
			SkipSpace(text, ref pos);
			if (pos < text.Length && text[pos] == ']')
			{
				++pos;
				return true;
			}
			while (true)
			{
				SkipSpace(text, ref pos);
				JsonValue item;
				// After a comma another value is required, so a trailing comma, as in [1,], fails
				// here on the ].
				if (!ParseValue(text, ref pos, out item))
				{
					return false;
				}
				result.Add(item);
				bool done;
				if (!ParseSeparator(text, ref pos, ']', out done))
				{
					return false;
				}
				if (done)
				{
					return true;
				}
			}
		}

		// After an item: a comma is passed and another item follows; the closing bracket is passed and
		// ends the list (done); anything else, or the end of the text, is an error.
		private static bool ParseSeparator(string text, ref int pos, char close, out bool done)
		{
			done = false;
			SkipSpace(text, ref pos);
			if (pos >= text.Length)
			{
				return false;
			}
			if (text[pos] == close)
			{
				done = true;
			}
			else if (text[pos] != ',')
			{
				return false;
			}
			++pos;
			return true;
		}

		private static bool ParseString(string text, ref int pos, out string result)
		{
			result = null;
			StringBuilder sb = new StringBuilder();
			++pos;
			while (pos < text.Length)
			{
				// Raw control characters inside the quotes are accepted and kept as they are.
				char c = text[pos++];
				if (c == '"')
				{
					result = sb.ToString();
					return true;
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= text.Length)
				{
					return false;
				}
				char e = text[pos++];
				switch (e)
				{
				case '"':
				case '\\':
				case '/':
					sb.Append(e);
					break;
				case 'b':
					sb.Append('\b');
					break;
				case 'f':
					sb.Append('\f');
					break;
				case 'n':
					sb.Append('\n');
					break;
				case 'r':
					sb.Append('\r');
					break;
				case 't':
					sb.Append('\t');
					break;
				case 'u':
					int code;
					if (!TryReadHex(text, pos, 4, out code))
					{
						return false;
					}
					sb.Append((char)code);
					pos += 4;
					break;
				default:
					// Stricter than UnEscapeJavascriptString: \x, \v, \0 or any unknown escape
					// rejects the text.
					return false;
				}
			}
			// The text ended before the closing quote.
			return false;
		}

		private static bool ParseNumber(string text, ref int pos, out JsonValue result)
		{
			result = null;
			int start = pos;
			bool isReal = false;
			// ParseValue only calls this on a minus or a digit, so no bounds check is needed here.
			if (text[pos] == '-')
			{
				++pos;
			}
			int digits = SkipDigits(text, ref pos);
			// A lone minus, as in "-x", has no digits and fails.
			if (digits == 0)
			{
				return false;
			}
			if (pos < text.Length && text[pos] == '.')
			{
				isReal = true;
				++pos;
				// A dot needs digits after it: "1." fails and "1.5" passes.
				if (SkipDigits(text, ref pos) == 0)
				{
					return false;
				}
			}
			if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E'))
			{
				isReal = true;
				++pos;
				if (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
				{
					++pos;
				}
				if (SkipDigits(text, ref pos) == 0)
				{
					return false;
				}
			}
			string number = text.Substring(start, pos - start);
			long integer;
			// Integers go to long; one too large for long, such as twenty nines, fails TryParse
			// and becomes a double. Leading zeros, as in 007, are accepted.
			if (!isReal && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
			{
				result = new JsonValue(integer);
				return true;
			}
			double real;
			if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
			{
				return false;
			}
			result = new JsonValue(real);
			return true;
		}

		private static int SkipDigits(string text, ref int pos)
		{
			int start = pos;
			while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9')
			{
				++pos;
			}
			return pos - start;
		}

		private static bool MatchWord(string text, ref int pos, string word)
		{
			// Compares at most the characters left, so a word cut off by the end of the text does
			// not match.
			if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
			{
				return false;
			}
			pos += word.Length;
			return true;
		}

		private static bool TryReadHex(string text, int pos, int length, out int code)
		{
			code = 0;
			// Too few characters left fails instead of reading past the end.
			if (pos + length > text.Length)
			{
				return false;
			}
			for (int i = 0; i < length; ++i)
			{
				char c = text[pos + i];
				int digit;
				if (c >= '0' && c <= '9')
				{
					digit = c - '0';
				}
				else if (c >= 'a' && c <= 'f')
				{
					digit = c - 'a' + 10;
				}
				else if (c >= 'A' && c <= 'F')
				{
					digit = c - 'A' + 10;
				}
				else
				{
					return false;
				}
				// Each digit shifts the code one hex place: "00Ff" goes 0, 0, 15, then 15*16+15 =
				// 255.
				code = code * 16 + digit;
			}
			return true;
		}
	}
}
