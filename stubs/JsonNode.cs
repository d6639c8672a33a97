// Stand-in for the JsonNode snippet (a small JSON reader); System.Text.Json does the parsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

public class JsonNode : IEnumerable<JsonNode>
{
    static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
    readonly JsonElement e;

    JsonNode(JsonElement e) { this.e = e; }

    public static JsonNode Parse(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json, options)) return new JsonNode(doc.RootElement.Clone());
    }

    // The member's value, or null when absent or when this is not an object.
    public JsonNode this[string key] =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) ? new JsonNode(v) : null;

    public JsonNode this[int index] => e.ValueKind == JsonValueKind.Array ? new JsonNode(e[index]) : this.ElementAt(index);

    public int Count =>
        e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : e.ValueKind == JsonValueKind.Object ? e.EnumerateObject().Count() : 0;

    // string: the string value, or the raw JSON text of a non-string; numbers and bool: parsed from a
    // JSON number, bool or string.
    public T Get<T>()
    {
        string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
        if (typeof(T) == typeof(string)) return (T)(object)text;
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public IEnumerator<JsonNode> GetEnumerator()
    {
        if (e.ValueKind == JsonValueKind.Array)
            foreach (JsonElement v in e.EnumerateArray()) yield return new JsonNode(v);
        else if (e.ValueKind == JsonValueKind.Object)
            foreach (JsonProperty p in e.EnumerateObject()) yield return new JsonNode(p.Value);
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
