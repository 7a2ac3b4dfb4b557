/*
 * Drives the first stage with command scripts built from string constants and checks saved flags
 * and printed state. Each constant extends the one before it, so ToKnobs replays the whole route
 * up to the speaker-volume close-up, and Knobs turns a knob setting into taps. The tests cover a
 * full clear that opens the stage select, knob taps at earlier points of the route, resuming after
 * quit from the same save folder, and the select screen asking before it wipes a cleared stage.
 */
using EscapeSystem;
using Xunit;

namespace Game.Tests
{
    public class Stage01Tests
    {
        /// <summary>
        /// One send of the text window followed by a 0.6 second wait advances a single message;
        /// most steps of the constants below end with it.
        /// </summary>
        private const string Send = "tap UITextWindow.OnSend;wait 0.6";
        private const string ToPhone = "wait 3;" + Send
            + ";tap UITutorial.OnTutorialTap;wait 0.5;tap UITutorial.OnTutorialTap;wait 0.5;tap UITutorial.OnTutorialTap;wait 0.5"
            + ";tap ClassRoom.OnUpDiary;" + Send + ";tap ClassRoom.OnNextDiaryPage;" + Send + ";tap UIToolBar.OnUpClose"
            + ";tap ClassRoom.OnUpSeatingChart;" + Send + ";tap UIToolBar.OnUpClose"
            + ";tap ClassRoom.OnUpChairmanSeat;wait 0.6;" + Send + ";" + Send + ";tap ClassRoom.OnGetSP;wait 2;" + Send;
        private const string Menu = "wait 0.5";
        private const string ToPhoto = ToPhone + ";tap UITutorial.OnMenu;wait 0.5;" + Menu
            + ";tap UITutorial.OnTutorialTap;wait 0.5;tap UITutorial.OnTutorialTap;wait 0.5;tap UITutorial.OnTutorialTap;wait 0.5;tap UITutorial.OnTutorialTap;wait 0.5"
            + ";tap UIMenu.OnAppliLight;wait 1;" + Send + ";wait 2;" + Send
            + ";tap ClassRoom.OnUpWindow;wait 1;" + Send + ";" + Send
            + ";tap UIToolBar.OnHome;wait 0.5;" + Menu + ";tap UIMenu.OnAppliCamera;wait 0.5;tap UICameraMode.OnShutter;wait 2;" + Send;
        private const string ToKnobs = ToPhoto + ";tap UIToolBar.OnBgUpClose;wait 2;" + Send + ";tap ClassRoom.OnUpSpeakerVolume;" + Send;

        /// <summary>
        /// Builds a script that taps knob k as many times as turns[k]; for example Knobs(3, 7, 2)
        /// gives three taps of knob 0, seven of knob 1 and two of knob 2, each followed by wait
        /// 0.2. Every step starts with ';' and Substring(1) drops the first, so at least one tap is
        /// needed, since Substring(1) of an empty string throws.
        /// </summary>
        private static string Knobs(params int[] turns)
        {
            var script = string.Empty;
            for (int knob = 0; knob < turns.Length; knob++)
                for (int i = 0; i < turns[knob]; i++) script += ";tap SpeakerVolume.OnKnob " + knob + ";wait 0.2";
            return script.Substring(1);
        }

        [Fact]
        public void ClassroomIsPlayedToItsClearAndOpensTheMiddleStages()
        {
            using (var play = new Play("Stage01"))
            {
                play.Script(ToKnobs);
                Assert.True(SaveDataUtility.GetBool("Stage01", "窓カメラ撮影後"));
                Assert.Contains("close-up: スピーカー音量", play.Do("show"));
                // The setting 3, 7, 2 is the one that clears; the third run of the next test shows
                // 3, 7, 1 leaves the close-up open.
                play.Script(Knobs(3, 7, 2) + ";wait 2;" + Send + ";wait 5");
                Assert.Contains("StageClear.clearobj", play.Do("show"));
                Assert.True(SaveDataUtility.GetBool("Stage", "教室_クリア"));
                var select = play.Do("tap UIStageClear.OnSelect", "wait 4", "show");
                Assert.Contains("scene: Select", select);
                // The trailing \n makes the match end at 5, so no further stage may follow in the
                // list.
                Assert.Contains("shown: cleared 教室, 0, 1, 2, 3, 4, 5\n", select);
            }
        }

        [Fact]
        public void KnobsGiveTheNotReadyLineBeforeThePhotoAndAWrongSettingDoesNotClear()
        {
            using (var play = new Play("Stage01"))
            {
                play.Script(ToPhone);
                Assert.Contains("text: 暗くてよく見えない 1", play.Do("tap ClassRoom.OnUpSpeakerVolume"));
            }
            // These flags carry the route up to the window event but not 窓カメラ撮影後, so a single knob
            // tap gives the not-ready line.
            using (var play = new Play("Stage01", p => { p.Seed("Stage01", "開始イベント終了", "1番目のチュートリアル終了", "スマホゲット", "スマホのライトを点ける_クリア", "窓のイベント", "窓のイベント見た"); }))
            {
                play.Script("wait 3;tap ClassRoom.OnUpSpeakerVolume;" + Send);
                Assert.Contains("text: ロック解除_未フラグ 1", play.Script(Knobs(1)));
            }
            // The same flags plus 窓カメラ撮影後 make the knobs live; 3, 7, 1 differs from the clearing
            // setting only in the last knob.
            using (var play = new Play("Stage01", p => { p.Seed("Stage01", "開始イベント終了", "1番目のチュートリアル終了", "スマホゲット", "スマホのライトを点ける_クリア", "窓のイベント", "窓のイベント見た", "窓カメラ撮影後"); }))
            {
                play.Script("wait 3;tap ClassRoom.OnUpSpeakerVolume;" + Send + ";" + Knobs(3, 7, 1) + ";wait 3");
                Assert.False(SaveDataUtility.GetBool("Stage", "教室_クリア"));
                Assert.Contains("close-up: スピーカー音量", play.Do("show"));
            }
        }

        [Fact]
        public void QuitInTheMiddleResumesAtTheSavedStep()
        {
            string dir;
            using (var play = new Play("Stage01"))
            {
                play.Script(ToPhone + ";quit");
                dir = play.SaveDir;
                // The second run starts before the first is disposed, so the first save folder
                // still exists; the hook runs after the constructor has set a new GAME_SAVE_DIR
                // and points it back at that folder.
                using (var again = new Play("Stage01", p => System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir)))
                {
                    var resumed = again.Do("wait 4", "show");
                    Assert.Contains("text: スマホゲット 1", resumed);
                    Assert.True(SaveDataUtility.GetBool("Stage01", "スマホゲット"));
                    // After the reload the seat's event object is inactive, in step with the saved
                    // flag checked above.
                    Assert.False(UnityEngine.Object.FindObjectOfType<UpScreenManager>().GetUpObjEvent("委員長の席", "スマホ").IsActive);
                }
            }
        }
    
        [Fact]
        public void StageSelectAsksBeforeWipingAClearedStage()
        {
            // Two stages are seeded open and one of them cleared, so the shown line lists keys 0
            // and 1 and marks the cleared one.
            using (var play = new Play("Select", p => p.Seed("Stage", "教室_解放", "教室_クリア", "トイレ_解放")))
            {
                Assert.Contains("shown: cleared 教室, 0, 1\n", play.Do("show"));
                Assert.Contains("datadialog", play.Do("tap UIStageSelect.OnKey 0", "tap UIStageSelect.OnGoHere", "show"));
                Assert.DoesNotContain("datadialog", play.Do("tap UIStageSelect.OnNo", "show"));
                Assert.Contains("scene: Stage01", play.Do("tap UIStageSelect.OnGoHere", "tap UIStageSelect.OnYes", "wait 3", "show"));
                // HasKey being false shows the yes removed the saved key itself, even for a stage
                // other than the one chosen, rather than setting it false.
                Assert.False(SaveDataUtility.HasKey("Stage", "トイレ_解放"));
            }
        }
    }
}
