/*
 * Checks saved one-time flags on the home screen. The first test runs a home script with
 * GameHost.Run, opens the store, returns and looks at the HUD and dialog. It confirms that the ad
 * text is empty, that no PunikonHowTo dialog opens again and that the fever text reads 0/400. The
 * second test drives a Scene directly: it lets the market pay, opens the purchase screen and
 * clicks pack buttons by their child index. It confirms that only the second pack sets the ad-hide
 * flag.
 */
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// One-time tutorials and the ad-hide purchase.
    /// </summary>
    [Collection("Scene")]
    public class SavedFlagTests
    {
        /// <summary>
        /// Each tap in these script fragments is followed by a two-second wait before the next
        /// command runs.
        /// </summary>
        private const string Store = "tap " + GameHost.Hud + "StoreButton\nwait 2\n";
        private const string Return = "tap CanvasManager/MiddleLevel/StoreUI/ReturnButton\nwait 2\n";

        [Fact]
        public void PunikonTutorialOpensOnceAndTheAdSpaceShows()
        {
            string output = GameHost.Run(Home.Script + "look " + GameHost.Hud + "AdSpaceGameObject\n" + Store + Return + "look " + GameHost.Dialog + "\nlook " + GameHost.Hud + "FeverText\n");
            Assert.DoesNotContain("no button", output);
            // After returns the lines printed after the marker, and the first one is the ad text
            // child, which must be empty after its colon.
            Assert.Equal("text " + GameHost.Hud + "AdSpaceGameObject/AdText: ", GameHost.After(output, "look " + GameHost.Hud + "AdSpace")[0]);
            Assert.DoesNotContain(GameHost.After(output, "look " + GameHost.Dialog), line => line.Contains("PunikonHowTo"));
            Assert.Equal("text " + GameHost.Hud + "FeverText: FEVER 0/400", GameHost.After(output, "look " + GameHost.Hud + "FeverText")[0]);
        }

        [Fact]
        public void OnlyTheAdHidePackHidesTheAdSpace()
        {
            Scene scene = FeverTests.AtHome();
            scene.Call("Soomla.Store.SoomlaStore", "MarketPays", true);
            scene.Play(Store + "tap CanvasManager/MiddleLevel/StoreUI/BuyCrystalButton\nwait 2");
            object packs = scene.Call(scene.Call("UnityEngine.GameObject", "Find", "CanvasManager/MiddleTopLevel/PurchaseUI/ParentNode"), "transform");
            bool Buy(int pack)
            {
                // The Button sits on the fourth child (index 3) of each pack node, and invoking
                // its onClick runs the buy without a tap command.
                object button = scene.Call(scene.Call(scene.Call(packs, "GetChild", pack), "GetChild", 3), "GetComponent", scene.Type("UnityEngine.UI.Button"));
                scene.Call(scene.Call(button, "onClick"), "Invoke");
                scene.Play("wait 1");
                return (bool)scene.Call("Solleren.OneTimeClass", "IsAdHidePurchased");
            }
            Assert.False(Buy(0));
            // Pack 0 leaves the flag false and pack 1 sets it, so of the two buys only the second
            // hides ads.
            Assert.True(Buy(1));
            string output = scene.Play("tap CanvasManager/MiddleTopLevel/PurchaseUI/ReturnButton\nwait 2\n" + Return + "look " + GameHost.Hud);
            // Keeping only lines with Crystal or AdSpace leaves the crystal count alone, so the ad
            // space is gone. The count is 70 because the packs listed first on the purchase screen
            // hold 10 and 60 crystals: 10 + 60 = 70.
            Assert.Equal(new[] { "text " + GameHost.Hud + "CrystalCountText: 70" }, System.Array.FindAll(GameHost.After(output, "look"), line => line.Contains("Crystal") || line.Contains("AdSpace")));
        }
    }
}
