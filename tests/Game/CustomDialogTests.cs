using System.Linq;
using System.Reflection;
using Xunit;
using static Tests.Game.GameHost;
using static Tests.Game.StoreTests;

namespace Tests.Game
{
    /// <summary>
    /// The custom dialogs (CustomDialogAdAddUIController).
    /// </summary>
    [Collection("Scene")]
    public class CustomDialogTests
    {
        [Fact]
        public void DialogsOpenFadeInAndLeadHome()
        {
            string output = GameHost.Run(Home.Script.Replace("wait 13.5\n", "wait 13.5\nlook " + Dialog + "PunikonHowTo\n") + "look " + Hud + "FeverButton\n" +
                "tap " + Hud + "FeverButton\nwait 1.2\nlook " + Dialog + "FeverEmpty\nwait 3.5\nlook " + Dialog + "FeverEmpty/FeverEmpty4\n" +
                "tap " + Dialog + "FeverEmpty/FeverEmpty4\nwait 1\nlook " + Hud + "FeverButton\nlook " + Dialog + "\n");
            // Punikon how-to (first home), then home.
            Assert.Equal("キャラクターを『ひっぱって』発射！\\n相手にぶつけて攻撃しよう！", Text(After(output, "look " + Dialog + "PunikonHowTo"), Dialog + "PunikonHowTo/PunikonHowTo2"));
            Assert.Equal("button " + Hud + "FeverButton", After(output, "look " + Hud + "FeverButton", true)[0]);
            // Fever empty at an empty gauge: 400 points of 6.75 s (45 minutes) or 400 combos, counting down.
            string[] fever = After(output, "look " + Dialog + "FeverEmpty\n");
            Assert.Equal("【フィーバー】\\n\\n満タンになる条件", Text(fever, Dialog + "FeverEmpty/FeverEmpty1"));
            Assert.Matches("^残り『 45:0[0-3] 』分$", Text(fever, Dialog + "FeverEmpty/FeverEmpty2"));
            Assert.Equal("( Comboでも回復するよ!! 残り『 400 』回 )", Text(fever, Dialog + "FeverEmpty/FeverEmpty3"));
            Assert.Equal("button " + Dialog + "FeverEmpty/FeverEmpty4 (not interactable)", fever.Single(l => l.StartsWith("button")));
            Assert.Equal("button " + Dialog + "FeverEmpty/FeverEmpty4", After(output, "look " + Dialog + "FeverEmpty/FeverEmpty4")[0]);
            Assert.Equal("button " + Hud + "FeverButton", After(output, "look " + Hud + "FeverButton")[0]);
            Assert.DoesNotContain(After(output, "look " + Dialog), l => l.Contains(Dialog));
        }

        static object Manager(Scene scene) => scene.Call("Solleren.GameManager", "Instance");

        static object Event(Scene scene) => scene.Call(Manager(scene), "ActiveEventType").ToString();

        // A Japanese device at home with the clear result showing, as at a stage clear, and the review dialog open.
        static Scene Review()
        {
            var scene = new Scene(true);
            scene.Start();
            scene.Play(Home.Script);
            object canvas = scene.Call("Solleren.CanvasManager", "Instance");
            MethodInfo instantiate = scene.Type("UnityEngine.Object").GetMethods().First(m => m.Name == "Instantiate" && !m.IsGenericMethod && m.GetParameters().Length == 1);
            object result = instantiate.Invoke(null, new[] { scene.Call(canvas, "ClearResultUI") });
            scene.Call(scene.Call(result, "transform"), "SetParent", scene.Call(canvas, "MiddleLevel"), false);
            scene.Call(Manager(scene), "ClearResultUIController", scene.Call(result, "GetComponent", scene.Type("Solleren.ClearResultUIController")));
            scene.Call(Manager(scene), "StartEvent", scene.Enum("Solleren.GameEventType", "CUSTOM_DIALOG_REVIEW"));
            return scene;
        }

        static bool ReviewCleared(Scene scene) => (bool)scene.Call(scene.Call(scene.Call(scene.Call(
            scene.Call("Solleren.MissionManager", "Instance"), "Mission"), "NormalMissionDictionary"), "get_Item", "mReview"), "IsCleared");

        [Fact]
        public void ReviewCountsOnlyAReturnAfterFifteenSeconds()
        {
            const string Yes = "tap " + Dialog + "Review/Review6\nwait 1\npause\n";
            Scene scene = Review();
            // A pause that did not start at yes is not a review.
            Assert.DoesNotContain("Dialog", scene.Play("wait 5.5\npause\nwait 20\nresume"));
            string output = scene.Play(Yes + "wait 14.9\nresume");
            Assert.Contains("OpenURL: market://details?id=com.example.game", output);
            Assert.Contains("Dialog: レビューが確認できないよ。 もう一度お願いします。 [閉じる]", output);
            Assert.False(ReviewCleared(scene));
            Assert.DoesNotContain("Dialog", scene.Play("answer yes\npause\nwait 20\nresume"));
            Assert.Contains("Dialog: レビューありがとう！ 報酬はミッション画面から受け取ってね！ [閉じる]", scene.Play(Yes + "wait 15\nresume"));
            Assert.True(ReviewCleared(scene));
            // Closing the thanks grants the clear rewards and goes on to the next stage's talk.
            scene.Play("answer yes\nwait 1");
            Assert.Equal("STAGE_TALK", Event(scene));
            Assert.Equal(2, scene.Call("Solleren.GameStatusClass", "StageNumber"));

            scene = Review();
            scene.Play("wait 5.5\ntap " + Dialog + "Review/Review5\nwait 1");
            Assert.False(ReviewCleared(scene));
            Assert.Equal("STAGE_TALK", Event(scene));
            Assert.Equal(100f, scene.Call("Solleren.GameStatusClass", "CoinCount"));
            Assert.Equal(1, scene.Call("Soomla.Store.StoreInventory", "GetItemBalance", "crystal_item_id"));
        }

        [Fact]
        public void FeverEmptyCountsTheMinutesAndCombosLeft()
        {
            var scene = new Scene();
            scene.Start();
            scene.Play(Home.Script);
            scene.Call("Solleren.GameStatusClass", "FeverValue", 310f);
            scene.Play("tap " + Hud + "FeverButton\nwait 0.3");
            object dialog = scene.Call(Manager(scene), "CustomDialogAdAddUIController");
            // 90 points: 10 (10.125) minutes at 0.1125 a point, or 90 combos.
            Assert.Equal("残り『 10 』分", scene.Call(scene.Call(dialog, "m_text2"), "text"));
            Assert.Equal("( Comboでも回復するよ!! 残り『 90 』回 )", scene.Call(scene.Call(dialog, "m_text3"), "text"));
            // The countdown: 607.5 s plus the 3 s of the fade-in, and the combos for what is left.
            string[] countdown = scene.Play("wait 1\nlook " + Dialog + "FeverEmpty").Split('\n');
            Assert.Matches("^残り『 10:(09|10) 』分$", Text(countdown, Dialog + "FeverEmpty/FeverEmpty2"));
            Assert.Equal("( Comboでも回復するよ!! 残り『 90 』回 )", Text(countdown, Dialog + "FeverEmpty/FeverEmpty3"));
            countdown = scene.Play("wait 60\nlook " + Dialog + "FeverEmpty").Split('\n');
            Assert.Matches("^残り『 09:(09|10) 』分$", Text(countdown, Dialog + "FeverEmpty/FeverEmpty2"));
            Assert.Equal("( Comboでも回復するよ!! 残り『 81 』回 )", Text(countdown, Dialog + "FeverEmpty/FeverEmpty3"));
            // Targets walk on under the dialog and leave by the DestroyArea, so their pool does not grow.
            Assert.True((int)scene.Call(scene.Call(scene.Call("UnityEngine.GameObject", "Find", "TargetManager/TargetParent"), "transform"), "childCount") < 40);
            // A countdown left from an earlier opening does not close a reopened dialog.
            scene.Play("tap " + Dialog + "FeverEmpty/FeverEmpty4\nwait 1");
            scene.Call("Solleren.GameStatusClass", "FeverValue", 396f);
            scene.Play("tap " + Hud + "FeverButton\nwait 20\ntap " + Dialog + "FeverEmpty/FeverEmpty4\nwait 1");
            scene.Call("Solleren.GameStatusClass", "FeverValue", 388f);
            scene.Play("tap " + Hud + "FeverButton\nwait 10");
            Assert.Equal("CUSTOM_DIALOG_FEVER_EMPTY", Event(scene));
            // A nearly full gauge: the countdown ends at home before the button is even usable.
            scene.Play("tap " + Dialog + "FeverEmpty/FeverEmpty4\nwait 1");
            scene.Call("Solleren.GameStatusClass", "FeverValue", 399.6f);
            scene.Play("tap " + Hud + "FeverButton\nwait 4.2");
            Assert.Equal("HOME_GAME", Event(scene));
        }
    }
}
