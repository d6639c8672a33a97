/*
 * Wraps one key/value pair as a JSON object for custom events.
 */
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking {
    public sealed class CustomParameter : JsonObject
    {
        public CustomParameter(string key, string value)
        {
            Put(key, value);
        }
    }
}
