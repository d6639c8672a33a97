/*
 * Drives a scene from the first start through the fever gauge: a full gauge opens the fever
 * tutorial, the fever button starts the fever event, and the fever later hands back to home play.
 * Each test builds its scene with AtHome, which MissionTests also reuses along with Event. The
 * tests then mix host commands sent through Play with direct Call reads and writes on the game's
 * static classes and singletons. State folds the event, time scale, skybox shader, target respawn
 * interval and both hand weapons into one string, so a single assertion checks the whole mode.
 */
using Xunit;
using static Tests.Game.GameHost;

namespace Tests.Game
{
    /// <summary>
    /// The fever gauge, its tutorial, the fever button and the fever run.
    /// </summary>
    [Collection("Scene")]
    public class FeverTests
    {
        /// <summary>
        /// Plays the full first-start script instead of using Home.Start, so the fever tutorial
        /// flag stays unset and the gauge tutorial can still appear.
        /// </summary>
        internal static Scene AtHome()
        {
            var scene = new Scene();
            scene.Start();
            scene.Play(Home.Script);
            return scene;
        }

        /// <summary>
        /// Two steps: the GameManager singleton, then its current event as text, such as HOME_GAME
        /// or FEVER.
        /// </summary>
        internal static string Event(Scene scene) => scene.Call(scene.Call("Solleren.GameManager", "Instance"), "ActiveEventType").ToString();

        /// <summary>
        /// GameObject.Find returns null once the object is gone, which the tests use to see that
        /// the fever UI was destroyed.
        /// </summary>
        private static object Find(Scene scene, string path) => scene.Call("UnityEngine.GameObject", "Find", path);

        /// <summary>
        /// At home this reads "HOME_GAME 1 Skybox/Stage 0.3-1 False,True": time scale 1, respawns
        /// between 0.3 and 1, and the left weapon hidden. In fever it becomes "FEVER 1.5
        /// Skybox/Black 0.3-0.3 True,True".
        /// </summary>
        private static string State(Scene scene)
        {
            object respawn = scene.Call("Solleren.TargetManager", "Instance");
            object player = scene.Call(scene.Call("Solleren.PlayerManager", "Instance"), "ActivePlayerController");
            return Event(scene) + " " + scene.Call("UnityEngine.Time", "timeScale") + " "
                + scene.Call(scene.Call(scene.Call("UnityEngine.RenderSettings", "skybox"), "shader"), "name") + " "
                + scene.Call(respawn, "RespawnFromTime") + "-" + scene.Call(respawn, "RespawnToTime") + " "
                + scene.Call(scene.Call(player, "LeftHandWeapon"), "activeSelf") + "," + scene.Call(scene.Call(player, "RightHandWeapon"), "activeSelf");
        }

        [Fact]
        public void FullGaugeOpensTheTutorialOnceAndTheFeverRunsTwentySecondsAtOneAndAHalf()
        {
            Scene scene = AtHome();
            Assert.Equal("HOME_GAME 1 Skybox/Stage 0.3-1 False,True", State(scene));
            // The gauge is filled directly, and the following wait 5 gives the game time to open
            // the tutorial dialog before it is read and closed.
            scene.Call("Solleren.GameStatusClass", "FeverValue", Solleren.GameStatusClass.FEVER_MAX);
            string output = scene.Play("wait 5\nlook " + Dialog + "TutorialFever\ntap " + Dialog + "TutorialFever/TutorialFever3\nwait 1\n"
                + "tap " + Hud + "FeverButton\nwait 3.5\nlook " + Hud);
            Assert.Contains("TutorialFever2: フィーバーがたまりました！", string.Join("\n", GameHost.After(output, "look " + Dialog)));
            Assert.Equal(new[] { "text " + Hud + "FeverText: FEVER 0/400", "audio Music: MusicType_FEVER volume 0.4" },
                System.Array.FindAll(GameHost.After(output, "look " + Hud), l => l.Contains("FEVER")));
            Assert.Equal("FEVER 1.5 Skybox/Black 0.3-0.3 True,True", State(scene));
            // The first fever light must turn between two reads 0.2 s apart, which shows the light
            // keeps moving during the fever.
            object light = scene.Call(Find(scene, "CanvasManager/MiddleLevel/FeverUI/FeverLightParent/FeverLight0"), "transform");
            object turn = scene.Call(light, "eulerAngles");
            scene.Play("wait 0.2");
            Assert.NotEqual(turn, scene.Call(light, "eulerAngles"));
            // The runner that comes out after a launch holds both weapons too.
            scene.Play(Home.Launch(540, 184));
            Assert.Equal("FEVER 1.5 Skybox/Black 0.3-0.3 True,True", State(scene));

            // 20 s of game time at 1.5x end about 13.3 s after the fade, 16 s after the tap.
            scene.Play("wait 10.8");
            // After the tap the script has waited 3.5 + 0.2 + the launch's 1.2 + 10.8 = 15.7 s,
            // just under 16, so the fever holds. The next 1.5 s passes 16 and the home state
            // returns.
            Assert.StartsWith("FEVER 1.5", State(scene));
            scene.Play("wait 1.5");
            Assert.Equal("HOME_GAME 1 Skybox/Stage 0.3-1 False,True", State(scene));
            // When the fever ends, its UI is destroyed rather than just hidden.
            Assert.Null(Find(scene, "CanvasManager/MiddleLevel/FeverUI"));

            // Filling the gauge a second time opens no tutorial, so it is shown only once.
            scene.Call("Solleren.GameStatusClass", "FeverValue", Solleren.GameStatusClass.FEVER_MAX);
            Assert.DoesNotContain(GameHost.After(scene.Play("wait 5\nlook " + Dialog), "look"), line => line.Contains("TutorialFever"));
        }

        [Fact]
        public void FeverButtonWithoutAFullGaugeOrWithANextStagePending()
        {
            Scene scene = AtHome();
            scene.Call("Solleren.GameStatusClass", "FeverValue", Solleren.GameStatusClass.FEVER_MAX);
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialFever", true);
            scene.Call(scene.Call(scene.Call("Solleren.GameManager", "Instance"), "HomeGameUIController"), "IsNextStage", true);
            scene.Play("tap " + Hud + "FeverButton\nwait 2.2");
            Assert.Equal("FEVER", Event(scene));
            scene.Play("wait 0.4");
            Assert.Equal("HOME_GAME 1 Skybox/Stage 0.3-1 False,True", State(scene));
            Assert.Null(Find(scene, "CanvasManager/MiddleLevel/FeverUI"));
        }

        [Fact]
        public void FeverEndsOnlyWhileFever()
        {
            Scene scene = AtHome();
            scene.Call("Solleren.GameStatusClass", "FeverValue", Solleren.GameStatusClass.FEVER_MAX);
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialFever", true);
            scene.Play("tap " + Hud + "FeverButton\nwait 3.5\ntap " + Hud + "StoreButton\nwait 14");
            Assert.Equal("STORE", Event(scene));
            Assert.NotNull(Find(scene, "CanvasManager/MiddleLevel/FeverUI"));
        }
    }
}
