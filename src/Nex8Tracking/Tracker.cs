/*
 * Exposes one tracker object that turns typed events into strings and hands them to a platform
 * backend. The backend is picked once, when Instance is first read, and every public method
 * forwards to it. Item, member and custom-parameter lists are serialized to JSON here, so the
 * backends only pass strings and numbers on to native code.
 */
using UnityEngine;
using Nex8Tracking.Internal.Native;
using System;
using System.Collections.Generic;
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking {
    public sealed class Tracker {

        public enum Mode
        {
            Release = 0,
            Debug = 1
        }

    	private ITracking IMPL;

    	/// <summary>
    	/// Created lazily on the first access to Instance; later accesses return the same object.
    	/// </summary>
    	private static Tracker instance = null;

        public static Tracker Instance{
        	get {
        		if (instance == null) {
                    instance = new Tracker();
                }
                return instance;
        	}
        }

        private Tracker()
        {
            IMPL = TrackingInterfaceFactory.CreateTrackingInterface();
        }

        public void Initialize(string sdkKey){
            IMPL.InitializeTracker(sdkKey);
        }

        public void SetTrackingMode(Tracker.Mode mode){
            // The backend receives the enum's integer, 0 for Release and 1 for Debug.
            IMPL.SetTrackingMode((int)mode);
        }

        public void OpenedApp(){
            IMPL.OpenedApp();
        }

        public void OptOutTracking(){
            IMPL.OptOutTracking();
        }

        public void GetOptOutUrl(Action<string> callback){
            IMPL.GetOptOutUrl(callback);
        }

        public void StartSession(){
            IMPL.StartSession();
        }

        public void EndSession(){
            IMPL.EndSession();
        }

        public void DisplayedItems(List<Item> items){
            // An empty list is sent as an empty string; a null list makes ConvertAll fail with a
            // NullReferenceException.
            IMPL.DisplayedItems(ToJsonObjectArray(items).ToJsonString());
        }

        public void AddedToShippingCart(List<Item> items){
            IMPL.AddedToShippingCart(ToJsonObjectArray(items).ToJsonString());
        }

        public void BoughtItems(string order, double amountPrice, double discountPrice, double shippingPrice, double taxPrice, List<Item> items){
            var jsonObject = new JsonObject();
            jsonObject.Put("eo", order);
            jsonObject.Put("ez", amountPrice);
            jsonObject.Put("ed", discountPrice);
            jsonObject.Put("ef", shippingPrice);
            jsonObject.Put("et", taxPrice);
            // The array is stored as a nested serializer, so its JSON text is inserted unquoted
            // under items.
            jsonObject.Put("items", ToJsonObjectArray(items));

            IMPL.BoughtItems(jsonObject.ToJsonString());
        }

        public void RegisteredMember(Member member){
            IMPL.RegisteredMember(member.ToJsonString());
        }

        public void LoggedIn(Member member){
            IMPL.LoggedIn(member.ToJsonString());
        }

        public void PageView(string urlScheme){
            IMPL.PageView(urlScheme);
        }

        public void SearchedItems(string keyWord){
            IMPL.SearchedItems(keyWord);
        }

        public void CustomEvent(string eventKey, List<CustomParameter> items){
            // A null list sends an empty string as the parameter text, the same text an empty list
            // produces.
            if (items == null)
            {
                IMPL.CustomEvent(eventKey, string.Empty);
            }
            else
            {
                IMPL.CustomEvent(eventKey, ToJsonObjectArray(items).ToJsonString());
            }
        }

        /// <summary>
        /// The constraint lets lists of any JsonObject subtype be passed; ConvertAll copies them
        /// into a new List&lt;JsonObject&gt; to fit the array's constructor.
        /// </summary>
        private static JsonObjectArray ToJsonObjectArray<T>(List<T> list) where T : JsonObject
        {
            return new JsonObjectArray(list.ConvertAll(c => (JsonObject)c));
        }
    }
}
