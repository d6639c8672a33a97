/*
 * Drives the opening flow, using either GameHost.Run scripts or a Scene prepared with Call before
 * Start. It covers talk messages, the prologue panel, player select, the target intro and the book
 * screen. Flags and PlayerPrefs set before Start choose where the game begins; for example, a
 * finished tutorial talk goes straight to the target intro. Assertions match the printed text,
 * button and audio lines, and the refused line printed when a tap hits a button that is off.
 */
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The first start, the stage talk, player select and the target intro, and the rules under them.
    /// </summary>
    [Collection("Scene")]
    public class StartTests
    {
        const string Talk = "CanvasManager/MiddleLevel/TalkUI";
        const string Select = "CanvasManager/MiddleLevel/SelectPlayerUI/Panel";
        const string TapNext = "tap " + Talk + "/NextButton\n";
        /// <summary>
        /// The waits of 5, 5, 6 and 3 seconds give each message time to finish before the next tap
        /// moves on.
        /// </summary>
        const string ToSelect = "wait 5\n" + TapNext + "wait 5\n" + TapNext + "wait 6\n" + TapNext + "wait 3\n";

        [Fact]
        public void FirstStartFadesIntoTheTutorialTalk()
        {
            // Splitting on the echoed "> wait 5" separates the look at 0.3 seconds, taken while no
            // talk text is shown yet, from the look taken five seconds later.
            string[] output = GameHost.Run("wait 0.3\nlook " + Talk + "\nwait 5\nlook " + Talk + "\n").Split("> wait 5");
            Assert.DoesNotContain("TalkUIText", output[0]);
            Assert.Contains("text " + Talk + "/TalkPanel/TalkUIText: あいつが最初の相手ね。\\nやっつけてやる！", output[1]);
        }

        [Fact]
        public void MessagesTypeOutSwitchPanelsWithTheirMusicAndLeadToPlayerSelect()
        {
            var scene = new Scene();
            scene.Call("Solleren.GameStatusClass", "ClearCount", 1);
            scene.Start();
            // Two seconds after the tap, only the opening characters of the next message are
            // checked.
            string output = scene.Play("wait 5\n" + TapNext + "wait 2\nlook " + Talk + "\n");
            Assert.Contains("text " + Talk + "/TalkPanel/TalkUIText: でも、ひと", output);
            Assert.Contains("audio Music: MusicType_TALK_1 volume 0.3", output);

            // Of the two taps, the first completes the message and the second moves to the
            // prologue panel. After 2.5 seconds that panel has typed up to the line break while
            // the second talk track plays.
            output = scene.Play(TapNext + "look " + Talk + "\n" + TapNext + "wait 2.5\nlook " + Talk + "\n");
            Assert.Contains("text " + Talk + "/TalkPanel/TalkUIText: でも、ひとりで大丈夫かな…", output);
            Assert.Contains("text " + Talk + "/ProloguePanel/PrologueUIText: ――その夜、\\n\n", output);
            Assert.Contains("audio Music: MusicType_TALK_2 volume 0.3", output);

            // A tap in the pause at a line break shows the whole message; the next tap goes on.
            output = scene.Play(TapNext + "look " + Talk + "\n" + TapNext + "wait 2\nlook " + Select + "\n");
            Assert.Contains("text " + Talk + "/ProloguePanel/PrologueUIText: ――その夜、\\n少女は決意した。", output);
            Assert.Contains("text " + Select + "/SelectButtonText: スタート", output);
        }

        [Fact]
        public void ATalkGoesBackFromTheProloguePanelAndTheNextTalkLaysOutItsOwnText()
        {
            // The tutorial talk as the target, a white nobody line, then the target again, in a text area of its own.
            var talks = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources/Json/StageTalk.json")));
            var messages = talks["stage10"]["messages"];
            // anchorMin is set on the first message so that the later talk can be checked for that
            // text area.
            messages[0]["anchorMin"] = "0.1,0.2";
            messages[1]["fontColor"] = "1,1,1,1";
            // DeepClone is needed because a JsonNode can belong to only one parent, and adding
            // messages[0] itself to the new array would throw.
            var back = messages[0].DeepClone();
            back["message"] = "もどってきた";
            talks["stage1"]["messages"] = new System.Text.Json.Nodes.JsonArray(messages[0].DeepClone(), messages[1].DeepClone(), back);
            var scene = new Scene();
            // The edited data is parsed again inside the scene and stored in _stageTalkJson before
            // Start, so stage 1 plays the three edited messages.
            scene.Call("Solleren.LoadData", "_stageTalkJson", scene.Call("JsonNode", "Parse", talks.ToJsonString()));
            scene.Start();
            // Two taps, each followed by four seconds, move past the target line and the white
            // line to the third message, which is back in the talk panel.
            string output = scene.Play("wait 5\n" + TapNext + "wait 4\n" + TapNext + "wait 4\nlook " + Talk + "\n");
            Assert.Contains("text " + Talk + "/TalkPanel/TalkUIText: もどってきた", output);
            Assert.DoesNotContain("ProloguePanel", output);

            // The talk ended on the target tag: the next talk's screen shows its talk panel alone, with the message's area.
            scene.Play(TapNext + "wait 3");
            // Calling StartEvent with STAGE_TALK opens another talk directly on the same scene.
            scene.Call(scene.Call("Solleren.GameManager", "Instance"), "StartEvent", scene.Enum("Solleren.GameEventType", "STAGE_TALK"));
            output = scene.Play("wait 5\nlook " + Talk + "\n");
            Assert.DoesNotContain("ProloguePanel", output);
            object anchor = scene.Call(scene.Call(scene.Call("UnityEngine.GameObject", "Find", Talk + "/TalkPanel/TalkUIText"), "transform"), "anchorMin");
            // The text area keeps the anchorMin of (0.1, 0.2) from the edited first message.
            Assert.Equal((0.1f, 0.2f), ((float)scene.Call(anchor, "x"), (float)scene.Call(anchor, "y")));
        }

        [Fact]
        public void SelectPreviewsOwnedShakesUnownedAndStartsTheTargetIntro()
        {
            // p02 is not owned on a first start. Tapping it leaves the one-star name and status in
            // place, and its button shows as not interactable.
            string output = GameHost.Run(ToSelect + "look " + Select + "\ntap " + Select + "/Horizontal3DNodesParent/p02/Button\n" +
                "look " + Select + "/Horizontal3DNodesParent\ntap " + Select + "/SelectButton\nwait 2.5\nlook CanvasManager/MiddleLevel\n");
            Assert.Contains("text " + Select + "/NameText: アカネ", output);
            Assert.Contains("text " + Select + "/StatusText: ★\\nスピード:2\\n特殊能力：なし", output);
            Assert.Contains("button " + Select + "/Horizontal3DNodesParent/p02/Button (not interactable)", output);
            // After the select button and a 2.5-second wait, the target intro shows stage 1 and
            // its opponent.
            Assert.Contains("text CanvasManager/MiddleLevel/TargetUI/TargetNameText: ステージ1\\nダイチ", GameHost.After(output, "look CanvasManager/MiddleLevel"));
        }

        [Fact]
        public void ADoneTutorialOpensTheTargetIntroWhichFadesHomeAfterThreeSeconds()
        {
            var scene = new Scene();
            // A finished tutorial talk skips the talk: one second after Start the target intro is
            // already showing.
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialTalk", true);
            scene.Start();
            string output = scene.Play("wait 1\nlook CanvasManager/MiddleLevel\n");
            Assert.Contains("text CanvasManager/MiddleLevel/TargetUI/TargetNameText: ステージ1\\nダイチ", output);

            // 3.5 seconds later the intro is gone, home shows 5/5 launches, and PreEventType reads
            // HOME_GAME.
            output = scene.Play("wait 3.5\nlook CanvasManager/MiddleLevel\nlook CanvasManager/BottomLevel\n");
            Assert.DoesNotContain("TargetUI", output);
            Assert.Contains("text CanvasManager/BottomLevel/HomeGameUI/HUD/FooterLaunchGameObject/LaunchCountText: 5/5", output);
            Assert.Equal("HOME_GAME", scene.Call(scene.Call("Solleren.GameManager", "Instance"), "PreEventType").ToString());
        }

        [Fact]
        public void TheBookChangesTheCharacterAndReturnsHomeAndItsSharesReachTheActivity()
        {
            var scene = new Scene();
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialTalk", true);
            scene.Call("Solleren.OneTimeClass", "IsEndedTutorialPunikon", true);
            // Setting PLHavep02 to "True" before Start marks p02 as owned, so the book lets it be
            // chosen.
            scene.Call("UnityEngine.PlayerPrefs", "SetString", "PLHavep02", "True");
            scene.Start();
            string output = scene.Play("wait 5\ntap CanvasManager/BottomLevel/HomeGameUI/HUD/BookButton\nwait 2\n" +
                "tap " + Select + "/Horizontal3DNodesParent/p02/Button\nlook " + Select + "\n" +
                "tap " + Select + "/SNSContentTF/TwitterButton\nwait 0.5\ntap " + Select + "/SNSContentTF/LineButton\nwait 0.5\n" +
                "tap " + Select + "/SelectButton\nwait 4\nlook CanvasManager/BottomLevel\n");
            // With p02 owned, tapping it shows its two-star status with speed 3, and the select
            // button reads the change label.
            Assert.Contains("text " + Select + "/SelectButtonText: チェンジ", output);
            Assert.Contains("text " + Select + "/StatusText: ★★\\nスピード:3\\n特殊能力：突進", output);
            // Each of the two share buttons prints a share id (0 and 2) and an analytics action
            // labelled with the select screen.
            Assert.Contains("IntentShare: share id 0", output);
            Assert.Contains("action=Twitter送信 label=選択画面", output);
            Assert.Contains("IntentShare: share id 2", output);
            Assert.Contains("action=LINEタップ label=選択画面", output);
            Assert.Contains("button CanvasManager/BottomLevel/HomeGameUI/HUD/BookButton", output);
            // Four seconds after the change, the HUD book button is back and PlayerTag is p02.
            Assert.Equal("p02", scene.Call("Solleren.GameStatusClass", "PlayerTag"));
            // The player waiting at home is the chosen character.
            Assert.NotNull(scene.Call("UnityEngine.GameObject", "Find", "PlayerManager/PlayerParent/Player_p02"));
            // The default p01 player object is gone; only the chosen player's object is found.
            Assert.Null(scene.Call("UnityEngine.GameObject", "Find", "PlayerManager/PlayerParent/Player_p01"));
        }

        [Fact]
        public void ARedNobodyLineGoesOnByItselfAfterTwoSeconds()
        {
            var scene = new Scene();
            // Stage 10 with one clear leads to the red nobody line in the prologue panel.
            scene.Call("Solleren.GameStatusClass", "StageNumber", 10);
            scene.Call("Solleren.GameStatusClass", "ClearCount", 1);
            scene.Start();
            // After a clear the button is on while the line types: a tap shows it whole and turns it off.
            string output = scene.Play("wait 5\n" + TapNext + "wait 1.7\n" + TapNext + "look " + Talk + "\n" + TapNext + "wait 4\nlook " + Select + "\n");
            Assert.Contains("text " + Talk + "/ProloguePanel/PrologueUIText: これで最後…", output);
            Assert.Contains("refused: " + Talk + "/NextButton is not interactable", output);
            Assert.Contains("text " + Select + "/SelectButtonText: スタート", output);
        }
    }
}
