/*
 * Checks the opening and ending scenes by sending text-window lines and reading scene objects by
 * field name through Player.SceneBuilder.Get. The opening test counts sends between checks of its
 * visual hooks. The ending test sets the ending type in PlayerPrefs before start and expects each
 * type to reach its own result; the normal ending also runs its survey and mail dialogs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoryTests
    {
        /// <summary>
        /// Joins count pairs of a send and a wait with \n, and callers split them back into single
        /// commands for Do; Sends(2) gives four commands.
        /// </summary>
        private static string Sends(int count, float wait = 0.5f)
        {
            return string.Join("\n", Enumerable.Repeat("tap UITextWindow.OnSend\nwait " + wait, count));
        }

        [Fact]
        public void OpeningRunsItsHooksAndGoesToStage01()
        {
            using (var play = new Play())
            {
                play.Do("tap Home.GameStart", "wait 12");
                var opening = Object.FindObjectOfType<Opening>();
                // Exactly one printed line may start with "text", since Single throws on none or
                // on several.
                Assert.Equal("text: op 1\n", play.Do("show").Split('\n').Where(l => l.StartsWith("text")).Select(l => l + "\n").Single());
                play.Do(Sends(6).Split('\n'));
                Assert.True(Player.SceneBuilder.Get<GameObject>(opening, "paper").activeSelf);
                Assert.True(Player.SceneBuilder.Get<Animation>(opening, "coinanima").isPlaying);
                play.Do(Sends(16).Split('\n'));
                Assert.True(Player.SceneBuilder.Get<GameObject>(opening, "amulet").activeSelf);
                play.Do(Sends(6).Split('\n'));
                Assert.True(Player.SceneBuilder.Get<List<SpriteRenderer>>(opening, "bells")[1].enabled);
                Assert.False(Player.SceneBuilder.Get<Light>(opening, "light").enabled);
                Assert.Contains("scene: Stage01", play.Do("tap UITextWindow.OnSend", "wait 3", "show"));
            }
        }

        [Theory]
        [InlineData(1, "baded.result", 22)]
        [InlineData(2, "normaled.result", 14)]
        [InlineData(3, "trueed.result", 23)]
        public void EndingTypePicksTheBranch(int type, string result, int lines)
        {
            using (var play = new Play("ED", p => { PlayerPrefs.SetInt("EDタイプ", type); PlayerPrefs.Save(); }))
            {
                // A send during a flash between lines is not taken, so a few more are typed.
                play.Do(Sends(lines + 3, 1f).Split('\n'));
                Assert.Contains(result, play.Do("wait 6", "show"));
                if (type == 2)
                {
                    Assert.Contains("enquete.contents1", play.Do("wait 5", "tap Ending.OnFirstYes", "show"));
                    Assert.Contains("OpenURL: mailto:", play.Do("tap Ending.OnReviewNo", "tap Ending.OnDialogClose", "tap Ending.OnMailYes"));
                    Assert.Equal(1, PlayerPrefs.GetInt("アンケート"));
                }
                Assert.Contains("scene: Home", play.Do("tap Ending.OnHome", "wait 3", "show"));
            }
        }
    }
}
