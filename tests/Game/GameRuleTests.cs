/*
 * Checks game rules by creating the game's components directly in the test process, with no scene
 * loaded and no host commands. The constructor, which xUnit runs before every test, clears saved
 * preferences and makes sure a PlayerManager and a MissionManager exist, because the tests reach
 * them through their Instance properties. The tests cover mission clearing, character ownership
 * kept across objects, coin text in large-number units, and the talk and prologue data. The last
 * one times character-by-character text through a small DrowTextBase subclass.
 */
using Solleren;
using Solleren.Event;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The game's rules, on its own classes in this process (no scene is loaded here).
    /// </summary>
    [Collection("Scene")]
    public class GameRuleTests
    {
        public GameRuleTests()
        {
            // Deleting every saved value first makes character ownership start from its defaults
            // in each test.
            PlayerPrefs.DeleteAll();
            foreach (string name in new[] { "PlayerManager", "MissionManager" })
            {
                // Each manager is looked up by name before it is created, so one made by an
                // earlier test in this process is reused rather than duplicated.
                if (GameObject.Find(name) == null)
                {
                    var manager = new GameObject(name);
                    manager.AddComponent(name == "PlayerManager" ? typeof(PlayerManager) : typeof(MissionManager));
                }
            }
        }

        [Fact]
        public void MissionsClearByStageNumberClearCountAndOwnedCharacters()
        {
            var missions = MissionManager.Instance.Mission.NormalMissionDictionary;
            // Stage 2 clears the stage missions up to 2 (mStage1 and mStage2) but not mStage10.
            // The clear-count and owned-character missions stay open until their own values
            // change.
            GameStatusClass.StageNumber = 2;
            MissionManager.Instance.CheckClearMission();
            MissionManager.Instance.CheckClearSituation();
            MissionManager.Instance.CheckCompleteMission();
            Assert.Equal((true, true, false), (missions["mStage1"].IsCleared, missions["mStage2"].IsCleared, missions["mStage10"].IsCleared));
            Assert.False(missions["mClear1"].IsCleared);
            Assert.False(missions["mComplete3"].IsCleared);

            GameStatusClass.ClearCount = 1;
            // With ClearCount 1 and p02 and p03 owned, mClear1 and mComplete3 clear, while mReview
            // is left uncleared by these checks.
            PlayerManager.Instance.PlayerDictionary["p02"].IsHave = true;
            PlayerManager.Instance.PlayerDictionary["p03"].IsHave = true;
            MissionManager.Instance.CheckClearSituation();
            MissionManager.Instance.CheckCompleteMission();
            Assert.True(missions["mClear1"].IsCleared);
            Assert.True(missions["mComplete3"].IsCleared);
            Assert.False(missions["mReview"].IsCleared);
        }

        [Fact]
        public void DefaultCharactersAreOwnedAtFirstAndOwnershipIsSaved()
        {
            var players = LoadData.PlayerJson;
            // Each PlayerClass is built fresh from the same data, so the later true read can only
            // come from the saved ownership, not from the earlier object.
            Assert.True(new PlayerClass(players[0]).IsHave);
            Assert.False(new PlayerClass(players[1]).IsHave);
            new PlayerClass(players[1]).IsHave = true;
            Assert.True(new PlayerClass(players[1]).IsHave);
        }

        [Fact]
        public void CoinsAreWrittenWithTheirManOkuAndChoParts()
        {
            var store = new GameObject("Store").AddComponent<StoreUIController>();
            // Below ten thousand the number is written whole. 12345 is one ten-thousand plus 2345,
            // shown as 1万2千. 234567890 is 2 hundred-million plus 3456 ten-thousand, and its last
            // 7890 is dropped. 1.5e12 gives 1兆 and 5000億. Only the two largest parts appear.
            Assert.Equal("9999", store.ConvertCoinToStr(9999));
            Assert.Equal("1万2千", store.ConvertCoinToStr(12345));
            Assert.Equal("2億3456万", store.ConvertCoinToStr(234567890));
            Assert.Equal("1兆5000億", store.ConvertCoinToStr(1.5e12f));
        }

        [Fact]
        public void TalkAndPrologueDataGiveColoursAnchorsAndAlignment()
        {
            var talk = new TalkClass(LoadData.StageTalkJson["stage1"]);
            Assert.Equal(("heroine", true, false), (talk.UserTag, talk.MessageList[0].IsTargetIn, talk.MessageList[2].IsTargetIn));
            TalkMessageClass nobody = talk.MessageList[2];
            Assert.Equal(("nobody", TextAnchor.MiddleCenter, Color.white), (nobody.UITag, nobody.TextAnchor, nobody.FontColor));
            Assert.Equal((new Vector2(0.1f, 0.3f), new Vector2(0.9f, 0.7f)), (nobody.RectTransAnchors.AnchorMin, nobody.RectTransAnchors.AnchorMax));

            var prologue = new PrologueClass(LoadData.PrologueJson["storyPrologue"]);
            Assert.Equal((Color.black, Color.white, Color.black), (prologue.MessageList[0].UIColor, prologue.MessageList[2].UIColor, prologue.MessageList[2].FontColor));
        }

        /// <summary>
        /// Opens up the protected typing members of DrowTextBase. Type gives it a Text to write
        /// into, Update advances the reveal each frame, and Done records the completion callback.
        /// </summary>
        class Typer : DrowTextBase
        {
            public bool Done;
            protected override void OnDrowTextComplete() => Done = true;
            void Update() => DrowTextUpdate();
            public void Type(string text) { DrowText = gameObject.AddComponent<Text>(); OnDrowTextStart(text); }
            public string Shown => DrowText.text;
        }

        [Fact]
        public void TextRevealsACharacterAtATimeAndWaitsAtEachLineBreak()
        {
            if (GameObject.Find("GameManager") == null)
            {
                // The GameManager is added only if missing, and it is disabled so that its own
                // Update does not run while the typing is advanced.
                new GameObject("GameManager").AddComponent<GameManager>().enabled = false;
            }
            var typer = new GameObject("Typer").AddComponent<Typer>();
            typer.Type("ab\ncd");
            // After 0.1 s the first line "ab" is out. The reveal then stops at the line break
            // until 0.5 s more adds it, and one more second shows "cd" and fires the completion.
            Host.Run(0.1f);
            Assert.Equal("ab", typer.Shown);
            Host.Run(0.5f);
            Assert.Equal("ab\n", typer.Shown);
            Host.Run(1f);
            Assert.Equal(("ab\ncd", true), (typer.Shown, typer.Done));
        }
    }
}
