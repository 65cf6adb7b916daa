// A small working replacement for the SimpleJSON library, written from this project's calls alone:
// JSON.Parse, and JSONNode's [string], [int], Keys, Count, Value and AsInt. Objects keep their keys
// in the order written; a missing key or index gives an empty node (Value "", Count 0).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
		readonly List<JSONNode> items = new List<JSONNode>();
		bool isArray;

		/// <summary>A string or number as written; empty for an object, an array or a missing node.</summary>
		public string Value { get; private set; } = "";

		/// <summary>
		/// If a key is written twice, this stub returns the first value, whereas the SimpleJSON
		/// library's object keeps the last one written.
		/// </summary>
		public JSONNode this[string key] => members.FirstOrDefault(m => m.Key == key).Value ?? new JSONNode();
		public JSONNode this[int index] => index >= 0 && index < Count ? (isArray ? items[index] : members[index].Value) : new JSONNode();
		public IEnumerable<string> Keys => members.Select(m => m.Key);
		public int Count => isArray ? items.Count : members.Count;
		public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i
			: double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;

		internal static JSONNode Read(string s, ref int i)
		{
			SkipSpace(s, ref i);
			var node = new JSONNode();
			if (i >= s.Length) throw new FormatException("JSON ends too early");
			char c = s[i];
			if (c == '{' || c == '[')
			{
				node.isArray = c == '[';
				char close = node.isArray ? ']' : '}';
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == close) { i++; return node; }
				while (true)
				{
					if (node.isArray) node.items.Add(Read(s, ref i));
					else
					{
						SkipSpace(s, ref i);
						string key = ReadString(s, ref i);
						SkipSpace(s, ref i);
						Expect(s, ref i, ':');
						node.members.Add(new KeyValuePair<string, JSONNode>(key, Read(s, ref i)));
					}
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, close);
					return node;
				}
			}
			if (c == '"') { node.Value = ReadString(s, ref i); return node; }
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			node.Value = s.Substring(start, i - start);
			if (node.Value.Length == 0) throw new FormatException("unexpected '" + c + "' at " + i);
			if (node.Value == "null") node.Value = "";
			return node;
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c) throw new FormatException("expected '" + c + "' at " + i);
			i++;
		}

		static string ReadString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
			Expect(s, ref i, '"');
			return sb.ToString();
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			int i = 0;
			return JSONNode.Read(text, ref i);
		}
	}
}
