// Stand-in for MiniJSON: JSON text to Dictionary<string,object> / List<object> / string / long / double / bool / null, and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        // Returns null when the text is null or not valid JSON.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            var parser = new Parser(json);
            try
            {
                object value = parser.ReadValue();
                parser.SkipSpace();
                return parser.AtEnd ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null: sb.Append("null"); break;
                case string s: WriteString(sb, s); break;
                case char c: WriteString(sb, c.ToString()); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
                case decimal m: sb.Append(m.ToString(CultureInfo.InvariantCulture)); break;
                case Enum e: WriteString(sb, e.ToString()); break;
                case sbyte or byte or short or ushort or int or uint or long or ulong:
                    sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture)); break;
                case IDictionary dict:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry entry in dict)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteString(sb, entry.Key.ToString());
                        sb.Append(':');
                        Write(sb, entry.Value);
                    }
                    sb.Append('}');
                    break;
                case IEnumerable list:
                    sb.Append('[');
                    bool firstItem = true;
                    foreach (object item in list)
                    {
                        if (!firstItem) sb.Append(',');
                        firstItem = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    break;
                default: WriteString(sb, value.ToString()); break;
            }
        }

        static void WriteString(StringBuilder sb, string s)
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
                        if (c < 32 || c > 126) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        sealed class Parser
        {
            readonly string text;
            int pos;

            public Parser(string text) { this.text = text; }

            public bool AtEnd { get { return pos >= text.Length; } }

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
            }

            char Next()
            {
                if (pos >= text.Length) throw new FormatException("unexpected end of JSON");
                return text[pos++];
            }

            void Expect(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0) throw new FormatException("bad JSON literal");
                pos += word.Length;
            }

            public object ReadValue()
            {
                SkipSpace();
                if (AtEnd) throw new FormatException("unexpected end of JSON");
                char c = text[pos];
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return ReadString();
                    case 't': Expect("true"); return true;
                    case 'f': Expect("false"); return false;
                    case 'n': Expect("null"); return null;
                    default:
                        if (c == '-' || char.IsDigit(c)) return ReadNumber();
                        throw new FormatException("unexpected character in JSON");
                }
            }

            Dictionary<string, object> ReadObject()
            {
                var dict = new Dictionary<string, object>();
                pos++;
                SkipSpace();
                if (!AtEnd && text[pos] == '}') { pos++; return dict; }
                while (true)
                {
                    SkipSpace();
                    if (AtEnd || text[pos] != '"') throw new FormatException("object key expected");
                    string key = ReadString();
                    SkipSpace();
                    if (Next() != ':') throw new FormatException("':' expected");
                    dict[key] = ReadValue();
                    SkipSpace();
                    char c = Next();
                    if (c == '}') return dict;
                    if (c != ',') throw new FormatException("',' or '}' expected");
                }
            }

            List<object> ReadArray()
            {
                var list = new List<object>();
                pos++;
                SkipSpace();
                if (!AtEnd && text[pos] == ']') { pos++; return list; }
                while (true)
                {
                    list.Add(ReadValue());
                    SkipSpace();
                    char c = Next();
                    if (c == ']') return list;
                    if (c != ',') throw new FormatException("',' or ']' expected");
                }
            }

            string ReadString()
            {
                pos++;
                var sb = new StringBuilder();
                while (true)
                {
                    char c = Next();
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    c = Next();
                    switch (c)
                    {
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            if (pos + 4 > text.Length) throw new FormatException("bad \\u escape");
                            sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            pos += 4;
                            break;
                        default: sb.Append(c); break;
                    }
                }
            }

            object ReadNumber()
            {
                int start = pos;
                while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0) pos++;
                string number = text.Substring(start, pos - start);
                if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0
                    && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l))
                    return l;
                if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
                throw new FormatException("bad JSON number");
            }
        }
    }
}
