/*
 * Checks what follows a stage clear. The first test launches twice from home, taps the next-stage
 * button, then taps through the beat screen and the result screen into the next talk, matching the
 * printed text. The theory starts at the clear result through Home.AtClearResult. After one tap on
 * Next it checks which event starts and the stage, coin and clear counts left behind.
 */
using Xunit;

namespace Tests.Game
{
    [Collection("Scene")]
    public class StageClearTests
    {
        private const string Result = "CanvasManager/MiddleLevel/ClearResultUI";

        [Fact]
        public void StageClearKicksShowsTheResultAndOpensTheNextTalk()
        {
            string beat = "CanvasManager/MiddleLevel/BeatMotokareUI";
            // Home.Launch(540, 184) is issued twice, each followed by a three-second wait, before
            // the next-stage button is tapped. An 18-second wait follows before the beat screen is
            // looked at.
            string output = GameHost.Run(Home.Script + Home.Launch(540, 184) + "wait 3\n" + Home.Launch(540, 184) + $"wait 3\ntap {GameHost.Hud}NextStageButton\nwait 18\nlook {beat}\n"
                + $"tap {beat}/ScreenButton\nwait 5\nlook {Result}\ntap {Result}/NextButton\nwait 5\nlook CanvasManager/MiddleLevel/TalkUI\n");
            Assert.Contains("button " + beat + "/ScreenButton", GameHost.After(output, "look " + beat));
            Assert.Contains("text " + Result + "/CoinText: x100", GameHost.After(output, "look " + Result));
            Assert.Contains("text " + Result + "/DescriptionText: ステージ1\\nダイチ", GameHost.After(output, "look " + Result));
            Assert.Contains("text CanvasManager/MiddleLevel/TalkUI/TalkPanel/TalkUIText: 次の相手は『ソラ』！", GameHost.After(output, "look CanvasManager/MiddleLevel/TalkUI"));
        }

        /// <summary>
        /// Stage 9 leads to the stage talk for 10, and stage 10 to the prologue, with 900 and 1000
        /// coins and no clear. Stage 111 goes to the ending, stays on 111 and counts one clear. On
        /// a Japanese device, stage 1 first opens the review dialog, with no coins.
        /// </summary>
        [Theory]
        [InlineData(9, false, "STAGE_TALK", 10, 900f, 0)]
        [InlineData(10, false, "STORY_PROLOGUE", 10, 1000f, 0)]
        [InlineData(111, false, "ENDING_PROLOUGE", 111, 5000f, 1)]
        [InlineData(1, true, "CUSTOM_DIALOG_REVIEW", 1, 0f, 0)]
        public void ClearResultLeadsByStageOrFirstToTheReviewOnAJapaneseDevice(int stage, bool japanese, string next, int nextStage, float coins, int clears)
        {
            Scene scene = Home.AtClearResult(stage, japanese);
            // The backreference \1 forces the same number on both sides of the slash, so 12/12
            // passes and 11/12 fails.
            Assert.Matches(@"^(\d+)/\1$", (string)scene.Call(scene.Call(scene.Get("Solleren.GameManager", "HomeGameUIController"), "SoulPointText"), "text"));
            // The time scale must be back at 1 on the result screen.
            Assert.Equal(1f, scene.Call("UnityEngine.Time", "timeScale"));
            var missions = (System.Collections.IDictionary)scene.Call(scene.Get("Solleren.MissionManager", "Mission"), "NormalMissionDictionary");
            Assert.Equal(true, scene.Call(missions["mStage1"], "IsCleared"));
            scene.Play($"tap {Result}/NextButton\nwait 1");
            Assert.Equal(next, scene.Event());
            Assert.Equal(nextStage, scene.Call("Solleren.GameStatusClass", "StageNumber"));
            Assert.Equal(coins, scene.Call("Solleren.GameStatusClass", "CoinCount"));
            Assert.Equal(clears, scene.Call("Solleren.GameStatusClass", "ClearCount"));
        }
    }
}
