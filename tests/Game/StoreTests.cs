/*
 * Covers the store screen, the crystal purchase screen, the gacha info bonus and the gacha, mostly
 * by running tap, wait, answer and look scripts and reading the printed lines. Text picks the
 * value of one text line by its path. Out swaps Console.Out to capture what market events and
 * inventory changes print. Several tests start from Store, which plays the home script and opens
 * the store, and Bonus, which claims the 25-crystal gacha info bonus.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Tests.Game.GameHost;

namespace Tests.Game
{
    /// <summary>
    /// The store, the purchase screen, the gacha info and the gacha.
    /// </summary>
    [Collection("Scene")]
    public class StoreTests
    {
        /// <summary>
        /// This starts with the home script, so tests that already ran it use only the part after
        /// Home.Script.Length.
        /// </summary>
        internal const string Store = Home.Script + "tap CanvasManager/BottomLevel/HomeGameUI/HUD/StoreButton\nwait 1\n";
        /// <summary>
        /// These path prefixes end in "/", so appending a name gives the path of a child.
        /// </summary>
        const string S = "CanvasManager/MiddleLevel/StoreUI/";
        const string P = "CanvasManager/MiddleTopLevel/PurchaseUI/";
        const string Info = "CanvasManager/TopLevel/CustomDialogGachaInfoUI/";
        /// <summary>
        /// Opens gacha info, taps the bonus and answers yes to its dialog. The info dialog stays
        /// open afterwards, so callers tap its return button next.
        /// </summary>
        const string Bonus = "tap " + S + "GachaInfoButton\nwait 1.5\ntap " + Info + "BonusButton\nwait 1\nanswer yes\n";

        // The text shown at path in the lines that look printed.
        internal static string Text(string[] lines, string path) =>
            lines.FirstOrDefault(l => l.StartsWith("text " + path + ": "))?.Substring(path.Length + 7);

        [Fact]
        public void StoreShowsTheDataAndBuysWithWhatIsOwned()
        {
            // One script covers the whole visit: a failed coin buy, a refused crystal buy with the
            // purchase offer declined, the bonus, a crystal launch upgrade and the return home.
            // Each look is found later by its marker.
            string output = GameHost.Run(Store + "look " + S + "\ntap " + S + "AttackPowerByCoinButton\nwait 0.2\nlook " + S + "AttackPowerByCoinButton\n" +
                "wait 1\nlook " + S + "AttackPowerLevelByCoinText\ntap " + S + "AttackPowerByCrystalButton\nwait 1.2\nlook " + P + "\nanswer no\n" +
                "wait 1.5\nlook CanvasManager/MiddleTopLevel\n" + Bonus + "tap " + Info + "ReturnButton\nwait 1.5\n" +
                "tap " + S + "LaunchCountByCrystalButton\nwait 1\nlook CanvasManager/MiddleLevel\ntap " + S + "ReturnButton\nwait 1.5\nlook CanvasManager/BottomLevel\n");
            // The marker ends in a newline, so it matches only the look at the whole store and not
            // the later looks at single children under S.
            string[] store = After(output, "look " + S + "\n");
            Assert.Equal("0", Text(store, S + "HeaderCoinCountText"));
            Assert.Equal("攻撃力 Level0", Text(store, S + "AttackPowerLevelByCoinText"));
            Assert.Equal("1 → 2", Text(store, S + "AttackPowerValueByCoinText"));
            Assert.Equal("100", Text(store, S + "AttackPowerPriceByCoinText"));
            Assert.Equal("x5", Text(store, S + "AttackPowerPriceByCrystalText"));
            Assert.Equal("10 → 20", Text(store, S + "CoinDropCountValueByCoinText"));
            Assert.Equal("200", Text(store, S + "LaunchCountPriceByCoinText"));
            Assert.Equal("x10", Text(store, S + "GachaPriceByCrystalText"));
            // Too few coins: the button shakes (off for a moment) and nothing is bought.
            Assert.EndsWith(" (not interactable)", After(output, "look " + S + "AttackPowerByCoinButton")[0]);
            Assert.Equal("攻撃力 Level0", Text(After(output, "look " + S + "AttackPowerLevelByCoinText"), S + "AttackPowerLevelByCoinText"));
            // Too few crystals: the dialog offers the purchase screen; no stays in the store.
            Assert.Contains("dialog: クリスタルが足りません!\\nクリスタル購入画面へ移動しますか？", After(output, "look " + P));
            Assert.DoesNotContain(After(output, "look CanvasManager/MiddleTopLevel"), l => l.Contains("PurchaseUI"));
            // With the bonus's 25 crystals the launch upgrade is paid, raised and gives one launch at once.
            store = After(output, "look CanvasManager/MiddleLevel");
            // 25 bonus crystals minus the launch upgrade's price leave 15, so that upgrade costs
            // 10 here.
            Assert.Equal("15", Text(store, S + "HeaderCrystalCountText"));
            Assert.Equal("発射回数 Level1", Text(store, S + "LaunchCountLevelByCrystalText"));
            Assert.Equal("6 → 7", Text(store, S + "LaunchCountValueByCrystalText"));
            // Home was at 5/5 before the upgrade, and the HUD now shows 6/6.
            Assert.Equal("6/6", Text(After(output, "look CanvasManager/BottomLevel"), "CanvasManager/BottomLevel/HomeGameUI/HUD/FooterLaunchGameObject/LaunchCountText"));
        }

        [Fact]
        public void PurchaseListsThePacksAndTheMarketAnswersUnpaid()
        {
            // Entered as a gacha without crystals offers it (yes).
            string output = GameHost.Run(Store + "tap " + S + "GachaByCrystalButton\nwait 1.2\nanswer yes\nwait 1.5\nlook " + P + "\n" +
                "tap " + P + "ParentNode/PurchaseNode(Clone)/BuyButton\nwait 1\nlook " + P + "CountText\n" +
                "tap " + P + "ReturnButton\nwait 1.5\nlook CanvasManager/MiddleTopLevel\ntap " + S + "ReturnButton\nwait 1.5\nlook CanvasManager/BottomLevel/HomeGameUI/HUD/StoreButton\n");
            // The newline in the marker picks the full purchase-screen look rather than the later
            // CountText look.
            string[] screen = After(output, "look " + P + "\n");
            Assert.Equal("x0", Text(screen, P + "CountText"));
            // Every text line except the count gives, in order, each pack's crystal count and
            // price: 10, 60 and 130 crystals.
            Assert.Equal(new[] { "x10", "¥120", "x60", "¥600", "x130", "¥1,200" },
                screen.Where(l => l.Contains("Text: ") && !l.Contains("CountText")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
            Assert.Equal(3, screen.Count(l => l == "button " + P + "ParentNode/PurchaseNode(Clone)/BuyButton"));
            // After the marker, exactly two indicator lines appear, start then stop, and the count
            // stays x0.
            Assert.Equal(new[] { "Handheld.StartActivityIndicator", "Handheld.StopActivityIndicator" },
                After(output, "wait 1\n").Where(l => l.StartsWith("Handheld")));
            Assert.Equal("x0", Text(After(output, "look " + P + "CountText"), P + "CountText"));
            Assert.DoesNotContain(After(output, "look CanvasManager/MiddleTopLevel"), l => l.Contains("PurchaseUI"));
            // Back home, the store button is listed first under its own look.
            Assert.StartsWith("button ", After(output, "look CanvasManager/BottomLevel/HomeGameUI/HUD/StoreButton")[0]);
        }

        [Fact]
        public void GachaInfoBonusIsGivenOnce()
        {
            string output = GameHost.Run(Store + "tap " + S + "GachaInfoButton\nwait 1.5\nlook " + Info + "\ntap " + Info + "BonusButton\nwait 1\n" +
                "answer yes\nwait 0.5\nlook CanvasManager/TopLevel\nlook " + S + "HeaderCrystalCountText\ntap " + Info + "ReturnButton\nwait 1.5\n" +
                "look CanvasManager/TopLevel/CustomDialogGachaInfoUI\ntap " + S + "GachaInfoButton\nwait 1.5\nlook " + Info + "\n");
            Assert.Equal(new[] { "button " + Info + "ReturnButton", "button " + Info + "BonusButton" },
                After(output, "look " + Info, true).Where(l => l.StartsWith("button")));
            // The bonus dialog names 25 crystals, and the header then reads 25, starting from
            // none.
            Assert.Contains("Dialog: 発見！！ クリスタル25個プレゼント [OK]", output);
            // The newline keeps this marker to the TopLevel look alone, not the later look one
            // level deeper.
            Assert.DoesNotContain(After(output, "look CanvasManager/TopLevel\n"), l => l.Contains("BonusButton"));
            Assert.Equal("25", Text(After(output, "look " + S + "HeaderCrystalCountText"), S + "HeaderCrystalCountText"));
            Assert.DoesNotContain(After(output, "look CanvasManager/TopLevel/CustomDialogGachaInfoUI\n"), l => l.Contains("GachaInfoUI"));
            // With the bonus claimed, reopening the info lists only the return button.
            Assert.Equal(new[] { "button " + Info + "ReturnButton" }, After(output, "look " + Info).Where(l => l.StartsWith("button")));
        }

        [Fact]
        public void GachaDrawsANewCharacterAndReturnsToTheStore()
        {
            const string NewCharacter = "CanvasManager/TopLevel/CustomDialogAdAddUI/ContentParent/Contents/NewCharacter/NewCharacter";
            // The bonus gives 25 crystals and the gacha costs 10, so the store header reads 15 at
            // the end.
            string output = GameHost.Run(Store + Bonus + "tap " + Info + "ReturnButton\nwait 1.5\ntap " + S + "GachaByCrystalButton\nwait 9\n" +
                "look CanvasManager/MiddleLevel/Gacha\nwait 5\ntap CanvasManager/MiddleLevel/Gacha/NextButton\nwait 5\nlook " + NewCharacter + "2\n" +
                "tap " + NewCharacter + "3\nwait 2\nlook CanvasManager/MiddleLevel\n");
            // The light ball and star animations run before next is usable.
            Assert.Equal("button CanvasManager/MiddleLevel/Gacha/NextButton (not interactable)", After(output, "look CanvasManager/MiddleLevel/Gacha")[0]);
            // The message holds a literal backslash-n, matched by \\\\ in the pattern, followed by
            // a rarity of two to four stars.
            Assert.Matches("^『.+』が仲間に加わりました。\\\\nレア度：★{2,4}$", Text(After(output, "look " + NewCharacter + "2"), NewCharacter + "2"));
            string[] store = After(output, "look CanvasManager/MiddleLevel");
            Assert.Equal("15", Text(store, S + "HeaderCrystalCountText"));
            Assert.Contains("button " + S + "GachaByCrystalButton", store);
            Assert.DoesNotContain(store, l => l.Contains("Gacha/"));
        }

        [Fact]
        public void StorePricesTheNextLevelAndStopsAtTheLast()
        {
            // Coins, levels and crystals are written after the home script and before the store
            // opens, so the store shows these values.
            var scene = new Scene();
            scene.Start();
            scene.Play(Home.Script);
            scene.Call("Solleren.GameStatusClass", "CoinCount", 123456f);
            scene.Call("Solleren.GameStatusClass", "AttackLevel", 4);
            scene.Call("Solleren.GameStatusClass", "LaunchLevel", 2);
            scene.Call("Soomla.Store.StoreInventory", "GiveItem", "crystal_item_id", 10);
            // Taking Store without its Home.Script prefix opens the store without replaying home.
            string[] before = scene.Play(Store.Substring(Home.Script.Length) + "look " + S).Split('\n');
            // Level 4 shows and charges the price of key "5".
            Assert.Equal("12万3千", Text(before, S + "HeaderCoinCountText"));
            Assert.Equal("8 → 12", Text(before, S + "AttackPowerValueByCoinText"));
            Assert.Equal("5万", Text(before, S + "AttackPowerPriceByCoinText"));
            Assert.Equal("5000", Text(before, S + "LaunchCountPriceByCoinText"));
            string[] after = scene.Play("tap " + S + "AttackPowerByCoinButton\ntap " + S + "LaunchCountByCrystalButton\nwait 1\nlook " + S).Split('\n');
            // Paying 50000 of 123456 leaves 73456, shown as 7万3千. The 10 crystals pay for the
            // launch upgrade, leaving 0.
            Assert.Equal("7万3千", Text(after, S + "HeaderCoinCountText"));
            Assert.Equal("0", Text(after, S + "HeaderCrystalCountText"));
            foreach (string upgrade in new[] { "AttackPower", "LaunchCount" })
            {
                // Both upgrades are at their last level, so each price reads 完 and all four
                // buttons are not interactable.
                Assert.Equal("完", Text(after, S + upgrade + "PriceByCoinText"));
                Assert.Equal("完", Text(after, S + upgrade + "PriceByCrystalText"));
                Assert.Contains("button " + S + upgrade + "ByCoinButton (not interactable)", after);
                Assert.Contains("button " + S + upgrade + "ByCrystalButton (not interactable)", after);
            }
            Assert.Equal("攻撃力 Level5", Text(after, S + "AttackPowerLevelByCoinText"));
            Assert.Equal("12", Text(after, S + "AttackPowerValueByCoinText"));
            Assert.Equal(6, scene.Call("Solleren.PlayerManager", "PlayerLaunchAbleCount"));
        }

        [Fact]
        public void PurchaseLockLiftsOnTheMarketsAnswer()
        {
            var scene = new Scene();
            scene.Start();
            scene.Play(Store + "tap " + S + "BuyCrystalButton\nwait 1.5");
            // The 10-crystal pack is passed as the argument to the market events raised below.
            object pack = scene.Call("Solleren.CustomPurchaseAssets", "CRYSTAL_10_PACK");
            // Raise invokes the store event delegate of that name with args and returns what it
            // printed. A null delegate throws on DynamicInvoke.
            string Raise(string name, params object[] args) =>
                Out(() => ((Delegate)scene.Call("Soomla.Store.StoreEvents", name)).DynamicInvoke(args));
            const string Stop = "Handheld.StopActivityIndicator";
            // A buy waiting for the market: every button is locked until the market answers.
            scene.Call("Solleren.PurchaseUIController", "IsClickEnable", false);
            // Starting a market purchase leaves the indicator running.
            Assert.DoesNotContain(Stop, Raise("OnMarketPurchaseStarted", pack));
            // While locked, taps on buy and return do nothing: no indicator starts and the active
            // event stays PURCHASE.
            Assert.DoesNotContain("StartActivityIndicator", scene.Play("tap " + P + "ParentNode/PurchaseNode(Clone)/BuyButton\ntap " + P + "ReturnButton\nwait 1.5"));
            Assert.Equal(scene.Enum("Solleren.GameEventType", "PURCHASE"), scene.Call(scene.Call("Solleren.GameManager", "Instance"), "ActiveEventType"));
            // A cancel lifts the lock and stops the indicator.
            Assert.Contains(Stop, Raise("OnMarketPurchaseCancelled", pack));
            // A balance change lifts a lock but leaves the indicator alone without one.
            Assert.DoesNotContain(Stop, Out(() => scene.Call("Soomla.Store.StoreInventory", "GiveItem", "crystal_item_id", 1)));
            scene.Call("Solleren.PurchaseUIController", "IsClickEnable", false);
            // With the lock set again, the next crystal change stops the indicator. The two single
            // gifts bring the count to x2.
            Assert.Contains(Stop, Out(() => scene.Call("Soomla.Store.StoreInventory", "GiveItem", "crystal_item_id", 1)));
            Assert.Contains("text " + P + "CountText: x2", scene.Play("look " + P + "CountText"));
            scene.Call("Solleren.PurchaseUIController", "IsClickEnable", false);
            // An unexpected store error, raised with 5, stops the indicator and shows the
            // cancelled-purchase dialog.
            string error = Raise("OnUnexpectedStoreError", 5);
            Assert.Contains(Stop, error);
            Assert.Contains("Dialog: 通信に失敗しました。 購入処理はキャンセルされました。 [OK]", error);
        }

        /// <summary>
        /// Console.Out is process-wide, and xUnit does not run tests of the same Scene collection
        /// in parallel. The finally block puts the old writer back even when action throws, and
        /// everything written in between is returned.
        /// </summary>
        static string Out(Action action)
        {
            TextWriter output = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(output); }
            return writer.ToString();
        }

        [Fact]
        public void GachaSparklesByStarCountAndEndsWhenAllAreOwned()
        {
            var scene = new Scene();
            scene.Start();
            scene.Play(Home.Script);
            object players = scene.Call(scene.Call("Solleren.PlayerManager", "Instance"), "PlayerDictionary");
            // With p02 and p03 owned, p04 is the only character left to draw, and the 10 crystals
            // pay for one gacha.
            scene.Call(scene.Call(players, "get_Item", "p02"), "IsHave", true);
            scene.Call(scene.Call(players, "get_Item", "p03"), "IsHave", true);
            scene.Call("Soomla.Store.StoreInventory", "GiveItem", "crystal_item_id", 10);
            scene.Play(Store.Substring(Home.Script.Length) + "tap " + S + "GachaByCrystalButton\nwait 14");
            // The KIRA2_STAR particle system is fetched once, so its playing state can be read
            // before and after the dialog.
            object star = scene.Call(scene.Call("Solleren.UtilityManager", "Instance"), "GetParticleSystem4Type", scene.Enum("Solleren.ParticleType", "KIRA2_STAR"));
            // The last gacha character has four stars: its sparkle plays until the dialog's fade back to the store.
            Assert.True((bool)scene.Call(star, "isPlaying"));
            Assert.True((bool)scene.Call(scene.Call(players, "get_Item", "p04"), "IsHave"));
            string[] store = scene.Play("tap CanvasManager/MiddleLevel/Gacha/NextButton\nwait 5\n" +
                "tap CanvasManager/TopLevel/CustomDialogAdAddUI/ContentParent/Contents/NewCharacter/NewCharacter3\nwait 2\nlook " + S).Split('\n');
            Assert.False((bool)scene.Call(star, "isPlaying"));
            // Once every character is owned, the gacha price reads 完 and its button is not
            // interactable.
            Assert.Equal("完", Text(store, S + "GachaPriceByCrystalText"));
            Assert.Contains("button " + S + "GachaByCrystalButton (not interactable)", store);
        }
    }
}
