// Stands in for JSONObject, the JSON class for Unity that the scripts use (the original is not
// served): a small replacement with only the members src/ calls. Parse and print, the
// constructors, the indexers, the value fields and AddField.
// A string value keeps its text as it stands between the quotes, escapes included, and prints back
// unchanged (GameManager reads bdConfig with .str.Replace("\\", "") to get the JSON inside it).
// A parsed number prints back as it was written. A null, empty or unparsable text gives a null
// object (IsNull), as on a device before the app answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    enum Kind { Null, String, Number, Object, Array, Bool }

    Kind kind = Kind.Null;
    List<string> keys;
    string numberText;

    /// <summary>The children of an array or object; null for other values.</summary>
    public List<JSONObject> list;
    /// <summary>A string value's text between its quotes (escapes kept); null for other values.</summary>
    public string str;
    /// <summary>A number's integer value (truncated).</summary>
    public long i;
    /// <summary>A number's value.</summary>
    public float n;
    public bool b;

    public float f => n;
    public bool IsNull => kind == Kind.Null;
    /// <summary>Children of an array or object; 0 for other values.</summary>
    public int Count => list == null ? 0 : list.Count;

    public JSONObject() { }

    public JSONObject(string str) : this(str, -2, false, false) { }

    /// <summary>maxDepth, storeExcessLevels and strict are accepted as the original takes them; parsing is always full.</summary>
    public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
    {
        if (string.IsNullOrEmpty(str)) return;
        var p = new Parser(str);
        JSONObject parsed = null;
        try
        {
            p.SkipWs();
            parsed = p.ReadValue();
        }
        catch (FormatException e)
        {
            UnityEngine.Debug.Log("JSONObject: improper JSON formatting (" + e.Message + "): " + Shorten(str));
        }
        if (parsed != null) CopyFrom(parsed);
    }

    public JSONObject this[string key]
    {
        get
        {
            if (kind != Kind.Object) return null;
            int idx = keys.IndexOf(key);
            return idx < 0 ? null : list[idx];
        }
    }

    public JSONObject this[int index]
    {
        get
        {
            if (list == null || index < 0 || index >= list.Count) return null;
            return list[index];
        }
    }

    public bool HasField(string name) => kind == Kind.Object && keys.Contains(name);

    public void AddField(string name, string val) => Add(name, StringValue(val));
    public void AddField(string name, int val) => Add(name, NumberValue(val, val.ToString(CultureInfo.InvariantCulture)));
    public void AddField(string name, long val) => Add(name, NumberValue(val, val.ToString(CultureInfo.InvariantCulture)));
    public void AddField(string name, float val) => Add(name, FloatValue(val));
    public void AddField(string name, bool val) => Add(name, new JSONObject { kind = Kind.Bool, b = val });
    /// <summary>
    /// A null obj is added here as a null value, where the library's AddField adds nothing for a
    /// null object.
    /// </summary>
    public void AddField(string name, JSONObject obj) => Add(name, obj ?? new JSONObject());

    public int ToInt()
    {
        switch (kind)
        {
            case Kind.Number: return (int)i;
            case Kind.Bool: return b ? 1 : 0;
            case Kind.String:
                if (long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return (int)l;
                if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (int)d;
                return 0;
            default: return 0;
        }
    }

    public float ToFloat()
    {
        switch (kind)
        {
            case Kind.Number: return n;
            case Kind.Bool: return b ? 1 : 0;
            case Kind.String:
                return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (float)d : 0;
            default: return 0;
        }
    }

    /// <summary>The value of b (false for a missing field).</summary>
    public static explicit operator bool(JSONObject o) => !ReferenceEquals(o, null) && o.b;

    /// <summary>Compact JSON; a string value between its quotes.</summary>
    public override string ToString()
    {
        var sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    // ---- building ----

    void Add(string name, JSONObject value)
    {
        if (kind != Kind.Object)
        {
            var old = kind == Kind.Array ? list : null;
            Clear();
            kind = Kind.Object;
            keys = new List<string>();
            list = new List<JSONObject>();
            if (old != null)
                for (int k = 0; k < old.Count; k++) { keys.Add(k.ToString(CultureInfo.InvariantCulture)); list.Add(old[k]); }
        }
        keys.Add(name);
        list.Add(value);
    }

    void Clear()
    {
        kind = Kind.Null; keys = null; list = null; str = null; numberText = null; i = 0; n = 0; b = false;
    }

    void CopyFrom(JSONObject o)
    {
        kind = o.kind; keys = o.keys; list = o.list; str = o.str; numberText = o.numberText; i = o.i; n = o.n; b = o.b;
    }

    static JSONObject StringValue(string text)
    {
        // A null string prints as "", as the original does.
        return new JSONObject { kind = Kind.String, str = Escape(text ?? "") };
    }

    static JSONObject NumberValue(long v, string text) => new JSONObject { kind = Kind.Number, i = v, n = v, numberText = text };

    static JSONObject FloatValue(float v)
    {
        string text = float.IsNaN(v) || float.IsInfinity(v) ? "null" : v.ToString("R", CultureInfo.InvariantCulture);
        long whole = float.IsNaN(v) || float.IsInfinity(v) ? 0 : (long)v;
        return new JSONObject { kind = Kind.Number, n = v, i = whole, numberText = text };
    }

    /// <summary>
    /// Makes an added text safe between quotes: escapes already in it stay as they are (so a .str
    /// passed on prints unchanged); a bare quote, a stray backslash and control characters are escaped.
    /// </summary>
    static string Escape(string s)
    {
        StringBuilder sb = null;
        for (int k = 0; k < s.Length; k++)
        {
            char c = s[k];
            string rep = null;
            if (c == '\\')
            {
                if (k + 1 < s.Length && "\"\\/bfnrtu".IndexOf(s[k + 1]) >= 0)
                {
                    sb?.Append(c).Append(s[k + 1]);
                    k++;
                    continue;
                }
                rep = "\\\\";
            }
            else if (c == '"') rep = "\\\"";
            else if (c == '\n') rep = "\\n";
            else if (c == '\r') rep = "\\r";
            else if (c == '\t') rep = "\\t";
            else if (c < ' ') rep = "\\u" + ((int)c).ToString("x4");
            if (rep != null)
            {
                if (sb == null) sb = new StringBuilder(s, 0, k, s.Length + 8);
                sb.Append(rep);
            }
            else sb?.Append(c);
        }
        return sb == null ? s : sb.ToString();
    }

    // ---- printing ----

    void Print(StringBuilder sb)
    {
        switch (kind)
        {
            case Kind.String: sb.Append('"').Append(str).Append('"'); break;
            case Kind.Number: sb.Append(numberText ?? n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Kind.Bool: sb.Append(b ? "true" : "false"); break;
            case Kind.Object:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    sb.Append('"').Append(keys[k]).Append("\":");
                    PrintChild(sb, list[k]);
                }
                sb.Append('}');
                break;
            case Kind.Array:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    PrintChild(sb, list[k]);
                }
                sb.Append(']');
                break;
            default: sb.Append("null"); break;
        }
    }

    static void PrintChild(StringBuilder sb, JSONObject child)
    {
        if (child == null) sb.Append("null");
        else child.Print(sb);
    }

    static string Shorten(string s) => s.Length <= 120 ? s : s.Substring(0, 120) + "...";

    // ---- parsing ----

    sealed class Parser
    {
        readonly string s;
        int pos;

        public Parser(string text)
        {
            s = text;
            if (s.Length > 0 && s[0] == '\uFEFF') pos = 1;
        }

        public void SkipWs()
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        FormatException Error(string what) => new FormatException(what + " at " + pos);

        public JSONObject ReadValue()
        {
            if (pos >= s.Length) throw Error("unexpected end");
            char c = s[pos];
            switch (c)
            {
                case '{': return ReadObject();
                case '[': return ReadArray();
                case '"': return new JSONObject { kind = Kind.String, str = ReadRawString() };
                case 't': Expect("true"); return new JSONObject { kind = Kind.Bool, b = true };
                case 'f': Expect("false"); return new JSONObject { kind = Kind.Bool, b = false };
                case 'n': Expect("null"); return new JSONObject();
                default:
                    if (c == '-' || c == '+' || c == '.' || (c >= '0' && c <= '9')) return ReadNumber();
                    throw Error("unexpected '" + c + "'");
            }
        }

        void Expect(string word)
        {
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) throw Error("expected " + word);
            pos += word.Length;
        }

        JSONObject ReadObject()
        {
            var o = new JSONObject { kind = Kind.Object, keys = new List<string>(), list = new List<JSONObject>() };
            pos++;
            SkipWs();
            if (pos < s.Length && s[pos] == '}') { pos++; return o; }
            while (true)
            {
                SkipWs();
                if (pos >= s.Length || s[pos] != '"') throw Error("expected a key");
                string key = ReadRawString();
                SkipWs();
                if (pos >= s.Length || s[pos] != ':') throw Error("expected ':'");
                pos++;
                SkipWs();
                o.keys.Add(key);
                o.list.Add(ReadValue());
                SkipWs();
                if (pos >= s.Length) throw Error("unexpected end");
                if (s[pos] == ',') { pos++; continue; }
                if (s[pos] == '}') { pos++; return o; }
                throw Error("expected ',' or '}'");
            }
        }

        JSONObject ReadArray()
        {
            var o = new JSONObject { kind = Kind.Array, list = new List<JSONObject>() };
            pos++;
            SkipWs();
            if (pos < s.Length && s[pos] == ']') { pos++; return o; }
            while (true)
            {
                SkipWs();
                o.list.Add(ReadValue());
                SkipWs();
                if (pos >= s.Length) throw Error("unexpected end");
                if (s[pos] == ',') { pos++; continue; }
                if (s[pos] == ']') { pos++; return o; }
                throw Error("expected ',' or ']'");
            }
        }

        /// <summary>The text between the quotes as it stands, escapes included.</summary>
        string ReadRawString()
        {
            int start = ++pos;
            while (pos < s.Length)
            {
                char c = s[pos];
                if (c == '\\') { pos += 2; continue; }
                if (c == '"')
                {
                    string raw = s.Substring(start, pos - start);
                    pos++;
                    return raw;
                }
                pos++;
            }
            throw Error("unterminated string");
        }

        JSONObject ReadNumber()
        {
            int start = pos;
            while (pos < s.Length && "+-.0123456789eE".IndexOf(s[pos]) >= 0) pos++;
            string text = s.Substring(start, pos - start);
            var o = new JSONObject { kind = Kind.Number, numberText = text };
            if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l))
            {
                o.i = l;
                o.n = l;
            }
            else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
            {
                o.n = (float)d;
                o.i = d >= long.MaxValue ? long.MaxValue : d <= long.MinValue ? long.MinValue : (long)d;
            }
            else throw Error("bad number '" + text + "'");
            if (text[0] == '+') o.numberText = text.Substring(1);
            return o;
        }
    }
}
