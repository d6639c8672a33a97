/*
 * Exercises the tracking plug-in in one session order: key and debug mode first, then app open and
 * session start, a page view and a search, item and member events, custom events with and without
 * parameters, opt-out, the opt-out URL through a callback, and finally session end.
 */
using System;
using System.Collections.Generic;
using Nex8Tracking;

// Calls each public method of the tracking plug-in once; in the editor build its stub logs each call.
var tracker = Tracker.Instance;
tracker.Initialize("sdk-key");
tracker.SetTrackingMode(Tracker.Mode.Debug);
tracker.OpenedApp();
tracker.StartSession();
tracker.PageView("solleren://home");
tracker.SearchedItems("crystal");

var items = new List<Item> {
    new Item.Builder().SetCode("c100").SetName("100 crystals").SetUnitPrice(120).SetQuantity(1).Build(),
    new Item.Builder().SetCode("c500").SetName("500 crystals").SetUnitPrice(480).SetQuantity(2).Build()
};
tracker.DisplayedItems(items);
tracker.AddedToShippingCart(items);
// 1080 is the items' total: 120 × 1 plus 480 × 2.
tracker.BoughtItems("order-1", 1080, 0, 0, 80, items);

var member = new Member.Builder().SetSex(Member.Sex.Female).SetGeneration(Member.Generation.Twenties)
    .SetAccountId("player-1").Build();
tracker.RegisteredMember(member);
tracker.LoggedIn(member);

tracker.CustomEvent("stage_clear", new List<CustomParameter> {
    new CustomParameter("stage", "3"), new CustomParameter("player", "punikon")
});
tracker.CustomEvent("tutorial_end", null);

tracker.OptOutTracking();
tracker.GetOptOutUrl(url => Console.WriteLine("Opt-out URL: " + url));
tracker.EndSession();
