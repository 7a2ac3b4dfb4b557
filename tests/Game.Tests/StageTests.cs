/*
 * Plays the middle stages and several of their puzzles through the Play harness, mostly by
 * replaying script files from Scripts/ whole or cut at a named command with Play.Lines and a
 * range. Checks read printed show output and saved values from SaveDataUtility. Several tests quit
 * one run and start a second Play on the same save folder to check what a reload restores, and
 * others seed flags so a run starts past the opening.
 */
using System.Linq;
using EscapeSystem;
using Xunit;

namespace Game.Tests
{
    public class StageTests
    {
        [Theory]
        [InlineData("Stage02", "トイレ")]
        [InlineData("Stage03", "音楽室")]
        [InlineData("Stage04", "理科室")]
        [InlineData("Stage05", "体育館前")]
        [InlineData("Stage06", "保健室")]
        public void StageIsPlayedToItsClear(string stage, string tag)
        {
            // The other middle stages are cleared already: this clear opens the last room, and
            // Next goes on to the next stage (after the infirmary, the last room).
            var others = new[] { "トイレ", "音楽室", "理科室", "体育館前", "保健室" }.Where(t => t != tag).Select(t => t + "_クリア").ToArray();
            using (var play = new Play(stage, p => p.Seed("Stage", others)))
            {
                play.File(stage + ".txt");
                Assert.Contains("StageClear.clearobj", play.Do("show"));
                Assert.True(SaveDataUtility.GetBool("Stage", tag + "_クリア"));
                Assert.True(SaveDataUtility.GetBool("Stage", "最後の教室_解放"));
                // stage[6] is the digit after "Stage0", so subtracting '0' gives the stage number
                // and +1 the next; for Stage02 it expects "scene: Stage03", for Stage06 "scene:
                // Stage07". This holds only for single-digit stage numbers.
                Assert.Contains("scene: Stage0" + (stage[6] - '0' + 1), play.Do("tap UIStageClear.OnNext", "wait 4", "show"));
            }
        }

        [Fact]
        public void NextAfterTheInfirmaryGoesToTheStageSelectWhileTheLastRoomIsShut()
        {
            using (var play = new Play("Stage06"))
            {
                // Nothing is seeded, so no middle stage is cleared and the last room stays shut;
                // Next then leads to the select scene.
                Assert.Contains("scene: Select", play.Do("wait 4", "tap UIStageClear.OnNext", "wait 4", "show"));
            }
        }
    
        [Fact]
        public void LockWheelsWrapAroundAndAWrongCodeDoesNotOpen()
        {
            using (var play = new Play("Stage02"))
            {
                play.Script("wait 4;tap UITextWindow.OnSend;wait 1;tap RestRoom.OnUpLocker;tap UITextWindow.OnSend;wait 0.6;tap RestRoom.OnLockerDoor");
                // Wheel 0 goes round past 9 back to 0, then on to 4.
                for (int i = 0; i < 14; i++) play.Do("tap Labellock.OnButtonTap 0");
                // After these, wheel 0 has had 14 taps, wheel 1 two and wheel 2 three, and the
                // code is not accepted yet.
                play.Script("tap Labellock.OnButtonTap 1;tap Labellock.OnButtonTap 1;tap Labellock.OnButtonTap 2;tap Labellock.OnButtonTap 2;tap Labellock.OnButtonTap 2");
                Assert.False(SaveDataUtility.GetBool("Stage02", "ロッカー開けた"));
                // Two more taps on wheel 2, five in all, complete the code, so the unlock line
                // prints and the locker flag is saved.
                Assert.Contains("text: ロック解除 1", play.Script("tap Labellock.OnButtonTap 2;tap Labellock.OnButtonTap 2"));
                Assert.True(SaveDataUtility.GetBool("Stage02", "ロッカー開けた"));
            }
            using (var play = new Play("Stage03", p => p.Seed("Stage03", "開始イベント終了")))
            {
                play.Script("wait 4;tap MusicRoom_Q02.OnUpShelf;tap UITextWindow.OnSend;wait 0.6;tap MusicRoom_Q02.OnUpShelfLock;tap UITextWindow.OnSend;wait 0.6");
                // Tapping buttons 1, 3, 0, 2 in that order is a wrong entry: the failed-unlock
                // line prints and the shelf flag stays unset.
                var wrong = play.Script("tap Music_ShelfLock.OnButtonTap 1;tap Music_ShelfLock.OnButtonTap 3;tap Music_ShelfLock.OnButtonTap 0;tap Music_ShelfLock.OnButtonTap 2");
                Assert.Contains("text: ロック解除失敗 1", wrong);
                Assert.False(SaveDataUtility.GetBool("Stage03", "棚開いた"));
            }
        }

        [Fact]
        public void TheWatchCarriesMinutesPastTheHourAndTheHourHandSavesTheMinuteReset()
        {
            using (var play = new Play("Stage02"))
            {
                var lines = Play.Lines("Stage02.txt");
                // Replays Stage02.txt up to, but not including, its first hour tap, so the watch
                // puzzle starts from where the script leaves it.
                play.Do(lines[..System.Array.IndexOf(lines, "tap ClockHandRotation.OnHourTap")]);
                // 55 minutes, then 10 more wraps to 5 past the hour; 55 more are the next hour.
                foreach (var add in "10,10,10,10,10,1,1,1,1,1,10,10,10,10,10,10,1,1,1,1,1,1".Split(','))
                {
                    play.Do("tap ClockHandRotation.OnMinuteTap " + add, "wait 0.1");
                }
                play.Do("tap ClockHandRotation.OnHourTap", "wait 0.1");
                // The defaults differ, 0 for the hour and -1 for the minute, so a missing minute
                // key fails the check against 0 instead of passing it.
                Assert.Equal(3, SaveDataUtility.GetInt("懐中時計の時針", 0));
                Assert.Equal(0, SaveDataUtility.GetInt("懐中時計の分針", -1));
            }
        }

        [Fact]
        public void TiltingTheRoomFreesNoBagKeyBeforeTheRecordersTopIsOff()
        {
            using (var play = new Play("Stage03", p => p.Seed("Stage03", "開始イベント終了")))
            {
                // The seed only marks the opening as done; tilting before anything else is done
                // must leave the bag-key flag unset.
                play.Script("wait 4;tilt 0 1 0;wait 2");
                Assert.False(SaveDataUtility.GetBool("Stage03", "バッグの鍵ゲット"));
            }
        }

        [Fact]
        public void AReloadKeepsTheItemsTakenAndNotThoseUsed()
        {
            using (var play = new Play("Stage02"))
            {
                var lines = Play.Lines("Stage02.txt");
                int stop = System.Array.IndexOf(lines, "tap RestRoom.OnPrivateRoomDoor03");
                // stop + 3 keeps the door tap and the two lines after it, the point where the two
                // items are held.
                play.Do(lines[..(stop + 3)]);
                Assert.Contains("items: 名札(アイテム), ハンカチ(アイテム)\n", play.Do("show"));
                var dir = play.SaveDir;
                // The run quits, and a second Play pointed at the same folder loads the stage
                // again from that save.
                play.Do("quit");
                using (var again = new Play("Stage02", p => System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir)))
                {
                    Assert.Contains("items: 名札(アイテム), ハンカチ(アイテム)\n", again.Do("wait 4", "show"));
                }
            }
            using (var play = new Play("Stage03"))
            {
                var lines = Play.Lines("Stage03.txt");
                // The cut ends two lines past the doll tap; the blade item, going by the test name
                // one already used, must not return after the reload.
                play.Do(lines[..(System.Array.IndexOf(lines, "tap MusicRoom_Q03.OnDoll") + 2)]);
                var dir = play.SaveDir;
                play.Do("quit");
                using (var again = new Play("Stage03", p => System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir)))
                {
                    Assert.DoesNotContain("カッターの刃(アイテム)", again.Do("wait 4", "show"));
                }
            }
        }
    
        [Fact]
        public void TheRingingPhoneEndsTheInfirmaryAndContinueReloadsIt()
        {
            using (var play = new Play("Stage06"))
            {
                play.File("Stage06GameOver.txt");
                Assert.False(SaveDataUtility.GetBool("Stage", "保健室_クリア"));
                Assert.Contains("scene: Stage06, UI", play.Do("show"));
                // The \n ends the items line, so only this one item may be held after continuing.
                Assert.Contains("items: 人形(アイテム)\n", play.Do("show"));
            }
        }

        [Fact]
        public void TheBandageThreadIsTakenOnlyByADragToTheLeft()
        {
            using (var play = new Play("Stage06"))
            {
                var lines = Play.Lines("Stage06.txt");
                play.Do(lines[..System.Array.IndexOf(lines, "tap Infirmary_Q02.OnBandageYarnDown")]);
                play.Do("tap Infirmary_Q02.OnBandageYarnDown", "touch 7 0", "release", "tap Infirmary_Q02.OnBandageYarnRelease");
                Assert.DoesNotContain("糸(アイテム)", play.Do("show"));
                // Touching at 5 before the down and moving to 3 makes a leftward drag, which takes
                // the thread; the earlier drag to 7 did not.
                play.Do("touch 5 0", "tap Infirmary_Q02.OnBandageYarnDown", "touch 3 0", "release", "tap Infirmary_Q02.OnBandageYarnRelease");
                Assert.Contains("text: 糸ゲット 1", play.Do("show"));
            }
        }

        [Fact]
        public void NotHidingBeforeTheHeartbeatEndsIsGameOverAndHomeGoesToTheTitle()
        {
            using (var play = new Play("Stage06"))
            {
                var lines = Play.Lines("Stage06.txt");
                // The start index 20 makes IndexOf skip any earlier line equal to the bed-under
                // tap, so the cut falls at its first match from index 20 on.
                play.Do(lines[..System.Array.IndexOf(lines, "tap Infirmary.OnUpBedUnder", 20)]);
                Assert.Contains("heartbeat:", play.Do("show"));
                // Waiting 21 seconds without hiding lets the heartbeat run out, which shows the
                // game-over body.
                Assert.Contains("GameOver.body", play.Do("wait 21", "show"));
                Assert.Contains("scene: Home", play.Do("tap UIGameOver.OnHome", "wait 4", "show"));
            }
        }
    }
}
