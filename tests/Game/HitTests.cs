/*
 * Checks how a launched runner ends: missing at the DestroyArea, hitting targets for coins and
 * soul points, or striking and spreading bodies. One test runs the host in a child process and
 * reads the printed HUD text. The others load a Scene and call trigger handlers, transforms and
 * managers directly through reflection. The last test drives SpreadBodyManager without any launch,
 * to show how the bodies are numbered and that the whole combo yields a single fever point.
 */
using System.Linq;
using Xunit;

namespace Tests.Game
{
    [Collection("Scene")]
    public class HitTests
    {
        [Fact]
        public void ARunnerMissesAtTheDestroyAreaAndHitsATarget()
        {
            // The trailing newline makes each look a whole script line of its own.
            string look = "look " + GameHost.Hud + "\n";
            string output = GameHost.Run(Home.Script + Home.Launch(740, 384) + look + Home.Launch(540, 184) + "wait 3\n" + look);
            // Cutting the output before the second launch's press leaves the HUD read taken right
            // after the sideways miss as the last look.
            string[] missed = GameHost.After(output.Substring(0, output.LastIndexOf("> down")), "look");
            Assert.Contains(GameHost.Hud + "CoinCountText: 0", string.Join("\n", missed));
            Assert.Contains(GameHost.Hud + "SoulPointText: 0/3", string.Join("\n", missed));
            // A coin unit and a soul point for each target hit.
            Assert.Matches(@"(?s)CoinCountText: ([1-3])0\n.*SoulPointText: \1/3", string.Join("\n", GameHost.After(output, "look")));
        }

        [Fact]
        public void PlayerTriggersMissAtTheDestroyAreaPassOthersAndStrikeATargetUnlessRushing()
        {
            Scene scene = Home.Start();
            object targets = scene.Call("UnityEngine.GameObject", "Find", "TargetManager/TargetParent");
            object target = scene.Call(scene.Call(targets, "transform"), "GetChild", 0);
            // The Collider type is taken from the scene, since the same type from the test's own
            // references would belong to another load context and not match.
            System.Func<object, object> collider = go => scene.Call(go, "GetComponent", scene.Type("UnityEngine.Collider"));

            // With no target in the way, a run in any direction the pad allows ends at a DestroyArea.
            scene.Call(targets, "SetActive", false);
            // With i = 0 the launch goes toward x 740 and with i = 1 toward 340, one to each side
            // of the pad at 540. Each runner is recorded before its launch replaces it as the
            // active one.
            object[] runners = new object[2];
            for (int i = 0; i < 2; i++)
            {
                runners[i] = scene.Get("Solleren.PlayerManager", "ActivePlayerController");
                scene.Play(Home.Launch(540 + 200 * (1 - 2 * i), 98));
            }
            scene.Play("wait 3");
            // Both runners are inactive after 3 s, so each one reached a DestroyArea.
            Assert.All(runners, runner => Assert.Equal(false, scene.Call(scene.Call(runner, "gameObject"), "activeSelf")));
            scene.Call(targets, "SetActive", true);

            object player = scene.Get("Solleren.PlayerManager", "ActivePlayerController");
            System.Func<string> state = () => scene.Call(scene.Call(player, "anim"), "current").ToString();

            // The runner's own collider and an object named SpreadBody both leave it running.
            // Renaming the same target back to Target shows that the name decides the outcome.
            scene.Call(player, "OnTriggerEnter", collider(player));
            scene.Call(target, "name", "SpreadBody");
            scene.Call(player, "OnTriggerEnter", collider(target));
            scene.Call(target, "name", "Target");
            scene.Call("Solleren.GameStatusClass", "PlayerTag", "p02");
            // With p02 the runner passes through the target and stays runnable.
            scene.Call(player, "OnTriggerEnter", collider(target));
            Assert.Equal(true, scene.Call(player, "IsRunAble"));

            scene.Call("Solleren.GameStatusClass", "PlayerTag", "p01");
            // With p01 the runner stops, snaps to the target's x and plays Attack.
            scene.Call(player, "OnTriggerEnter", collider(target));
            Assert.Equal(false, scene.Call(player, "IsRunAble"));
            Assert.Equal(scene.Call(scene.Position(target), "x"), scene.Call(scene.Position(player), "x"));
            Assert.Equal("Attack", state());

            // A DestroyArea after the strike turns the animation into AttackMiss, and 0.6 s later
            // the runner is hidden at (-4, 0, 86).
            scene.Call(player, "OnTriggerEnter", collider(scene.Call("UnityEngine.GameObject", "Find", "DestroyArea")));
            Assert.Equal("AttackMiss", state());
            scene.Play("wait 0.6");
            Assert.Equal(false, scene.Call(scene.Call(player, "gameObject"), "activeSelf"));
            Assert.Equal("(-4.0, 0.0, 86.0)", scene.Position(player).ToString());

            // A runner that comes after the target in the trigger pass still hears the hit after the target hides.
            player = scene.Call(scene.Call("Solleren.PlayerManager", "Instance"), "CreatePlayer");
            // The target is reactivated and a fresh runner is placed on it, and a single 0.04 s
            // wait runs the triggers.
            scene.Call(scene.Call(target, "gameObject"), "SetActive", true);
            scene.Call(scene.Call(player, "transform"), "position", scene.Position(target));
            scene.Play("wait 0.04");
            Assert.Equal("Attack", state());
        }

        [Fact]
        public void ASpriteCharactersHitSpreadsBodiesThatChainThroughTargets()
        {
            Scene scene = Home.Start(player: "p03");
            scene.Play("wait 2.5\n" + Home.Launch(540, 184) + "wait 2");
            // More than two spread bodies after one launch shows that the bodies chained on
            // through further targets.
            Assert.True(scene.Call(scene.Call(scene.Call("UnityEngine.GameObject", "Find", "SpreadBodyManager/SpreadBodyParent"), "transform"), "childCount") is > 2);
        }

        [Fact]
        public void SpreadBodyRowsGoByCountClampAt14AndTheComboEndsOnceWithAFeverPoint()
        {
            var scene = new Scene();
            scene.Start();
            object manager = scene.Call("Solleren.SpreadBodyManager", "Instance");
            object parent = scene.Call(scene.Call(manager, "SpreadBodyParent"), "transform");
            // Calls with 3 and 20 make ten bodies: two numbered 4 and eight numbered 15. The
            // number is the count plus one, with the count clamped to 14, so 20 gives 15.
            scene.Call(manager, "SpreadBody", scene.Vector(0f, 50f, 0f), 3);
            scene.Call(manager, "SpreadBody", scene.Vector(0f, 50f, 0f), 20);
            var bodies = Enumerable.Range(0, (int)scene.Call(parent, "childCount"))
                .Select(i => scene.Call(scene.Call(parent, "GetChild", i), "GetComponent", scene.Type("Solleren.SpreadBodyController"))).ToArray();
            Assert.Equal(new[] { 4, 4, 15, 15, 15, 15, 15, 15, 15, 15 }, bodies.Select(body => (int)scene.Call(body, "ClitionNumber")));
            Assert.Equal("(1.0, 0.0, 0.0)", scene.Call(bodies[0], "ForwardVector").ToString());
            Assert.Equal(10, scene.Call(manager, "SpreadBodyCount"));
            // After 7 s every body is gone and the fever gauge has risen by exactly 1: once for
            // the whole combo, not once per body or per call.
            scene.Play("wait 7");
            Assert.Equal(0, scene.Call(manager, "SpreadBodyCount"));
            Assert.Equal(1f, scene.Call("Solleren.GameStatusClass", "FeverValue"));
        }
    }
}
