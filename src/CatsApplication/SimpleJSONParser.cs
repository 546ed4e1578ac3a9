/*
 * Turns a JSON string into a JSONNode tree in one pass over its characters. Open containers are
 * kept on a stack, and the current key and value are held in buffers that are flushed into the
 * current node at each comma or closing bracket. Depth is counted per unquoted bracket. A
 * container that reaches MaxParseLevel is not parsed but copied as raw text, quoted strings
 * included, and stored under its key through ParseElement, which types every leaf value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DalleMex.CatsApplication {

	public class SimpleJSONParser {

		/// <summary>
		/// The depth at which a container is kept as raw text, with the root counted as depth 1.
		/// With 3, {"a":{"b":{"c":1}}} gives a under the root, and b inside a holds the string
		/// {"c":1}.
		/// </summary>
		public static int MaxParseLevel = 3;

		/// <summary>
		/// Returns deserialized parsed node.
		/// </summary>
		/// <param name="jsonString">serialized json string.</param>
		/// <returns>JSONNode.</returns>
		public static JSONNode Parse(string jsonString)
		{
			// quoteMode is always true here, so quoted ^= quoteMode simply toggles quoted at each
			// quote.
			bool quoteMode = true;
			// Stack to hold nodes so we can add nodes as we go
			Stack<JSONNode> stack = new Stack<JSONNode>();
			StringBuilder jsonValue = new StringBuilder();
			// Holds the raw text of the container opened at MaxParseLevel; cachedBraceLevel counts
			// its still-open brackets of the same kind.
			StringBuilder cachedJsonValue = new StringBuilder();
			// The current node we want to add nodes to
			JSONNode currentNode = null;
			int i = 0;
			string tokenName = string.Empty;
			bool quoted = false;
			bool quotedName = false;
			int cachedBraceLevel = 0;
			int currentParseLevel = 0;
			// The bracket kind that opened the cached container. Brackets of the other kind are
			// copied by the generic append below and ignored by their own case.
			char? nestedBraceStart = null;
			char? nestedBraceEnd = null;

			for (; i < jsonString.Length; i++) {

				// Inside a cached value a quoted string is copied as it is, so its brackets are not
				// counted; an escaped character is copied with its backslash.
				if (currentParseLevel == MaxParseLevel && cachedJsonValue.Length > 0 && (quoted || jsonString[i] == '"'))
				{
					cachedJsonValue.Append(jsonString[i]);
					if (jsonString[i] == '\\' && i + 1 < jsonString.Length)
					{
						cachedJsonValue.Append(jsonString[++i]);
					}
					else if (jsonString[i] == '"')
					{
						quoted ^= quoteMode;
					}
					continue;
				}

				// Brackets of the cached kind are skipped here because their cases append them and
				// adjust cachedBraceLevel, which avoids appending them twice.
				if (jsonString[i] != nestedBraceStart && jsonString[i] != nestedBraceEnd)
				{
					if (currentParseLevel == MaxParseLevel && cachedJsonValue.Length > 0)
					{
						cachedJsonValue.Append(jsonString[i]);
					}
				}

				switch (jsonString [i]) {

				case '{':
					if (currentParseLevel < MaxParseLevel && !quoted) {
						currentParseLevel++;
						if (currentParseLevel == MaxParseLevel)
						{
							nestedBraceStart = '{';
							nestedBraceEnd = '}';
						}
					}
					if (currentParseLevel == MaxParseLevel && nestedBraceStart == '{')
					{
						cachedJsonValue.Append(jsonString[i]);
						cachedBraceLevel++;
						break;
					}
					else if (currentParseLevel == MaxParseLevel && nestedBraceStart != '{')
					{
						//ignore
						break;
					}

					if (quoted) {
						jsonValue.Append (jsonString [i]);
						break;
					}

					stack.Push (new JSONObject ());
					if (currentNode != null) {
						// A child is attached to its parent under the key read at the last colon;
						// inside an array that key is empty.
						currentNode.Add (tokenName, stack.Peek ());
					}
					tokenName = string.Empty;
					jsonValue.Length = 0;
					currentNode = stack.Peek ();
					break;

				case '[':
					if (currentParseLevel < MaxParseLevel && !quoted) {
						currentParseLevel++;
						if (currentParseLevel == MaxParseLevel)
						{
							nestedBraceStart = '[';
							nestedBraceEnd = ']';
						}
					}
					if (currentParseLevel == MaxParseLevel && nestedBraceStart == '[')
					{
						cachedJsonValue.Append(jsonString[i]);
						cachedBraceLevel++;
						break;
					}
					else if (currentParseLevel == MaxParseLevel && nestedBraceStart != '[')
					{
						//ignore
						break;
					}

					if (quoted) {
						jsonValue.Append (jsonString [i]);
						break;
					}

					stack.Push (new JSONArray ());
					if (currentNode != null) {
						currentNode.Add (tokenName, stack.Peek ());
					}
					tokenName = string.Empty;
					jsonValue.Length = 0;
					currentNode = stack.Peek ();
					break;

				case ']':
				case '}':
					// When this bracket brings cachedBraceLevel back to zero, the raw text goes to
					// ParseElement unquoted under the key read before it, and the depth drops back
					// below MaxParseLevel.
					if (jsonString[i] == nestedBraceEnd && currentParseLevel == MaxParseLevel && cachedBraceLevel > 0)
					{
						cachedBraceLevel--;
						cachedJsonValue.Append(jsonString[i]);
						if (cachedBraceLevel == 0)
						{
							ParseElement(currentNode, cachedJsonValue.ToString(), tokenName, false);
							tokenName = string.Empty;
							jsonValue.Length = 0;
							cachedJsonValue.Length = 0;
							currentParseLevel--;
							break;
						}
					}

					if (currentParseLevel == MaxParseLevel)
					{
						break;
					}
					if (quoted) {
						jsonValue.Append (jsonString [i]);
						break;
					}
					currentParseLevel--;

					if (stack.Count == 0) {
						throw new Exception ("JSON Parse: Too many closing brackets");
					}

					stack.Pop ();
                    // The pending value belongs to the node being closed, since currentNode moves
                    // to the parent only afterwards. quotedName makes an empty string "" still get
                    // stored.
                    if (jsonValue.Length > 0 || quotedName )
                    {
						ParseElement (currentNode, jsonValue.ToString (), tokenName, quotedName);
					}
					quotedName = false;
					tokenName = string.Empty;
					jsonValue.Length = 0;
					// After the root is popped the stack is empty, so currentNode stays on the
					// root, which Parse returns.
					if (stack.Count > 0) {
						currentNode = stack.Peek ();
					}
					break;

				case ':':
					if (currentParseLevel == MaxParseLevel)
					{
						break;
					}

					if (quoted) {
						jsonValue.Append (jsonString [i]);
						break;
					}
					tokenName = jsonValue.ToString ();
					jsonValue.Length = 0;
					quotedName = false;
					break;

				case '"':
					if (currentParseLevel == MaxParseLevel)
					{
						break;
					}

					quoted ^= quoteMode;
					// quotedName stays set after the closing quote, so the value is stored as a
					// string even if it reads like a number or true.
					quotedName |= quoted;
					break;

				case ',':
					if (currentParseLevel == MaxParseLevel)
					{
						break;
					}

					if (quoted) {
						jsonValue.Append (jsonString [i]);
						break;
					}

					if (jsonValue.Length > 0 || quotedName)
                    {
						ParseElement (currentNode, jsonValue.ToString (), tokenName, quotedName);
					}
					tokenName = string.Empty;
					jsonValue.Length = 0;
					quotedName = false;
					break;

				// Line breaks are dropped everywhere outside a cached container, even inside
				// quoted values.
				case '\r':
				case '\n':
					break;

				case ' ':
				case '\t':
					if (currentParseLevel == MaxParseLevel)
					{
						break;
					}

					if (quoted) {
						jsonValue.Append (jsonString [i]);
					}
					break;

				default:
					if (currentParseLevel == MaxParseLevel)
					{
						break;
					}
					jsonValue.Append (jsonString [i]);
					break;
				}
			}

			// Input without any bracket leaves currentNode null.
			return currentNode;
		}

		/// <summary>
		/// Quoted text stays a string. Otherwise it tries true/false in any case, then null, then a
		/// number, read with JSON's decimal point whatever the culture, and falls back to the raw
		/// text.
		/// </summary>
		private static void ParseElement(JSONNode node, string token, string tokenName, bool quoted) {
			if (quoted) {
				node.Add (tokenName, token);
				return;
			}

			string value = token.ToLower ();
			if (value == "false" || value == "true") {
				node.Add (tokenName, value == "true");
				return;
			}

			if (value == "null") {
				// The cast selects Add's JSONNode overload for the null value.
				node.Add (tokenName, (JSONNode)null);
				return;
			}

			double d;
			if (double.TryParse (token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
				node.Add (tokenName, d);
				return;
			}

			node.Add (tokenName, token);
		}

		public SimpleJSONParser () {}
	}
}
