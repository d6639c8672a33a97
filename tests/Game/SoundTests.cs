/*
 * Checks music and effect playback through the lines that a look at SoundManager prints. Audio
 * joins the non-empty lines after a marker with " | ", so a look listing both the music source and
 * the button source compares as one string. The first test plays the opening talk through a
 * GameHost script. The second calls PlayMusic and PlayEffect on the SoundManager instance directly
 * and reads the volume at points inside and after each fade.
 */
using System.Linq;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Music per event with fades, the same music left playing, effects and the button sound.
    /// </summary>
    [Collection("Scene")]
    public class SoundTests
    {
        private const string Next = "tap CanvasManager/MiddleLevel/TalkUI/NextButton\n";

        private static string Audio(string output, string marker) => string.Join(" | ", GameHost.After(output, marker).Where(line => line.Length > 0));

        [Fact]
        public void MusicFadesBetweenEventsAndButtonsSound()
        {
            string output = GameHost.Run("wait 5\n" + Next + "wait 5\nlook SoundManager 1\n" + Next + "wait 0.6\nlook SoundManager 2\nwait 2\nlook SoundManager 3\n"
                + "wait 3.4\n" + Next + "wait 3\ntap CanvasManager/MiddleLevel/SelectPlayerUI/Panel/SelectButton\nwait 13.5\n"
                + "tap " + GameHost.Dialog + "PunikonHowTo/PunikonHowTo3\nwait 3\ntap " + GameHost.Hud + "StoreButton\nlook SoundManager 4\n");
            // Talk music plays at 0.3. 0.6 seconds after the next tap it is at 0.15, half its
            // level. Two seconds later the second talk track plays at 0.3.
            Assert.Equal("audio Music: MusicType_TALK_1 volume 0.3", Audio(output, "look SoundManager 1"));
            Assert.Equal("audio Music: MusicType_TALK_1 volume 0.15", Audio(output, "look SoundManager 2"));
            Assert.Equal("audio Music: MusicType_TALK_2 volume 0.3", Audio(output, "look SoundManager 3"));
            // The selection track plays at 0.4, and the store button's sound shows on a separate
            // Button source at volume 1.
            Assert.Equal("audio Music: MusicType_SELECT_PLAYER_AND_CLEAR_AND_BEAT volume 0.4 | audio Button: EffectType_BUTTON volume 1", Audio(output, "look SoundManager 4"));
        }

        [Fact]
        public void SameMusicStaysAndEachSoundHasItsVolume()
        {
            Scene scene = FeverTests.AtHome();
            object sound = scene.Call("Solleren.SoundManager", "Instance");
            string Play(string type, string wait)
            {
                scene.Call(sound, "PlayMusic", scene.Enum("Solleren.MusicType", type));
                return Audio(scene.Play("wait " + wait + "\nlook SoundManager"), "look");
            }
            // Asking for the track that is already playing leaves it at its full 0.4, with no
            // fade.
            Assert.Equal("audio Music: MusicType_SELECT_PLAYER_AND_CLEAR_AND_BEAT volume 0.4", Play("SELECT_PLAYER_AND_CLEAR_AND_BEAT", "0.6"));
            // Asking for GACHA first fades the current track: 0.6 seconds in, it reads 0.2, half
            // of 0.4. After two more seconds GACHA plays at 0.4.
            Assert.Equal("audio Music: MusicType_SELECT_PLAYER_AND_CLEAR_AND_BEAT volume 0.2", Play("GACHA", "0.6"));
            Assert.Equal("audio Music: MusicType_GACHA volume 0.4", Audio(scene.Play("wait 2\nlook SoundManager"), "look"));
            // NONE fades the current track to volume 0 while GACHA is still listed as the clip.
            Assert.Equal("audio Music: MusicType_GACHA volume 0", Play("NONE", "1.5"));
            Assert.Equal("audio Music: MusicType_TALK_2 volume 0.3", Play("TALK_2", "1.5"));

            string Effect(string type, bool blend)
            {
                scene.Call(sound, "PlayEffect", scene.Enum("Solleren.EffectType", type), blend, 1f);
                return Audio(scene.Play("look SoundManager"), "look").Split(" | ").Last();
            }
            // An effect played with blend true reports volume 0.7 on the Effect source. BUTTON
            // with blend false goes to the Button source at 1. Last() keeps only the final listed
            // line.
            Assert.Equal("audio Effect: EffectType_TARGET_DAMAGE1 volume 0.7", Effect("TARGET_DAMAGE1", true));
            Assert.Equal("audio Button: EffectType_BUTTON volume 1", Effect("BUTTON", false));
        }
    }
}
