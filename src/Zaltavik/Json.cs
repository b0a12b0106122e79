using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Zaltavik {
    /// <summary>
    /// Untyped JSON: Deserialize turns text into Dictionary&lt;string, object&gt; (objects),
    /// List&lt;object&gt; (arrays), string, long (whole numbers), double (other numbers), bool or
    /// null, and gives null for text that is not valid JSON. Serialize writes dictionaries, lists,
    /// strings, numbers and bools as JSON; any other value is written as its ToString() text.
    /// Zero characters after the text (what is left of a fixed-size read buffer) end it.
    /// </summary>
    public static class Json {
        public static object Deserialize(string json) {
            if (json == null) {
                return null;
            }
            Parser parser = new Parser(json.TrimEnd('\0'));
            try {
                object value = parser.ParseValue();
                parser.SkipWhitespace();
                return parser.AtEnd ? value : null;
            } catch (FormatException) {
                return null;
            }
        }

        public static string Serialize(object obj) {
            StringBuilder builder = new StringBuilder();
            SerializeValue(obj, builder);
            return builder.ToString();
        }

        private static void SerializeValue(object value, StringBuilder builder) {
            if (value == null) {
                builder.Append("null");
            } else if (value is string) {
                SerializeString((string)value, builder);
            } else if (value is bool) {
                builder.Append((bool)value ? "true" : "false");
            } else if (value is char) {
                SerializeString(value.ToString(), builder);
            } else if (value is IDictionary) {
                SerializeObject((IDictionary)value, builder);
            } else if (value is IEnumerable) {
                SerializeArray((IEnumerable)value, builder);
            } else if (value is float) {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            } else if (value is double) {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            } else if (value is int || value is long || value is short || value is sbyte || value is byte
                || value is uint || value is ulong || value is ushort || value is decimal) {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            } else {
                SerializeString(value.ToString(), builder);
            }
        }

        private static void SerializeObject(IDictionary dictionary, StringBuilder builder) {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dictionary) {
                if (!first) {
                    builder.Append(',');
                }
                SerializeString(entry.Key.ToString(), builder);
                builder.Append(':');
                SerializeValue(entry.Value, builder);
                first = false;
            }
            builder.Append('}');
        }

        private static void SerializeArray(IEnumerable array, StringBuilder builder) {
            builder.Append('[');
            bool first = true;
            foreach (object item in array) {
                if (!first) {
                    builder.Append(',');
                }
                SerializeValue(item, builder);
                first = false;
            }
            builder.Append(']');
        }

        private static void SerializeString(string text, StringBuilder builder) {
            builder.Append('"');
            foreach (char c in text) {
                switch (c) {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ') {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        } else {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        /// <summary>
        /// Reads one JSON value at a time from the text; malformed text throws FormatException.
        /// </summary>
        private class Parser {
            private readonly string json;
            private int pos;

            public Parser(string json) {
                this.json = json;
            }

            public bool AtEnd {
                get { return pos >= json.Length; }
            }

            public void SkipWhitespace() {
                while (!AtEnd && char.IsWhiteSpace(json[pos])) {
                    pos++;
                }
            }

            public object ParseValue() {
                SkipWhitespace();
                if (AtEnd) {
                    throw new FormatException("Unexpected end of JSON");
                }
                char c = json[pos];
                switch (c) {
                    case '{': return ParseObject();
                    case '[': return ParseArray();
                    case '"': return ParseString();
                    case 't': ExpectWord("true"); return true;
                    case 'f': ExpectWord("false"); return false;
                    case 'n': ExpectWord("null"); return null;
                    default:
                        if (c == '-' || char.IsDigit(c)) {
                            return ParseNumber();
                        }
                        throw new FormatException("Unexpected character '" + c + "' at " + pos);
                }
            }

            private Dictionary<string, object> ParseObject() {
                Dictionary<string, object> result = new Dictionary<string, object>();
                pos++;
                SkipWhitespace();
                if (!AtEnd && json[pos] == '}') {
                    pos++;
                    return result;
                }
                while (true) {
                    SkipWhitespace();
                    if (AtEnd || json[pos] != '"') {
                        throw new FormatException("Expected a name at " + pos);
                    }
                    string name = ParseString();
                    SkipWhitespace();
                    Expect(':');
                    result[name] = ParseValue();
                    SkipWhitespace();
                    if (!AtEnd && json[pos] == ',') {
                        pos++;
                        continue;
                    }
                    Expect('}');
                    return result;
                }
            }

            private List<object> ParseArray() {
                List<object> result = new List<object>();
                pos++;
                SkipWhitespace();
                if (!AtEnd && json[pos] == ']') {
                    pos++;
                    return result;
                }
                while (true) {
                    result.Add(ParseValue());
                    SkipWhitespace();
                    if (!AtEnd && json[pos] == ',') {
                        pos++;
                        continue;
                    }
                    Expect(']');
                    return result;
                }
            }

            private string ParseString() {
                StringBuilder builder = new StringBuilder();
                pos++;
                while (true) {
                    if (AtEnd) {
                        throw new FormatException("Unterminated string");
                    }
                    char c = json[pos++];
                    if (c == '"') {
                        return builder.ToString();
                    }
                    if (c != '\\') {
                        builder.Append(c);
                        continue;
                    }
                    if (AtEnd) {
                        throw new FormatException("Unterminated string");
                    }
                    char escaped = json[pos++];
                    switch (escaped) {
                        case '"': builder.Append('"'); break;
                        case '\\': builder.Append('\\'); break;
                        case '/': builder.Append('/'); break;
                        case 'b': builder.Append('\b'); break;
                        case 'f': builder.Append('\f'); break;
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        case 't': builder.Append('\t'); break;
                        case 'u':
                            if (pos + 4 > json.Length) {
                                throw new FormatException("Bad \\u escape");
                            }
                            builder.Append((char)int.Parse(json.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            pos += 4;
                            break;
                        default:
                            throw new FormatException("Bad escape \\" + escaped);
                    }
                }
            }

            private object ParseNumber() {
                int start = pos;
                bool isWhole = true;
                while (!AtEnd && "+-0123456789.eE".IndexOf(json[pos]) >= 0) {
                    if ("eE.".IndexOf(json[pos]) >= 0) {
                        isWhole = false;
                    }
                    pos++;
                }
                string text = json.Substring(start, pos - start);
                long whole;
                if (isWhole && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole)) {
                    return whole;
                }
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
                    return number;
                }
                throw new FormatException("Bad number '" + text + "'");
            }

            private void ExpectWord(string word) {
                if (string.CompareOrdinal(json, pos, word, 0, word.Length) != 0) {
                    throw new FormatException("Expected " + word + " at " + pos);
                }
                pos += word.Length;
            }

            private void Expect(char c) {
                if (AtEnd || json[pos] != c) {
                    throw new FormatException("Expected '" + c + "' at " + pos);
                }
                pos++;
            }
        }
    }
}
