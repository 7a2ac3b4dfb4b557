/*
 * Checks the title scene: new game leads to the opening, stage select to the select scene, and an
 * existing save makes new game ask first, with yes wiping it. The last test checks that after a
 * button opens an outside page, the next button prints nothing until a pause.
 */
using EscapeSystem;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        [Fact]
        public void NewGameGoesToTheOpeningAndStageSelectToSelect()
        {
            using (var play = new Play())
            {
                Assert.Contains("shown: title", play.Do("show"));
                Assert.Contains("scene: OP", play.Do("tap Home.GameStart", "wait 2", "show"));

                // The nested Play starts on its own fresh folder, so this title again has no save.
                using (var again = new Play())
                {
                    Assert.Contains("scene: Select", again.Do("tap Home.StageSelect", "wait 3", "show"));
                }
            }
        }

        [Fact]
        public void WithASaveTheDialogAsksAndYesWipesIt()
        {
            // Loading and flushing before start writes a save file, which is enough for the
            // new-game dialog to appear.
            using (var play = new Play(beforeStart: p => { SaveDataUtility.Load(); SaveDataUtility.Flush(); }))
            {
                Assert.Contains("dialogobj", play.Do("tap Home.GameStart", "show"));
                Assert.DoesNotContain("dialogobj", play.Do("tap Home.OnNo", "show"));
                Assert.True(SaveDataUtility.IsSaveData);
                Assert.Contains("scene: OP", play.Do("tap Home.GameStart", "tap Home.OnYes", "wait 2", "show"));
                Assert.False(SaveDataUtility.IsSaveData);
            }
        }

        [Fact]
        public void OutsidePagesBlockTheButtonsUntilPause()
        {
            using (var play = new Play())
            {
                Assert.Contains("OpenURL: mailto:support@escapegames.example?subject=android%201.0.3%20%E4%B8%83", play.Do("tap Home.OnMail"));
                Assert.DoesNotContain("waterphone", play.Do("tap Home.GameStart", "wait 1"));
                Assert.Contains("waterphone", play.Do("pause", "tap Home.GameStart"));
                Assert.DoesNotContain("waterphone", play.Do("wait 1.1", "tap Home.StageSelect"));
            }
        }
    }
}
