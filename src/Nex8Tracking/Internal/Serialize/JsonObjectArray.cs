/*
 * Serializes a read-only list of JSON objects as a JSON array by joining each element's own text
 * with commas; an empty list yields an empty string.
 */
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Nex8Tracking.Internal.Serialize {
    class JsonObjectArray : ReadOnlyCollection<JsonObject>, IJsonSerializer
    {
        internal JsonObjectArray(List<JsonObject> list) : base(list)
        {
        }

        public string ToJsonString()
        {
            if (Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.Append("[");

            foreach (var jsonObject in this)
            {
                sb.Append(jsonObject.ToJsonString());
                sb.Append(",");
            }
            // Removes the comma after the last element.
            sb.Remove(sb.Length - 1, 1);

            sb.Append("]");
            return sb.ToString();
        }
    }
}
