// Stand-in for MiniJSON (the public-domain Json.Serialize/Deserialize script), built on
// System.Text.Json. Deserialize gives what MiniJSON gives: Dictionary<string, object>,
// List<object>, long for whole numbers, double for others, string, bool and null; text that is
// not JSON gives null. Serialize writes dictionaries, lists, strings, bools, numbers (invariant
// culture) and the obscured number types as their plain numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using CodeStage.AntiCheat.ObscuredTypes;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return Read(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        map[p.Name] = Read(p.Value);
                    }
                    return map;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Read(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    long whole;
                    // MiniJSON itself looks only for a '.', so a number such as 1e5, or a whole
                    // number past long's range, fails its Int64.TryParse and comes back as 0
                    // there; this stub returns those as doubles instead.
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out whole))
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

        public static string Serialize(object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                IDictionary map = (IDictionary)value;
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in map)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(sb, entry.Key.ToString());
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IList)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IList)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else if (value is char)
            {
                WriteString(sb, value.ToString());
            }
            else if (value is float)
            {
                WriteReal(sb, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double || value is decimal)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                WriteReal(sb, d, d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is long || value is short || value is sbyte || value is byte ||
                     value is uint || value is ulong || value is ushort)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is ObscuredInt)
            {
                Write(sb, (int)(ObscuredInt)value);
            }
            else if (value is ObscuredLong)
            {
                Write(sb, (long)(ObscuredLong)value);
            }
            else if (value is ObscuredFloat)
            {
                Write(sb, (float)(ObscuredFloat)value);
            }
            else
            {
                // Anything else (ObscuredString among them) is written as the string of its value.
                WriteString(sb, value.ToString());
            }
        }

        // NaN and infinities are not JSON; they are written as 0 so the text stays readable.
        private static void WriteReal(StringBuilder sb, double value, string text)
        {
            sb.Append(double.IsNaN(value) || double.IsInfinity(value) ? "0" : text);
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
