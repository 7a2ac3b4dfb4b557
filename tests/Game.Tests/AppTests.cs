/*
 * Tests of the phone's apps inside a stage. Each drives a Play session with semicolon-separated
 * scripts of taps on named handlers, waits, typing and show, then checks the text that Script
 * returns, the save flags, or the files on disk. Menu is the shared step that taps the toolbar's
 * home button and waits for the menu to open. The memo test opens a second session on the first
 * one's save folder by setting GAME_SAVE_DIR before that session starts, so the second session
 * reads what the first wrote on quit. The share test serves one local HTTP request, and the game
 * reaches it through GAME_SERVER_URL.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using EscapeSystem;
using UI;
using Xunit;

namespace Game.Tests
{
    public class AppTests
    {
        private const string Menu = "tap UIToolBar.OnHome;wait 0.8";

        [Fact]
        public void MemoMarksTheGoalsClearedInTheSaveAndKeepsTheFreeMemo()
        {
            string dir;
            // The only goal flag seeded is the one for the second goal, with the _クリア suffix, and
            // that goal is the only one the check below expects to be ticked.
            using (var play = new Play("Stage03", p => p.Seed("Stage03", "開始イベント終了", "楽譜を手に入れる_クリア")))
            {
                play.Script("wait 4;" + Menu + ";tap UIMenu.OnAppliMemo;wait 1;tap UIMemo.OnTab 2");
                // Entries with empty text are dropped, so only the three listed goals stay. The
                // comparison then also depends on the order in which FindObjectsOfType returns
                // them.
                var goals = UnityEngine.Object.FindObjectsOfType<UIMemoTarget>().Where(t => t.Text != "").ToList();
                Assert.Equal(new[] { "肖像画の怪異を見る", "楽譜を手に入れる", "ピアノの鍵を手に入れる" }, goals.Select(t => t.Text));
                Assert.Equal(new[] { false, true, false }, goals.Select(t => t.IsCheck));
                // Quit ends the session after the memo is saved, and dir keeps its save folder for
                // the second session.
                play.Script("tap UIMemo.OnTabNewMemo;type 4-2-5;tap UIMemoContentNew.Save;quit");
                dir = play.SaveDir;
                // The free memo is one for every stage.
                using (var again = new Play("Stage02", p => System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir)))
                {
                    // The expected text ends in a newline, so the memo must read exactly 4-2-5 and
                    // not merely start with it.
                    Assert.Contains("newmemo.input: 4-2-5\n", again.Script("wait 4;tap UITextWindow.OnSend;wait 1;" + Menu + ";tap UIMenu.OnAppliMemo;wait 1;tap UIMemo.OnTabNewMemo;show"));
                }
            }
        }

        [Fact]
        public void AMessageComesInIsReadAndAnsweredOnce()
        {
            using (var play = new Play("Stage02"))
            {
                Assert.Contains("Message.newmessage", play.Script("wait 4;tap UITextWindow.OnSend;wait 4;show"));
                // The read flag is still false after the message arrives; only opening the second
                // entry of the message list sets it.
                Assert.False(SaveDataUtility.GetBool("Stage02", "リコ_メッセージ確認"));
                play.Script("wait 3;" + Menu + ";tap UIMenu.OnAppliSNS;tap UIMessage.OnMessageListShow 2");
                Assert.True(SaveDataUtility.GetBool("Stage02", "リコ_メッセージ確認"));
                var replies = play.Script("tap UIMessage.OnMessageSend;wait 11;tap UIMessage.OnMessageSend;wait 11;show");
                Assert.True(SaveDataUtility.GetBool("Stage02", "リコ_メッセージ返信"));
                // Send was tapped twice, yet exactly one shown line may start with this reply, so
                // the answer is given once.
                Assert.Single(replies.Split('\n'), l => l.StartsWith("リコ トイレ 1"));
            }
        }

        [Fact]
        public void TheShutterWritesAScreenshotThatTheAlbumListsOpensAndDeletes()
        {
            using (var play = new Play("Stage02"))
            {
                // The ghost the shot picks is in the picture while it is taken, and gone after.
                Assert.Contains("GhostGenerator.ghosts", play.Script("wait 4;tap UITextWindow.OnSend;wait 1;" + Menu + ";tap UIMenu.OnAppliCamera;wait 0.5;tap UICameraMode.OnShutter;show"));
                Assert.DoesNotContain("GhostGenerator.ghosts", play.Script("wait 1;show"));
                // Single also checks that the shutter wrote exactly one file into the screenshot
                // folder.
                var file = Directory.GetFiles(ScreenShot.SSFolderPath).Single();
                var shown = play.Script("tap UICameraMode.OnAlbum;wait 1;tap UIAlbum.OnFolder 1;wait 1;show");
                Assert.Contains("screenshots: " + Path.GetFileNameWithoutExtension(file), shown);
                play.Script("tap UISSThumbnaill.OnThumbnaill;tap UIAlbum.OnScreenShotDelet;wait 1");
                Assert.False(File.Exists(file));
                // Folder 1 is the one opened above; once its last shot is deleted, its sprite
                // switches to the empty-folder image.
                Assert.Equal("picture_folder_empty", Player.SceneBuilder.Get<System.Collections.Generic.List<UISprite>>(UnityEngine.Object.FindObjectOfType<UIAlbum>(), "folders")[1].spriteName);
                // A new shot after the last was deleted is listed again.
                play.Script("tap UIAlbum.Close;tap UIAlbum.Close;wait 1;" + Menu + ";tap UIMenu.OnAppliCamera;wait 0.5;tap UICameraMode.OnShutter;wait 1");
                // Single again finds exactly one file, the new shot, so the deleted file did not
                // come back.
                file = Directory.GetFiles(ScreenShot.SSFolderPath).Single();
                Assert.Contains("screenshots: " + Path.GetFileNameWithoutExtension(file), play.Script("tap UICameraMode.OnAlbum;wait 1;tap UIAlbum.OnFolder 1;wait 1;show"));
            }
        }

        [Fact]
        public async Task ShareAsksTheServerAtTheSettingForItsText()
        {
            // Binding port 0 lets the system pick a free port; the listener is stopped at once so
            // that HttpListener can take that port for url.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Answers exactly one request with the body the game should show, and returns the path
            // that was asked for, so the test can check where the game sent its request.
            var served = Task.Run(() =>
            {
                var context = listener.GetContext();
                var body = System.Text.Encoding.UTF8.GetBytes("拡散テキスト");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                return context.Request.Url.AbsolutePath;
            });
            try
            {
                using (var play = new Play("Stage02"))
                {
                    System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
                    play.Script("wait 4;tap UITextWindow.OnSend;wait 1;" + Menu + ";tap UIMenu.OnAppliCamera;wait 0.5;tap UICameraMode.OnShutter;wait 1");
                    var shared = play.Script("tap UICameraMode.OnAlbum;wait 1;tap UIAlbum.OnFolder 1;wait 1;tap UISSThumbnaill.OnThumbnaill;tap UIAlbum.OnScreenShotShare;wait 1");
                    // Awaiting waits until the game's single request has been served.
                    Assert.Equal("/share/str.php", await served);
                    Assert.Contains("share: 拡散テキスト", shared);
                }
            }
            finally
            {
                // Stops the listener even when an assertion above fails.
                listener.Stop();
            }
        }
    }
}
