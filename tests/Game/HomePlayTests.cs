/*
 * Home holds the scripts and scene helpers that the play, hit and fever tests share, and
 * HomePlayTests checks home play: the launch pad, the launch count in the footer and the camera. A
 * launch is a script that presses at the pad centre (540, 384), holds, drags and releases. The
 * release point, taken against the centre, decides whether the runner launches, cancels or stops.
 * Home.Start sets the one-time tutorial flags, the stage and the character before Scene.Start, so
 * the scene opens straight at home. The first test instead plays the full first-start Script in a
 * child process.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Scripts and scene starts shared by the home play, hit, stage clear and story tests.
    /// </summary>
    internal static class Home
    {
        // From the first start to home: the tutorial talk, player select, target intro and the Punikon how-to.
        public const string Script = "wait 5\ntap CanvasManager/MiddleLevel/TalkUI/NextButton\nwait 5\n"
            + "tap CanvasManager/MiddleLevel/TalkUI/NextButton\nwait 6\ntap CanvasManager/MiddleLevel/TalkUI/NextButton\nwait 3\n"
            + "tap CanvasManager/MiddleLevel/SelectPlayerUI/Panel/SelectButton\nwait 13.5\n"
            + "tap CanvasManager/TopLevel/CustomDialogAdAddUI/ContentParent/Contents/PunikonHowTo/PunikonHowTo3\nwait 3\n";

        /// <summary>
        /// The 1.2 s hold comes between the press and the drag. A release below the centre, such as
        /// y 584, cancels instead of launching.
        /// </summary>
        public static string Launch(int x, int y) => $"down 540 384\nwait 1.2\ndrag {x} {y}\nup {x} {y}\n";

        /// <summary>
        /// A scene at home on a stage, the tutorials done, with a character.
        /// </summary>
        public static Scene Start(int stage = 1, string player = "p01", bool japanese = false)
        {
            // The one-time flags are written before Start, so the tutorial talk and the Punikon
            // how-to are skipped and the 4 s wait brings the scene to home play.
            var scene = new Scene(japanese);
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialTalk", true);
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialPunikon", true);
            scene.Call("Solleren.GameStatusClass", "StageNumber", stage);
            scene.Call("Solleren.GameStatusClass", "PlayerTag", player);
            scene.Start();
            scene.Play("wait 4");
            return scene;
        }

        /// <summary>
        /// Full soul points, the finishing kick and the clear result up to its next button.
        /// </summary>
        public static Scene AtClearResult(int stage, bool japanese = false)
        {
            Scene scene = Start(stage, japanese: japanese);
            object home = scene.Get("Solleren.GameManager", "HomeGameUIController");
            // soulPoint is set on the type because it is static; 1000 fills it before the soul
            // attack callback runs.
            scene.Call(home.GetType(), "soulPoint", 1000);
            scene.Call(home, "iTweenCallbackSoulAttackBall");
            // Next come the next stage button, 17 s of waiting, the tap on the BeatMotokareUI
            // screen button and 5 s more, which reach the clear result.
            scene.Play($"tap {GameHost.Hud}NextStageButton\nwait 17\ntap CanvasManager/MiddleLevel/BeatMotokareUI/ScreenButton\nwait 5");
            return scene;
        }

        /// <summary>
        /// Reads a member of the Instance singleton of the named type.
        /// </summary>
        public static object Get(this Scene scene, string type, string member) => scene.Call(scene.Call(type, "Instance"), member);

        public static object Event(this Scene scene) => scene.Get("Solleren.GameManager", "ActiveEventType").ToString();

        /// <summary>
        /// The Vector3 is made from the scene's own type, because a Vector3 from the test's
        /// references belongs to another load context and would not match the game's parameters.
        /// </summary>
        public static object Vector(this Scene scene, float x, float y, float z) => Activator.CreateInstance(scene.Type("UnityEngine.Vector3"), x, y, z);

        /// <summary>
        /// Reads transform.position by default; passing localPosition or eulerAngles reads those
        /// instead.
        /// </summary>
        public static object Position(this Scene scene, object component, string member = "position") => scene.Call(scene.Call(component, "transform"), member);
    }

    [Collection("Scene")]
    public class HomePlayTests
    {
        private const string Footer = GameHost.Hud + "FooterLaunchGameObject";

        [Fact]
        public void HomePlayCancelsLaunchesComesBackAndRunsEmpty()
        {
            string side = Home.Launch(740, 384);
            string output = GameHost.Run(Home.Script + Home.Launch(640, 584) + "look " + Footer + "\n" + side + "look " + Footer
                + "\nwait 3.2\nlook " + Footer + "\n" + string.Concat(Enumerable.Repeat(side, 12)) + "look " + Footer
                + "\nlook CanvasManager/TopLevel/CustomDialogAdAddUI/ContentParent\n");
            // Keeps the last three characters of each footer text line, which hold the count, such
            // as 5/5.
            string[] counts = output.Split('\n').Where(line => line.StartsWith("text " + Footer)).Select(line => line.Substring(line.Length - 3)).ToArray();
            // The launch released below cancels (5/5) and a sideways launch uses one (4/5). 3.2 s
            // later the count is back at 5/5, and twelve more sideways launches drain it to 0/5
            // and open the empty dialog.
            Assert.Equal(new[] { "5/5", "4/5", "5/5", "0/5" }, counts);
            Assert.Contains("LaunchEmpty2: 球切れですm(_ _)m", string.Join("\n", GameHost.After(output, "look CanvasManager/TopLevel")));
        }

        [Fact]
        public void PunikonReleaseLaunchesBelowCancelsAboveAndStopsWhenEmptyOrClearing()
        {
            Scene scene = Home.Start(player: "p02");
            Func<object> waiting = () => scene.Get("Solleren.PlayerManager", "ActivePlayerController");
            // Released at the pad's exact centre, the aim is not a number: the runner keeps its rotation and bursts nothing.
            object home = scene.Get("Solleren.GameManager", "HomeGameUIController");
            // Dragging away and back to 540, 384 makes the release land on the exact centre.
            scene.Play("down 540 384\nwait 1.2\ndrag 600 184\ndrag 540 384\nup 540 384\nwait 3.2");
            // Soul points stay at 0, so nothing burst.
            Assert.Equal(0, scene.Call(home.GetType(), "soulPoint"));

            object player = waiting();
            // Released below the centre, the runner does not launch and its yaw stays at 0.
            scene.Play(Home.Launch(640, 584));
            Assert.Equal(false, scene.Call(player, "IsLaunch"));
            Assert.Equal(0f, (float)scene.Call(scene.Position(player, "eulerAngles"), "y"), 3);

            // 100 right and 100 below: a span of 100 gives 7, times p02's class speed 1.2, and the player heads 45° to the left.
            scene.Play("down 540 384\ndrag 640 284\nup 640 284");
            // This drag has no hold but still launches. 8.4 is 7 × 1.2 and yaw 315 is the 45° turn
            // to the left. One launch is used, leaving 4, the camera follows the head bone and a
            // new runner waits.
            Assert.Equal(true, scene.Call(player, "IsLaunch"));
            Assert.Equal(8.4f, (float)scene.Call(player, "ForwardSpeed"), 3);
            Assert.Equal(315f, (float)scene.Call(scene.Position(player, "eulerAngles"), "y"), 3);
            Assert.Equal(4, scene.Call("Solleren.PlayerManager", "PlayerLaunchAbleCount"));
            Assert.Same(scene.Call(player, "HeadBone"), scene.Get("Solleren.CameraManager", "HomeGameLookUpdateTarget"));
            Assert.NotSame(player, waiting());

            // A press released without a drag launches nothing, even right after a launching drag.
            player = waiting();
            // A press, a hold and a release with no drag keep the same runner waiting.
            scene.Play("down 540 384\nwait 1.2\nup 540 384");
            Assert.Equal(false, scene.Call(player, "IsLaunch"));
            Assert.Same(player, waiting());

            // The launch's release line is replaced so the drag stays held while IsNextStage is
            // set. The release that follows launches nothing, and the event stays HOME_GAME.
            scene.Play(Home.Launch(540, 184).Replace("up", "#"));
            scene.Call(home, "IsNextStage", true);
            scene.Play("up 540 184");
            Assert.Equal(false, scene.Call(waiting(), "IsLaunch"));
            Assert.Equal("HOME_GAME", scene.Event());

            scene.Call(home, "IsNextStage", false);
            // With no launches left, the same release opens the empty dialog and the footer sits
            // away from its local origin.
            scene.Call("Solleren.PlayerManager", "PlayerLaunchAbleCount", 0);
            scene.Play("up 540 184\nwait 0.2");
            Assert.Equal(false, scene.Call(waiting(), "IsLaunch"));
            Assert.Equal("CUSTOM_DIALOG_LAUNCH_EMPTY", scene.Event());
            Assert.NotEqual("(0.0, 0.0, 0.0)", scene.Position(scene.Call(home, "FooterLaunchGameObject"), "localPosition").ToString());
        }

        [Fact]
        public void CameraReturnsHomeFourSecondsAfterTheLastTouchEvenAfterALongHold()
        {
            Scene scene = Home.Start();
            object camera = scene.Call("Solleren.CameraManager", "Instance");
            Assert.Equal("(-14.5, 9.0, 67.0)", scene.Position(camera).ToString());
            // Holding for 6 s moves the camera from home to (0, 40, 66.5). After the release it
            // stays put for 3.5 s, which is under four seconds. 3 s more makes 6.5 s and it is
            // back home, so the timer counts from the last touch, not from the press.
            scene.Play("down 540 384\nwait 6");
            Assert.Equal("(0.0, 40.0, 66.5)", scene.Position(camera).ToString());
            scene.Play("drag 540 584\nup 540 584\nwait 3.5");
            Assert.Equal("(0.0, 40.0, 66.5)", scene.Position(camera).ToString());
            scene.Play("wait 3");
            Assert.Equal("(-14.5, 9.0, 67.0)", scene.Position(camera).ToString());
        }
    }
}
