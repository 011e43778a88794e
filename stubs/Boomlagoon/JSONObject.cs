// Stand-in for Boomlagoon's JSON reader: parses for real, handed on to System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		readonly JsonElement element;
		internal JSONValue(JsonElement e) { element = e; }
		/// <summary>
		/// Non-string values give their raw JSON text here; Boomlagoon sets Str only for string
		/// values.
		/// </summary>
		public string Str { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); } }
		public override string ToString() { return element.GetRawText(); }
	}

	public class JSONObject
	{
		readonly JsonElement root;
		internal JSONObject(JsonElement e) { root = e; }
		public static JSONObject Parse(string text)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
					return doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(doc.RootElement.Clone()) : null;
			}
			catch (JsonException) { return null; }
		}
		public JSONValue this[string key] { get { JsonElement v; return root.TryGetProperty(key, out v) ? new JSONValue(v) : null; } }
		public override string ToString() { return root.GetRawText(); }
	}
}
