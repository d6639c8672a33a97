using System.Collections.Generic;
using System.Text;

namespace Nex8Tracking.Internal.Serialize {
    /// <summary>
    /// Builds JSON by hand; keys are written without escaping and values of unsupported types are
    /// written as nothing after the colon.
    /// </summary>
    public class JsonObject : IJsonSerializer
    {
        private Dictionary<string, object> keyValuePairs;

        public JsonObject()
        {
            keyValuePairs = new Dictionary<string, object>();
        }

        internal void Put(string key, object value)
        {
            // Putting the same key again overwrites the earlier value rather than adding a
            // duplicate.
            keyValuePairs[key] = value;
        }

        public string ToJsonString()
        {
            // An empty object yields an empty string, not "{}", and a parent object then writes
            // nothing for it.
            if (keyValuePairs.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.Append("{");

            foreach (var kvp in keyValuePairs)
            {
                sb.Append("\"" + kvp.Key + "\"");
                sb.Append(": ");

                var value = kvp.Value;
                if (IsNumericValue(value))
                {
                    // Numbers are appended with the current culture's formatting, so a comma
                    // decimal separator would appear in the output.
                    sb.Append(value);
                }
                else if (value is string)
                {
                    sb.Append("\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                }
                else if (value is IJsonSerializer)
                {
                    sb.Append(((IJsonSerializer)value).ToJsonString());
                }
                sb.Append(",");
            }
            // Drops the trailing comma after the last pair; safe because the empty case has
            // already returned.
            sb.Remove(sb.Length - 1, 1);

            sb.Append("}");
            return sb.ToString();
        }

        private static bool IsNumericValue(object value)
        {
            return value is int || value is float || value is double;
        }
    }
}
