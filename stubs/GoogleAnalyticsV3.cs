// Stand-in for Google Analytics V3 for Unity: the scene's "GoogleAnalyticsV3" object logs each event hit.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    void Awake() { instance = this; }

    public void LogEvent(EventHitBuilder hit)
    {
        // Only logs the hit; the real plugin sends it to Google Analytics.
        Debug.Log("Analytics event: category=" + hit.category + " action=" + hit.action + " label=" + hit.label + " value=" + hit.value);
    }
}

public class EventHitBuilder
{
    internal string category, action, label;
    internal long value;

    public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
    public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }
}
