/*
 * Parses JSON text by recursive descent over a string and a shared position index, building Node
 * trees that callers see only as IJsonNode. Numbers and the literals true, false and null share
 * one kind and keep their source text, which AsInt and AsBool parse on demand. Objects keep their
 * members in a list in source order, so ToString writes them back in that order and duplicate keys
 * survive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// One parsed JSON value: a number (true, false and null keep their literal here), a string, an
/// array or an object.
/// </summary>
public interface IJsonNode
{
    jsontype type { get; }
    /// <summary>
    /// Throws KeyNotFoundException for a missing key, and InvalidOperationException on a node that is
    /// not an object.
    /// </summary>
    IJsonNode GetDictItem(string key);
    int AsInt();
    string AsString();
    bool AsBool();
}

/// <summary>
/// Reads JSON text into IJsonNode trees; ToString on a node writes it back as JSON.
/// </summary>
public static class MyJson
{
    class Node : IJsonNode
    {
        public jsontype kind;
        public string text;
        public List<Node> items = new List<Node>();
        public List<KeyValuePair<string, Node>> dict = new List<KeyValuePair<string, Node>>();

        public jsontype type { get { return kind; } }

        public IJsonNode GetDictItem(string key)
        {
            if (kind != jsontype.Object)
                throw new InvalidOperationException("not an object");
            // Linear search; with a duplicate key the first member in source order wins.
            foreach (var pair in dict)
                if (pair.Key == key)
                    return pair.Value;
            throw new KeyNotFoundException(key);
        }

        public int AsInt()
        {
            // Parses as a double and truncates toward zero, so 3.9 gives 3 and -2.5 gives -2; a
            // literal such as true, or a string that is not a number, throws FormatException.
            return (int)double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public string AsString()
        {
            // Strings come back unquoted and numbers or literals as their source text; arrays and
            // objects come back as JSON text.
            return kind == jsontype.Value_String || kind == jsontype.Value_Number ? text : ToString();
        }

        public bool AsBool()
        {
            // Checked before the kind, so a string whose text is exactly true also gives true;
            // other strings, arrays and objects give false. A number gives true unless it parses
            // to zero, so 0.0 is false and 2 is true.
            if (text == "true") return true;
            if (text == "false" || text == "null" || kind != jsontype.Value_Number) return false;
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) != 0;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        void Write(StringBuilder sb)
        {
            switch (kind)
            {
                case jsontype.Value_Number: sb.Append(text); break;
                case jsontype.Value_String: Quote(sb, text); break;
                case jsontype.Array:
                    sb.Append('[');
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        items[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
                // Reached by objects, the only other kind the parser assigns.
                default:
                    sb.Append('{');
                    for (int i = 0; i < dict.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Quote(sb, dict[i].Key);
                        sb.Append(':');
                        dict[i].Value.Write(sb);
                    }
                    sb.Append('}');
                    break;
            }
        }

        static void Quote(StringBuilder sb, string s)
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
                    default:
                        if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public static IJsonNode Parse(string str)
    {
        int pos = 0;
        Node node = ReadValue(str, ref pos);
        SkipSpace(str, ref pos);
        // Only whitespace may follow the value: for {} x the trailing x leaves pos at 3 of 4, so
        // this throws.
        if (pos != str.Length)
            throw new FormatException("unexpected text at " + pos);
        return node;
    }

    static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
    }

    /// <summary>
    /// Skips whitespace and returns the next character without consuming it; Expect is the variant
    /// that consumes.
    /// </summary>
    static char Next(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length)
            throw new FormatException("unexpected end of json");
        return s[pos];
    }

    static void Expect(string s, ref int pos, char c)
    {
        if (Next(s, ref pos) != c)
            throw new FormatException("expected '" + c + "' at " + pos);
        pos++;
    }

    static Node ReadValue(string s, ref int pos)
    {
        char c = Next(s, ref pos);
        Node node = new Node();
        if (c == '{')
        {
            node.kind = jsontype.Object;
            pos++;
            if (Next(s, ref pos) == '}') { pos++; return node; }
            while (true)
            {
                // Keys must be quoted, which also rejects a trailing comma: in {"a":1,} the
                // character after the comma is the closing brace.
                if (Next(s, ref pos) != '"')
                    throw new FormatException("expected a key at " + pos);
                string key = ReadString(s, ref pos);
                Expect(s, ref pos, ':');
                node.dict.Add(new KeyValuePair<string, Node>(key, ReadValue(s, ref pos)));
                if (Next(s, ref pos) == ',') { pos++; continue; }
                Expect(s, ref pos, '}');
                return node;
            }
        }
        if (c == '[')
        {
            node.kind = jsontype.Array;
            pos++;
            if (Next(s, ref pos) == ']') { pos++; return node; }
            while (true)
            {
                node.items.Add(ReadValue(s, ref pos));
                if (Next(s, ref pos) == ',') { pos++; continue; }
                Expect(s, ref pos, ']');
                return node;
            }
        }
        if (c == '"')
        {
            node.kind = jsontype.Value_String;
            node.text = ReadString(s, ref pos);
            return node;
        }
        // Anything not starting an object, array or string is read as a literal or a number.
        node.kind = jsontype.Value_Number;
        foreach (string literal in new[] { "true", "false", "null" })
        {
            // Matches on the prefix only, so in nullx the null is taken and the x is left for the
            // caller, which then rejects it.
            if (string.CompareOrdinal(s, pos, literal, 0, literal.Length) == 0)
            {
                pos += literal.Length;
                node.text = literal;
                return node;
            }
        }
        int start = pos;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
        double number;
        node.text = s.Substring(start, pos - start);
        if (!double.TryParse(node.text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            throw new FormatException("bad value at " + start);
        return node;
    }

    static string ReadString(string s, ref int pos)
    {
        var sb = new StringBuilder();
        // Entered with pos on the opening quote; returns with pos just past the closing one.
        pos++;
        while (true)
        {
            if (pos >= s.Length)
                throw new FormatException("unterminated string");
            char c = s[pos++];
            if (c == '"')
                return sb.ToString();
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (pos >= s.Length)
                throw new FormatException("unterminated string");
            char e = s[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    if (pos + 4 > s.Length)
                        throw new FormatException("bad escape");
                    sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                    pos += 4;
                    break;
                case '"': case '\\': case '/': sb.Append(e); break;
                default: throw new FormatException("bad escape \\" + e);
            }
        }
    }
}
