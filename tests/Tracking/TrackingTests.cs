/*
 * Checks the exact console lines that Tracker.Instance writes for each tracking call, including
 * the JSON it builds for items, members, custom parameters and purchases. Log swaps the console
 * writer and the current culture for a single call, restores both, and returns the non-empty
 * lines. ItemJson builds the expected item JSON with its string fields in a fixed order and the
 * given numeric fields appended. The tests pin field order, which unset values are left out or
 * written as zero, output for empty lists, string escaping and culture-independent number
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Nex8Tracking;
using Nex8Tracking.Internal.Serialize;
using Xunit;

namespace Tests.Tracking
{
    // Tracker.Instance is process-wide and the editor stub logs to the console, so these run alone.
    [CollectionDefinition("Tracker console", DisableParallelization = true)]
    public class TrackerConsole { }

    [Collection("Tracker console")]
    public class TrackingTests
    {
        /// <summary>
        /// One shared instance held in a static field, so every test drives the same tracker.
        /// </summary>
        static readonly Tracker T = Tracker.Instance;

        // The lines the plug-in logs during call, in the invariant culture or the one named.
        static string[] Log(Action call, string cultureName = "")
        {
            // Both are saved so the finally block can restore them even if the call throws.
            // Otherwise later tests would write to this writer or run in the culture set here.
            var (output, culture) = (Console.Out, CultureInfo.CurrentCulture);
            var writer = new StringWriter();
            Console.SetOut(writer);
            // The default empty name gives the invariant culture.
            CultureInfo.CurrentCulture = new CultureInfo(cultureName);
            try { call(); }
            finally { Console.SetOut(output); CultureInfo.CurrentCulture = culture; }
            // Dropping empty entries keeps the trailing newline from adding an empty last line.
            return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// All twelve string fields are written, empty except ei, which carries the code. numbers
        /// supplies its own leading comma, or is empty when no numeric field is set.
        /// </summary>
        static string ItemJson(string code, string numbers) =>
            "{\"ec1\": \"\",\"ec2\": \"\",\"ec3\": \"\",\"en\": \"\",\"ew\": \"\",\"eu\": \"\",\"ei\": \"" + code +
            "\",\"es\": \"\",\"ee\": \"\",\"ecy\": \"\",\"ei1\": \"\",\"ei2\": \"\"" + numbers + "}";

        [Fact]
        public void PlainCallsAreForwarded()
        {
            // One line per call, in call order; Debug mode is logged as 1.
            Assert.Equal(new[] { "InitializeTracker: key", "SetTrackingMode: 1", "OpenedApp", "StartSession",
                    "PageView: app://top", "SearchedItems: red", "OptOutTracking", "EndSession" },
                Log(() => { T.Initialize("key"); T.SetTrackingMode(Tracker.Mode.Debug); T.OpenedApp(); T.StartSession();
                    T.PageView("app://top"); T.SearchedItems("red"); T.OptOutTracking(); T.EndSession(); }));
        }

        [Fact]
        public void DisplayedItemsLogsItemArray()
        {
            var items = new List<Item> {
                new Item.Builder().SetCode("a1").SetStock(5).SetQuantity(2).SetCostPrice(1).SetUnitPrice(1.5).SetAmountPrice(3).Build(),
                new Item.Builder().SetCode("b2").SetStock(0).SetQuantity(1).SetCostPrice(0).SetUnitPrice(2).SetAmountPrice(2).Build() };
            // Numbers keep their own form: unit price 1.5 is written as 1.5, and whole values such
            // as cost price 1 have no decimal part.
            Assert.Equal(new[] { "DisplayedItems: [" + ItemJson("a1", ",\"est\": 5,\"eq\": 2,\"ecp\": 1,\"eup\": 1.5,\"ea\": 3") + "," +
                    ItemJson("b2", ",\"est\": 0,\"eq\": 1,\"ecp\": 0,\"eup\": 2,\"ea\": 2") + "]" },
                Log(() => T.DisplayedItems(items)));

            // A comma-decimal device and a name with a line break and a tab still give valid JSON.
            var named = new List<Item> { new Item.Builder().SetName("a\nb\tc").SetUnitPrice(1.5).Build() };
            // In de-DE, 1.5 formats as 1,5 under the current culture. Parsing the line as JSON
            // proves that numbers ignore the culture and that the newline and tab in the name are
            // escaped and round-trip.
            string line = Log(() => T.DisplayedItems(named), "de-DE")[0];
            var item = System.Text.Json.JsonDocument.Parse(line.Substring("DisplayedItems: ".Length)).RootElement[0];
            Assert.Equal("a\nb\tc", item.GetProperty("en").GetString());
            Assert.Equal(1.5, item.GetProperty("eup").GetDouble());
        }

        [Fact]
        public void MemberEventsLogMemberJson()
        {
            var member = new Member.Builder().SetSex(Member.Sex.Female).SetGeneration(Member.Generation.Thirties)
                .SetBirthTime(19900101).SetOccupation("dev").SetResidence("13").SetAccountId("u1").Build();
            // Female is written as sx 2, and Thirties as gn 30.
            const string json = "{\"sx\": 2,\"gn\": 30,\"bt\": 19900101,\"oc\": \"dev\",\"pf\": \"13\",\"ac\": \"u1\"}";
            Assert.Equal(new[] { "RegisteredMember: " + json, "LoggedIn: " + json },
                Log(() => { T.RegisteredMember(member); T.LoggedIn(member); }));
        }

        [Fact]
        public void CustomEventLogsKeyAndParameters()
        {
            var parameters = new List<CustomParameter> { new CustomParameter("k1", "v1"), new CustomParameter("k2", "v2") };
            // A null parameter list still logs the key line, followed by a params line with
            // nothing after the colon.
            Assert.Equal(new[] { "CustomEvent_eventKey: e1", "CustomEvent_params: [{\"k1\": \"v1\"},{\"k2\": \"v2\"}]",
                    "CustomEvent_eventKey: e2", "CustomEvent_params: " },
                Log(() => { T.CustomEvent("e1", parameters); T.CustomEvent("e2", null); }));
        }

        [Fact]
        public void OptOutUrlRequestIsLogged()
        {
            string url = null;
            // Only the request line is logged, and the callback is not invoked during the call, so
            // url stays null.
            Assert.Equal(new[] { "GetOptOutUrl" }, Log(() => T.GetOptOutUrl(u => url = u)));
            Assert.Null(url);
        }

        [Fact]
        public void ItemLeavesUnsetNumbersOutAndWritesEveryString()
        {
            // A stock of int.MinValue counts as unset, so no numeric field is written while every
            // string field still is.
            var item = new Item.Builder().SetCode("x").SetStock(int.MinValue).Build();
            Assert.Equal(new[] { "AddedToShippingCart: [" + ItemJson("x", "") + "]" },
                Log(() => T.AddedToShippingCart(new List<Item> { item })));
        }

        [Fact]
        public void MemberWritesUnsetSexAsZeroAndLeavesGenerationAndBirthTimeOut()
        {
            // Unset sex is written as 0 and generation and birth time are left out, while the
            // strings are written empty.
            Assert.Equal(new[] { "LoggedIn: {\"sx\": 0,\"oc\": \"\",\"pf\": \"\",\"ac\": \"\"}" },
                Log(() => T.LoggedIn(new Member.Builder().Build())));
        }

        [Fact]
        public void EmptyObjectAndArrayWriteNothing()
        {
            // An empty object yields an empty string rather than {}. Empty lists likewise write
            // nothing after params or items below.
            Assert.Equal("", new JsonObject().ToJsonString());
            Assert.Equal(new[] { "CustomEvent_eventKey: e", "CustomEvent_params: ",
                    "BoughtItems: {\"eo\": \"o\",\"ez\": 0,\"ed\": 0,\"ef\": 0,\"et\": 0,\"items\": }" },
                Log(() => { T.CustomEvent("e", new List<CustomParameter>()); T.BoughtItems("o", 0, 0, 0, 0, new List<Item>()); }));
        }

        [Fact]
        public void StringsEscapeBackslashAndQuote()
        {
            // In the verbatim string, the expected output has the backslash doubled and the quote
            // preceded by a backslash.
            Assert.Equal(@"CustomEvent_params: [{""k"": ""a\\b\""c""}]",
                Log(() => T.CustomEvent("e", new List<CustomParameter> { new CustomParameter("k", "a\\b\"c") }))[1]);
        }

        [Fact]
        public void BoughtItemsWritesAmountsThenItems()
        {
            var item = new Item.Builder().SetCode("x").SetQuantity(2).Build();
            // The order id and the four amounts come first, then the items. The amounts are
            // written even when zero, as the empty-list test shows.
            Assert.Equal(new[] { "BoughtItems: {\"eo\": \"o1\",\"ez\": 10.5,\"ed\": 1,\"ef\": 0.5,\"et\": 0.25,\"items\": [" +
                    ItemJson("x", ",\"eq\": 2") + "]}" },
                Log(() => T.BoughtItems("o1", 10.5, 1, 0.5, 0.25, new List<Item> { item })));
        }
    }
}
