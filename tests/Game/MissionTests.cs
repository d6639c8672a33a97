/*
 * Plays the mission list from home to check that a cleared mission gives its present only once.
 * mStage1 and mStage2 are marked cleared directly, then one host script opens the list, receives
 * both presents through their dialogs and returns home. Since After finds the last command
 * starting with a marker, each assertion gets its read from whichever command is the last to match
 * that marker's prefix.
 */
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The mission list, receiving a crystal and a character present, return home.
    /// </summary>
    [Collection("Scene")]
    public class MissionTests
    {
        private const string List = "CanvasManager/MiddleLevel/MissionUI/Panel/";

        [Fact]
        public void ClearedMissionsGiveTheirPresentOnce()
        {
            // FeverTests.AtHome reaches home through the full first-start script.
            Scene scene = FeverTests.AtHome();
            object missions = scene.Call(scene.Call(scene.Call("Solleren.MissionManager", "Instance"), "Mission"), "NormalMissionDictionary");
            // Setting IsCleared through the dictionary's indexer makes both missions receivable
            // without playing their stages.
            scene.Call(scene.Call(missions, "get_Item", "mStage1"), "IsCleared", true);
            scene.Call(scene.Call(missions, "get_Item", "mStage2"), "IsCleared", true);

            string output = scene.Play("tap " + GameHost.Hud + "MissionButton\nwait 2\nlook " + List + "NodeParent/mStage10\nlook " + List + "NodeParent/mStage1\n"
                + "tap " + List + "NodeParent/mStage1/ReceiveButton\nwait 5\nlook " + GameHost.Dialog + "MissionCrystal\n"
                + "tap " + GameHost.Dialog + "MissionCrystal/MissionCrystal2\nwait 2\ntap " + List + "NodeParent/mStage1/ReceiveButton\n"
                + "tap " + List + "NodeParent/mStage2/ReceiveButton\nwait 5\nlook " + GameHost.Dialog + "NewCharacter\n"
                + "tap " + GameHost.Dialog + "NewCharacter/NewCharacter3\nwait 2\nlook " + List + "NodeParent/mStage2/ReceiveButton\n"
                + "tap " + List + "ReturnButton\nwait 2\nlook " + GameHost.Hud + "CrystalCountText");
            // The mStage1 marker also matches the mStage10 look, but After takes the last match,
            // which is the mStage1 look played second.
            Assert.Equal(new[] { "text " + List + "NodeParent/mStage1/DescriptionText: ステージ1をクリア", "text " + List + "NodeParent/mStage1/PresentText: クリスタル5個",
                "button " + List + "NodeParent/mStage1/ReceiveButton" }, GameHost.After(output, "look " + List + "NodeParent/mStage1")[..3]);
            Assert.Equal("button " + List + "NodeParent/mStage10/ReceiveButton (not interactable)", GameHost.After(output, "look " + List + "NodeParent/mStage10")[2]);
            Assert.Equal("text " + GameHost.Dialog + "MissionCrystal/MissionCrystal1: ミッションクリア\\n\\nステージ1をクリア\\nクリスタル5個\\n",
                GameHost.After(output, "look " + GameHost.Dialog + "MissionCrystal")[0]);
            // The last tap whose marker matches mStage1 is the second tap on its receive button,
            // which is refused.
            Assert.Equal("refused: " + List + "NodeParent/mStage1/ReceiveButton is not interactable", GameHost.After(output, "tap " + List + "NodeParent/mStage1")[0]);
            Assert.Equal("text " + GameHost.Dialog + "NewCharacter/NewCharacter2: 『シロ』が仲間に加わりました。\\nレア度：★★★",
                GameHost.After(output, "look " + GameHost.Dialog + "NewCharacter")[0]);
            // The last look into the list is the read of the mStage2 receive button, taken after
            // its present was received.
            Assert.Equal("button " + List + "NodeParent/mStage2/ReceiveButton (not interactable)", GameHost.After(output, "look " + List)[0]);
            // Receiving both presents ends with a crystal count of 5 and p05 owned.
            Assert.Equal("text " + GameHost.Hud + "CrystalCountText: 5", GameHost.After(output, "look " + GameHost.Hud)[0]);
            Assert.Equal("HOME_GAME", FeverTests.Event(scene));
            Assert.Equal(true, scene.Call(scene.Call(scene.Call(scene.Call("Solleren.PlayerManager", "Instance"), "PlayerDictionary"), "get_Item", "p05"), "IsHave"));
        }
    }
}
