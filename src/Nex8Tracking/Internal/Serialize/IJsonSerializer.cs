/*
 * Anything that can write itself out as a JSON string implements this.
 */
namespace Nex8Tracking.Internal.Serialize {
    public interface IJsonSerializer
    {
        string ToJsonString();
    }
}
