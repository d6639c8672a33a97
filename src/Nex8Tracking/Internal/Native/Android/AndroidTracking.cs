/*
 * Forwards each tracking call to a Java plugin object through Unity's JNI bridge, calling the Java
 * method of the same camel-case name with the caller's arguments. The plugin object is created
 * once in the constructor and kept for the life of this instance, and every method calls into it.
 * The opt-out URL request is asynchronous: the C# callback is wrapped in a Java proxy, and the
 * Java side invokes it later.
 */
using UnityEngine;
using System;

namespace Nex8Tracking.Internal.Native.Android {
internal class AndroidTracking : ITracking
{
    private const string UnityPlayerClassName = "com.unity3d.player.UnityPlayer";
    private const string Nex8TrackingUnityPluginClassName = "net.nex8.tracking.unity.Tracker";

    private AndroidJavaObject plugin;

    internal AndroidTracking()
    {
        // One Java instance is created here and reused by all later calls.
        plugin = new AndroidJavaObject(Nex8TrackingUnityPluginClassName);
    }

    public void InitializeTracker(string sdkKey){
        // The current Unity activity is fetched on each call and passed ahead of the key, so the
        // Java side gets a context along with the key.
        var unityPlayer = new AndroidJavaClass(UnityPlayerClassName);
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        plugin.Call("initializeTracker", activity, sdkKey);
    }

    public void SetTrackingMode(int trackingMode){
        plugin.Call("setTrackingMode", trackingMode);
    }

    public void OpenedApp(){
        plugin.Call("openedApp");
    }

    public void OptOutTracking(){
        plugin.Call("optOutTracking");
    }

    public void GetOptOutUrl(Action<string> callback){
        // A new proxy is made per request, so each request's callback is kept and cleared on its
        // own.
        plugin.Call("getOptOutUrl", new OptOutUrlCallback(callback));
    }

    public void StartSession(){
        plugin.Call("startSession");
    }

    public void EndSession(){
        plugin.Call("endSession");
    }

    public void DisplayedItems(string jsonString){
        plugin.Call("displayedItems", jsonString);
    }

    public void AddedToShippingCart(string jsonString){
        plugin.Call("addedToShippingCart", jsonString);
    }

    public void BoughtItems(string jsonString){
        plugin.Call("boughtItems", jsonString);
    }

    public void RegisteredMember(string jsonString){
        plugin.Call("registeredMember", jsonString);
    }

    public void LoggedIn(string jsonString){
        plugin.Call("loggedIn", jsonString);
    }

    public void PageView(string urlScheme){
        plugin.Call("pageView", urlScheme);
    }

    public void SearchedItems(string keyWord){
        plugin.Call("searchedItems", keyWord);
    }

    public void CustomEvent(string eventKey, string jsonString){
        plugin.Call("customEvent", eventKey, jsonString);
    }
}
}
