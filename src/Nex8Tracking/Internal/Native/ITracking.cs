/*
 * Contract for the native tracking bridge: item and member events arrive as JSON strings already
 * serialized, the mode travels as an int, and the opt-out URL comes back through a callback
 * instead of a return value.
 */
using System;

namespace Nex8Tracking.Internal.Native {
    internal interface ITracking
    {
        void InitializeTracker(string sdkKey);
        void SetTrackingMode(int trackingMode);
        void OpenedApp();
        void OptOutTracking();
        void GetOptOutUrl(Action<string> callback);
        void StartSession();
        void EndSession();
        void DisplayedItems(string jsonString);
        void AddedToShippingCart(string jsonString);
        void BoughtItems(string jsonString);
        void RegisteredMember(string jsonString);
        void LoggedIn(string jsonString);
        void PageView(string urlScheme);
        void SearchedItems(string keyWord);
        void CustomEvent(string eventKey, string jsonString);
    }
}
