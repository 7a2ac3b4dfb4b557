/*
 * Plays the last-room stage through the Play harness and checks, from printed output and saved
 * values, how the answer on the paper picks the ending. Each theory case may seed one flag of an
 * earlier stage in the beforeStart hook, so the flag is saved before the game reads the save. The
 * second test drives the paper's text inputs one at a time to check a failed word, then checks
 * that an empty submit switches off a slot that a word switched on.
 */
using EscapeSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LastRoomTests
    {
        [Theory]
        [InlineData("Stage07Normal.txt", "", "", 2, "ノーマルエンド")]
        [InlineData("Stage07Bad.txt", "Stage03", "リコ_メッセージ返信", 1, "バッドエンド")]
        [InlineData("Stage07True.txt", "Stage04", "塩化ナトリウム見つけた", 3, "トゥルーエンド1")]
        public void ThePaperAnswerPicksTheEnding(string script, string section, string key, int type, string ending)
        {
            // An empty section seeds nothing, so that case plays from a fresh save; otherwise the
            // one key of that section is set true before the game starts.
            using (var play = new Play("Stage07", p => { if (section != "") p.Seed(section, key); }))
            {
                Assert.Contains("text: " + ending + " 1", play.File(script));
                Assert.Equal(type, PlayerPrefs.GetInt("EDタイプ"));
                Assert.True(SaveDataUtility.GetBool("Stage", "最後の教室_クリア"));
                Assert.Contains("scene: ED", play.Do("show"));
            }
        }

        [Fact]
        public void AWrongWordFailsAndAnEmptyBoxClearsItsSlot()
        {
            using (var play = new Play("Stage07"))
            {
                play.Script("wait 4;tap UITextWindow.OnSend;wait 4;tap UITextWindow.OnSend;wait 1;tap LastRoom.OnUpPaper;tap UITextWindow.OnSend;wait 0.6");
                Assert.Contains("text: こっくりさん紙文字失敗 1", play.Script("tap LastRoom.UpNoteUIInput00;type 犬;tap UIInput.Submit"));
                play.Script("tap UITextWindow.OnSend;wait 0.6;tap LastRoom.UpNoteUIInput01;type 悲;tap UIInput.Submit;tap UITextWindow.OnSend;wait 0.6");
                var slot = Object.FindObjectOfType<UpScreenManager>().GetUpObjEvent("紙", "ノーマル_01");
                Assert.True(slot.IsActive);
                // Typing nothing before Submit sends an empty word to input 01, and the slot the
                // earlier word activated goes inactive.
                play.Script("tap LastRoom.UpNoteUIInput01;type ;tap UIInput.Submit");
                Assert.False(slot.IsActive);
            }
        }
    }
}
