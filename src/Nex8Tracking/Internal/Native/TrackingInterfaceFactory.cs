using UnityEngine;
using System;

namespace Nex8Tracking.Internal.Native {
    internal class TrackingInterfaceFactory
    {
        internal static ITracking CreateTrackingInterface()
        {
#if UNITY_EDITOR
            return new Stub();
#elif UNITY_ANDROID
            return new Nex8Tracking.Internal.Native.Android.AndroidTracking();
#elif UNITY_IOS
            return new Nex8Tracking.Internal.Native.IOS.IOSTracking();
#else
            return new Stub();
#endif
        }

        private class Stub : ITracking
        {
            public void InitializeTracker(string sdkKey){
                Debug.Log("InitializeTracker: " + sdkKey);
            }

            public void SetTrackingMode(int trackingMode){
                Debug.Log("SetTrackingMode: " + trackingMode);
            }

            public void OpenedApp(){
                Debug.Log("OpenedApp");
            }

            public void OptOutTracking(){
                Debug.Log("OptOutTracking");
            }

            public void GetOptOutUrl(Action<string> callback){
                Debug.Log("GetOptOutUrl");
            }

            public void StartSession(){
                Debug.Log("StartSession");
            }

            public void EndSession(){
                Debug.Log("EndSession");
            }

            public void DisplayedItems(string jsonString){
                Debug.Log("DisplayedItems: " + jsonString);
            }

            public void AddedToShippingCart(string jsonString){
                Debug.Log("AddedToShippingCart: " + jsonString);
            }

            public void BoughtItems(string jsonString){
                Debug.Log("BoughtItems: " + jsonString);
            }

            public void RegisteredMember(string jsonString){
                Debug.Log("RegisteredMember: " + jsonString);
            }

            public void LoggedIn(string jsonString){
                Debug.Log("LoggedIn: " + jsonString);
            }

            public void PageView(string urlScheme){
                Debug.Log("PageView: " + urlScheme);
            }

            public void SearchedItems(string keyWord){
                Debug.Log("SearchedItems: " + keyWord);
            }

            public void CustomEvent(string eventKey, string jsonString){
                Debug.Log("CustomEvent_eventKey: " + eventKey);
                Debug.Log("CustomEvent_params: " + jsonString);
            }
        }
    }
}
