/*
 * Routes each tracking call to a C function linked into the iOS app binary, passing the arguments
 * straight through. Only the opt-out URL request returns data. The caller's action is kept in a
 * static field, and a static method is handed to native code as the callback. When native code
 * reports the URL, that method invokes the stored action and then clears it.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using AOT;
using System;

namespace Nex8Tracking.Internal.Native.IOS {
internal class IOSTracking : ITracking
{
    internal delegate void NativeCallback(string url);
    /// <summary>
    /// Static because native code calls back into a static method, which reads the action from
    /// here; one slot serves all instances, so a newer request replaces an older pending one.
    /// </summary>
    private static Action<string> callback = null;

    /// <summary>
    /// __Internal resolves these functions from the app's own binary instead of a separate dynamic
    /// library.
    /// </summary>
    [DllImport ("__Internal")]
    private static extern void nex8_initializeTracker(string key);
    [DllImport ("__Internal")]
    private static extern void nex8_setTrackingMode(int trackingMode);
    [DllImport ("__Internal")]
    private static extern void nex8_optOutTracking();
    [DllImport ("__Internal")]
    private static extern void nex8_getOptOutUrl(NativeCallback callback);
    [DllImport ("__Internal")]
    private static extern void nex8_openedApp();
    [DllImport ("__Internal")]
    private static extern void nex8_startSession();
    [DllImport ("__Internal")]
    private static extern void nex8_endSession();
    [DllImport ("__Internal")]
    private static extern void nex8_displayedItems(string jsonString);
    [DllImport ("__Internal")]
    private static extern void nex8_addedToShippingCart(string jsonString);
    [DllImport ("__Internal")]
    private static extern void nex8_boughtItems(string jsonString);
    [DllImport ("__Internal")]
    private static extern void nex8_registeredMember(string jsonString);
    [DllImport ("__Internal")]
    private static extern void nex8_loggedIn(string jsonString);
    [DllImport ("__Internal")]
    private static extern void nex8_pageView(string urlScheme);
    [DllImport ("__Internal")]
    private static extern void nex8_searchedItems(string keyWord);
    [DllImport ("__Internal")]
    private static extern void nex8_customEvent(string eventKey, string jsonString);

    public void InitializeTracker(string sdkKey){
        nex8_initializeTracker(sdkKey);
    }

    public void SetTrackingMode(int trackingMode){
        nex8_setTrackingMode(trackingMode);
    }

    public void OpenedApp(){
        nex8_openedApp();
    }

    public void OptOutTracking(){
        nex8_optOutTracking();
    }

    public void GetOptOutUrl(Action<string> callback){
        IOSTracking.callback = callback;
        // The method group is converted to a NativeCallback delegate and marshalled to native code
        // as a function pointer.
        nex8_getOptOutUrl(OptOutUrlCallback);
    }

    public void StartSession(){
        nex8_startSession();
    }

    public void EndSession(){
        nex8_endSession();
    }

    public void DisplayedItems(string jsonString){
        nex8_displayedItems(jsonString);
    }

    public void AddedToShippingCart(string jsonString){
        nex8_addedToShippingCart(jsonString);
    }

    public void BoughtItems(string jsonString){
        nex8_boughtItems(jsonString);
    }

    public void RegisteredMember(string jsonString){
        nex8_registeredMember(jsonString);
    }

    public void LoggedIn(string jsonString){
        nex8_loggedIn(jsonString);
    }

    public void PageView(string urlScheme){
        nex8_pageView(urlScheme);
    }

    public void SearchedItems(string keyWord){
        nex8_searchedItems(keyWord);
    }

    public void CustomEvent(string eventKey, string jsonString){
        nex8_customEvent(eventKey, jsonString);
    }

    /// <summary>
    /// The attribute lets ahead-of-time compilation emit a wrapper so that native code can call
    /// this method.
    /// </summary>
    [MonoPInvokeCallback(typeof(NativeCallback))]
    private static void OptOutUrlCallback(string url)
    {
        if(callback != null){
            callback.Invoke(url);
            // Cleared so any further native report does nothing until GetOptOutUrl stores a new
            // action.
            callback = null;
        }
    }
}
}
