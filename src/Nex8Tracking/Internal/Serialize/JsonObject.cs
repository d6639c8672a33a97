/*
 * Builds a flat JSON text from key/value pairs collected with Put, and serves as the base for the
 * item and member payloads. ToJsonString walks the entries in dictionary order and picks a writer
 * for each value type. A number is written as is and a string is quoted. A nested serializer
 * contributes its own text, and a null value becomes null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Nex8Tracking.Internal.Serialize {
    public class JsonObject : IJsonSerializer
    {
        /// <summary>
        /// Put assigns by key, so putting the same key twice keeps only the last value.
        /// </summary>
        private Dictionary<string, object> keyValuePairs;

        public JsonObject()
        {
            keyValuePairs = new Dictionary<string, object>();
        }

        internal void Put(string key, object value)
        {
            keyValuePairs[key] = value;
        }

        public string ToJsonString()
        {
            // An empty object yields an empty string, not a pair of braces.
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
                    // Numbers are written in the invariant culture, so the decimal separator is
                    // always a dot.
                    sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                else if (value is string)
                {
                    // Control characters such as line breaks and tabs are written as \u escapes.
                    sb.Append("\"" + Regex.Replace(((string)value).Replace("\\", "\\\\").Replace("\"", "\\\""),
                        @"[\x00-\x1f]", m => "\\u" + ((int)m.Value[0]).ToString("x4")) + "\"");
                }
                else if (value is IJsonSerializer)
                {
                    sb.Append(((IJsonSerializer)value).ToJsonString());
                }
                else if (value == null)
                {
                    sb.Append("null");
                }
                sb.Append(",");
            }
            // At least one entry was written, so a trailing comma always exists here; for example
            // {"a": 1, becomes {"a": 1 before the closing brace is added.
            sb.Remove(sb.Length - 1, 1);

            sb.Append("}");
            return sb.ToString();
        }

        private static bool IsNumericValue(object value)
        {
            // Only these three types count as numbers; any other value falls through to the later
            // branches.
            return value is int || value is float || value is double;
        }
    }
}
