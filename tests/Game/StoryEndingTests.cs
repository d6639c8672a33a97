/*
 * Plays scripted commands against a scene that starts at a stage's clear result, then checks the
 * printed output and the stage number afterwards. The theory goes from the stage 10 clear through
 * the prologue text to the story choice, with one row for each choice and the stage it must set.
 * The fact goes from the stage 111 clear through the ending to the restart screen and back to
 * stage 1. Both tests read the text that the script prints after each look command.
 */
using Xunit;

namespace Tests.Game
{
    // Stages 10 and 111 are far from a first start, so these set the stage in a scene and play the host's commands.
    [Collection("Scene")]
    public class StoryEndingTests
    {
        private const string Prologue = "CanvasManager/MiddleLevel/PrologueUI";
        /// <summary>
        /// Ends in a newline so it can be spliced into a script as a complete command.
        /// </summary>
        private const string Next = "tap " + Prologue + "/NextButton\n";

        [Theory]
        [InlineData("SelectMotokareButton", 111)]
        [InlineData("SelectOwnButtom", 112)]
        public void TheStoryTypesOutFadesToANewColourAndItsChoiceOpensThatStagesTalk(string choice, int stage)
        {
            Scene scene = Home.AtClearResult(10);
            // The two looks two seconds apart catch the prologue mid-typing and then fully typed.
            // The look after wait 0.6 lands inside the fade to the new colour, and the look three
            // seconds later sees the next message.
            string output = scene.Play($"tap CanvasManager/MiddleLevel/ClearResultUI/NextButton\nwait 2\nlook {Prologue}\nwait 2\nlook {Prologue}\n"
                + $"{Next}wait 3\n{Next}wait 0.6\nlook {Prologue}\nwait 3\nlook {Prologue}\n{Next}wait 8\n"
                + $"tap CanvasManager/MiddleLevel/SelectStroy/{choice}\nwait 4\nlook CanvasManager/MiddleLevel/TalkUI\n");
            string text = "text " + Prologue + "/PrologueText: ";
            // Splitting on the echoed look command leaves output from before the first look in
            // looks[0]. Shown(i) is therefore the line printed right after the i-th look, for i
            // from 1 to 4.
            string[] looks = output.Split("> look " + Prologue);
            string Shown(int i) => looks[i].Split('\n')[1];
            // Typing, typed out, cleared in the fade to the new colour, then the next message.
            Assert.StartsWith(text + "すべての", Shown(1));
            // Together with the StartsWith check, this proves the first look caught the text
            // part-way through typing.
            Assert.NotEqual(text + "すべての相手を倒した。", Shown(1));
            Assert.Equal(text + "すべての相手を倒した。", Shown(2));
            Assert.Equal(text, Shown(3));
            Assert.Equal(text + "選ばなければならない。", Shown(4));
            // The row's stage, 111 or 112, must appear in the printed stage label and in the game
            // status read below.
            Assert.Contains("label=ステージ番号 value=" + stage, output);
            Assert.Contains("TalkUIText: 次の相手は『カイト』！", output);
            Assert.Equal(stage, scene.Call("Solleren.GameStatusClass", "StageNumber"));
        }

        [Fact]
        public void TheEndingLeadsToTheRestartScreenWhichRestartsAtStageOne()
        {
            Scene scene = Home.AtClearResult(111);
            string restart = "CanvasManager/MiddleLevel/EndRestartUI";
            // Unlike the theory, this script looks at the prologue only once, at the ending line,
            // before the second tap opens the restart screen.
            string output = scene.Play($"tap CanvasManager/MiddleLevel/ClearResultUI/NextButton\nwait 4\n{Next}wait 4\nlook {Prologue}\n{Next}wait 2\n"
                + $"look {restart}\ntap {restart}/RestartButton\nwait 4\nlook CanvasManager/MiddleLevel/TalkUI\n");
            Assert.Contains("text " + Prologue + "/PrologueText: そして少女は前を向いた。", GameHost.After(output, "look " + Prologue));
            Assert.Contains("text " + restart + "/ClearCountText: 1回目のクリア！", GameHost.After(output, "look " + restart));
            Assert.Contains("TalkUIText: あいつが最初の相手ね。", string.Join("\n", GameHost.After(output, "look CanvasManager/MiddleLevel/TalkUI")));
            // Restarting from the ending must put the game status back at stage 1.
            Assert.Equal(1, scene.Call("Solleren.GameStatusClass", "StageNumber"));
        }
    }
}
