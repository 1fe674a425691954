// Stand-in for SimpleJSON (the community JSON library): JSON.Parse and the node tree that StageList reads.
// As in the library, reading a key or index that is not there gives a "missing" node instead of throwing:
// its Value is "", AsInt 0, AsBool false, it is == null, and indexing it again gives another missing node.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] { get { return JSONMissing.Node; } }
        public virtual JSONNode this[int index] { get { return JSONMissing.Node; } }
        /// <summary>The text of a string, number or bool; "" for objects, arrays, null and missing nodes.</summary>
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        /// <summary>The values of an array or object, in file order (the library's old spelling).</summary>
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; } }
        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        /// <summary>"true"/"false" read as such; any other non-empty text reads as true.</summary>
        public virtual bool AsBool { get { bool b; return bool.TryParse(Value, out b) ? b : Value.Length > 0; } }

        internal virtual bool IsNullLike { get { return false; } }

        /// <summary>
        /// A null or missing node converts to "" here, because only a C# null reference gives null.
        /// The library tests with its own == null, so there a JSONNull or missing node converts to
        /// null.
        /// </summary>
        public static implicit operator string(JSONNode node) { return node is null ? null : node.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = a is null || a.IsNullLike;
            bool bNull = b is null || (b is JSONNode n && n.IsNullLike);
            // Two non-null nodes, or a node and a string, are equal here only when they are the
            // same reference. The library's JSONString, JSONNumber and JSONBool compare by value,
            // so node == "text" can be true there but is always false here.
            return aNull && bNull;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>The node written back as compact JSON text.</summary>
        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public sealed class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> entries = new List<KeyValuePair<string, JSONNode>>();

        internal void Set(string key, JSONNode value)
        {
            int i = entries.FindIndex(e => e.Key == key);
            if (i >= 0) entries[i] = new KeyValuePair<string, JSONNode>(key, value); // a repeated key keeps its place, last value wins
            else entries.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        public override JSONNode this[string key]
        {
            get { foreach (var e in entries) if (e.Key == key) return e.Value; return JSONMissing.Node; }
        }
        /// <summary>The value at that position in file order, as the library allows on objects.</summary>
        public override JSONNode this[int index]
        {
            // An index outside the object's entries gives a missing node here. The library's
            // JSONObject returns a C# null reference instead, so indexing that result again throws
            // there but not here.
            get { return index >= 0 && index < entries.Count ? entries[index].Value : JSONMissing.Node; }
        }
        public override int Count { get { return entries.Count; } }
        public override IEnumerable<JSONNode> Childs { get { foreach (var e in entries) yield return e.Value; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < entries.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, entries[i].Key);
                sb.Append(':');
                entries[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public sealed class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : JSONMissing.Node; }
        }
        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Childs { get { return items; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public sealed class JSONString : JSONNode
    {
        readonly string text;
        public JSONString(string text) { this.text = text ?? ""; }
        public override string Value { get { return text; } }
        internal override void Write(StringBuilder sb) { WriteString(sb, text); }
    }

    public sealed class JSONNumber : JSONNode
    {
        readonly double number;
        public JSONNumber(double number) { this.number = number; }
        public override string Value { get { return number.ToString("R", CultureInfo.InvariantCulture); } }
        public override double AsDouble { get { return number; } }
        public override bool AsBool { get { return number != 0; } }
        internal override void Write(StringBuilder sb) { sb.Append(Value); }
    }

    public sealed class JSONBool : JSONNode
    {
        readonly bool flag;
        public JSONBool(bool flag) { this.flag = flag; }
        public override string Value { get { return flag ? "true" : "false"; } }
        public override bool AsBool { get { return flag; } }
        internal override void Write(StringBuilder sb) { sb.Append(Value); }
    }

    public sealed class JSONNull : JSONNode
    {
        public static readonly JSONNull Node = new JSONNull();
        internal override bool IsNullLike { get { return true; } }
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }

    /// <summary>What reading an absent key or index gives: empty, == null, and indexable without throwing.</summary>
    sealed class JSONMissing : JSONNode
    {
        public static readonly JSONMissing Node = new JSONMissing();
        internal override bool IsNullLike { get { return true; } }
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }

    public static class JSON
    {
        /// <summary>Parses JSON text into a node tree; malformed text throws a FormatException naming the offset.</summary>
        public static JSONNode Parse(string text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));
            var p = new Parser(text);
            p.SkipSpace();
            if (p.pos < text.Length && text[p.pos] == '\uFEFF') { p.pos++; p.SkipSpace(); }
            JSONNode root = p.ReadValue();
            p.SkipSpace();
            if (p.pos < text.Length) throw p.Error("unexpected text after the value");
            return root;
        }

        sealed class Parser
        {
            readonly string s;
            public int pos;
            public Parser(string s) { this.s = s; }

            public FormatException Error(string what) { return new FormatException("JSON: " + what + " at offset " + pos); }

            public void SkipSpace() { while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++; }

            void Expect(char c)
            {
                SkipSpace();
                if (pos >= s.Length || s[pos] != c) throw Error("expected '" + c + "'");
                pos++;
            }

            public JSONNode ReadValue()
            {
                SkipSpace();
                if (pos >= s.Length) throw Error("unexpected end");
                char c = s[pos];
                if (c == '{') return ReadObject();
                if (c == '[') return ReadArray();
                if (c == '"') return new JSONString(ReadString());
                if (c == '-' || char.IsDigit(c)) return ReadNumber();
                if (Word("true")) return new JSONBool(true);
                if (Word("false")) return new JSONBool(false);
                if (Word("null")) return JSONNull.Node;
                // Any other character is an error here. The library's parser does not reject it:
                // it reads unquoted text as a token value.
                throw Error("unexpected character '" + c + "'");
            }

            bool Word(string w)
            {
                if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0) return false;
                pos += w.Length;
                return true;
            }

            JSONNode ReadObject()
            {
                var obj = new JSONObject();
                pos++;
                SkipSpace();
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace();
                    if (pos >= s.Length || s[pos] != '"') throw Error("expected a key string");
                    string key = ReadString();
                    Expect(':');
                    obj.Set(key, ReadValue());
                    SkipSpace();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect('}');
                    return obj;
                }
            }

            JSONNode ReadArray()
            {
                var arr = new JSONArray();
                pos++;
                SkipSpace();
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.items.Add(ReadValue());
                    SkipSpace();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(']');
                    return arr;
                }
            }

            string ReadString()
            {
                var sb = new StringBuilder();
                pos++;
                while (true)
                {
                    if (pos >= s.Length) throw Error("unterminated string");
                    char c = s[pos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (pos >= s.Length) throw Error("unterminated escape");
                    char e = s[pos++];
                    switch (e)
                    {
                        case '"': case '\\': case '/': sb.Append(e); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                                throw Error("bad \\u escape");
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        // An unknown escape throws here. The library's parser keeps the escaped
                        // character as it is.
                        default: throw Error("unknown escape '\\" + e + "'");
                    }
                }
            }

            JSONNode ReadNumber()
            {
                int start = pos;
                if (s[pos] == '-') pos++;
                while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.' || s[pos] == 'e' || s[pos] == 'E' || s[pos] == '+' || s[pos] == '-')) pos++;
                double d;
                if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    pos = start;
                    throw Error("bad number");
                }
                return new JSONNumber(d);
            }
        }
    }
}
