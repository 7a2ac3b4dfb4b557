/*
 * Builds components directly and runs them through their own handlers. Standalone ones get a scene
 * registered under a name with SceneManager.Register, which Play then opens. The others are
 * attached to a running stage after its opening wait. SceneBuilder.Root and Child create a
 * component, and the dictionary gives the counts for its named list fields. SceneBuilder.Get and
 * Set reach private fields, so a test can place objects or read state that the game never exposes.
 * Time moves only through the script's waits, so each assertion follows the wait that its tween or
 * coroutine needs.
 */
using System.Collections.Generic;
using Player;
using Tenkey;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Components that no scene of the game places yet, each built as its scene would hold it and
    /// run through its own code.
    /// </summary>
    public class ComponentTests
    {
        [Fact]
        public void TheKeypadTakesDigitsClearsAndHandsThemToItsCheckOnEnter()
        {
            SceneManager.Register("Keypad", () =>
            {
                // Ten entries for the sprites field, one for each digit.
                var pad = SceneBuilder.Root<Tenkey.Texture2D.Tenkey2DSprite>("Keypad", new Dictionary<string, int> { { "sprites", 10 } });
                pad.displayobj = new GameObject("display");
                pad.displayobj.transform.parent = pad.transform;
                // Four slots under display, each with a SpriteRenderer.
                for (int i = 0; i < 4; i++) new GameObject("slot" + i).AddComponent<SpriteRenderer>().transform.parent = pad.displayobj.transform;
                // Twelve keys: indices 0 to 9 are named by their digit, 10 is clear and 11 is
                // enter. Each key gets a Collider2D and has its number field set to its index.
                for (int i = 0; i < 12; i++)
                {
                    var key = SceneBuilder.Child<Tenkey2DButton>(pad, i < 10 ? i.ToString() : i == 10 ? "clear" : "enter");
                    key.gameObject.AddComponent<Collider2D>();
                    SceneBuilder.Set(key, "number", i);
                }
            });
            using (var play = new Play("Keypad"))
            {
                var entered = new List<int>();
                // The callback keeps the digit list handed over on enter.
                Object.FindObjectOfType<Tenkey.Texture2D.Tenkey2DSprite>().Init(keys => entered = keys);
                play.Script("tap Tenkey2DSprite.OnTenKey 4;wait 0.2;tap Tenkey2DSprite.OnTenKey 2;wait 0.2;tap Tenkey2DSprite.OnClearKey clear;wait 0.2");
                play.Script("tap Tenkey2DSprite.OnTenKey 5;wait 0.2;tap Tenkey2DSprite.OnEnterKey enter;wait 0.2");
                // 4 and 2, then clear, leaves 4, because clear drops only the last digit; 5 then
                // makes 4,5, which enter passes on.
                Assert.Equal(new List<int> { 4, 5 }, entered);
            }
        }

        [Fact]
        public void UIOpeningPagesForwardToStage01AndOffersSkipOnceSeen()
        {
            // Three pages for the opening.
            SceneManager.Register("OpeningPages", () => SceneBuilder.Root<UIOpening>("OpeningPages", new Dictionary<string, int> { { "pages", 3 } }));
            using (var play = new Play("OpeningPages"))
            {
                play.Script("tap UIOpening.EventStart;wait 2");
                // Each of the three pages offers the next button before OnNext and its 2.5 s wait.
                for (int i = 0; i < 3; i++)
                {
                    Assert.Contains("nextbutton", play.Do("show"));
                    play.Script("tap UIOpening.OnNext;wait 2.5");
                }
                Assert.Contains("scene: Stage01", play.Do("wait 3", "show"));
                // After the last page the scene changes to Stage01, and the seen flag is stored as
                // 1.
                Assert.Equal(1, PlayerPrefs.GetInt("オープニング見た"));
                var dir = play.SaveDir;
                // Quit ends the first session, and the second one below starts on the same save
                // folder.
                play.Do("quit");
                using (var again = new Play("OpeningPages", p => System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir)))
                {
                    // With the seen flag read back from dir, the skip button is offered.
                    Assert.Contains("skipbutton", again.Script("tap UIOpening.EventStart;wait 2.5;show"));
                    Assert.Contains("scene: Stage01", again.Script("tap UIOpening.OnSkip;wait 3;show"));
                }
            }
        }

        [Fact]
        public void UIEndingWalksItsPagesAndSurveyToTheResult()
        {
            SceneManager.Register("EndingPages", () =>
            {
                // Two pages, four questions and three survey buttons.
                var ending = SceneBuilder.Root<UIEnding>("EndingPages", new Dictionary<string, int> { { "pages", 2 }, { "questions", 4 }, { "buttons", 3 } });
                // Connects the background tween's end to BgTweenFinish, and shows the first
                // question, as the scene would hold them.
                SceneBuilder.Get<TweenAlpha>(ending, "bg").AddOnFinished(ending.BgTweenFinish);
                SceneBuilder.Get<List<GameObject>>(ending, "questions")[0].SetActive(true);
            });
            using (var play = new Play("EndingPages"))
            {
                // The 7 s wait after the second page lets the survey appear, and its first button
                // is checked as enabled just after.
                play.Script("tap UIEnding.EventStart;wait 2;tap UIEnding.OnNext;wait 2.5;tap UIEnding.OnNext;wait 7");
                var buttons = SceneBuilder.Get<List<Collider2D>>(Object.FindObjectOfType<UIEnding>(), "buttons");
                Assert.True(buttons[0].enabled);
                // Yes on question 1 leads to questions1, and OnReview then to questions3.
                Assert.Contains("questions1", play.Do("tap UIEnding.OnQuestion1Yes", "show"));
                Assert.Contains("questions3", play.Do("tap UIEnding.OnReview", "show"));
                var result = SceneBuilder.Get<TweenAlpha>(Object.FindObjectOfType<UIEnding>(), "result");
                play.Script("tap UIEnding.QuestionClose;wait 2");
                // A tween factor of 1 means the result view has finished fading in within 2 s of
                // closing the survey.
                Assert.Equal(1f, result.tweenFactor);
                Assert.Contains("scene: Home", play.Do("tap UIEnding.OnTitle", "wait 3", "show"));
            }
        }

        [Fact]
        public void DragRotationCountsTheLapsOfADrag()
        {
            using (var play = new Play("Stage01", p => p.Seed("Stage01", "開始イベント終了", "1番目のチュートリアル終了")))
            {
                play.Do("wait 4");
                var up = Object.FindObjectOfType<EscapeSystem.UpScreenManager>().transform;
                // The dial is placed under the stage's UpScreenManager, with four entries each for
                // colls and exitcolls.
                var drag = SceneBuilder.Child<DragRotation>(up, "ダイヤル", new Dictionary<string, int> { { "colls", 4 }, { "exitcolls", 4 } });
                // Points at distance 2 to the right, above, to the left and below the origin, in
                // anticlockwise order.
                var points = new[] { new Vector3(2, 0), new Vector3(0, 2), new Vector3(-2, 0), new Vector3(0, -2) };
                var colls = SceneBuilder.Get<System.Collections.IList>(drag, "colls");
                var exits = SceneBuilder.Get<List<Collider2D>>(drag, "exitcolls");
                for (int i = 0; i < 4; i++)
                {
                    // Each entry's collider and its exit collider sit on the same point.
                    var coll = SceneBuilder.Get<Collider2D>(colls[i], "coll");
                    coll.transform.position = points[i];
                    exits[i].transform.position = points[i];
                }
                int laps = 0;
                drag.OnRotationCheck = count => laps = count;
                play.Do("touch 2 0", "tap DragRotation.OnDown");
                // The finger passes right, up, left and down, crosses (1, 1), which is on no
                // collider, then makes the same round again. Two rounds give the two laps expected
                // below.
                foreach (var p in new[] { "2 0", "0 2", "-2 0", "0 -2", "1 1", "2 0", "0 2", "-2 0", "0 -2" }) play.Do("touch " + p, "tap DragRotation.OnDrag");
                play.Do("release", "tap DragRotation.OnRelease");
                Assert.Equal(2, laps);
            }
        }
    
        [Fact]
        public void PrisonEffectShowsTheStageNumberAndPlaysItsChainsToTheirEnd()
        {
            using (var play = new Play("Stage05", p => p.Seed("Stage05", "開始イベント終了")))
            {
                play.Do("wait 4");
                // Two stage-id images and ten digit sprites. For Stage05 the images are expected
                // to take numbers5, then numbers0.
                var effect = SceneBuilder.Child<PrisonEffect>(Object.FindObjectOfType<Gym>(), "Prison",
                    new Dictionary<string, int> { { "stageid", 2 }, { "numbers", 10 } });
                var chains = SceneBuilder.Get<Animation>(effect, "chains");
                effect.Init();
                Assert.Equal(new[] { "Prison.numbers5", "Prison.numbers0" }, SceneBuilder.Get<List<UnityEngine.UI.Image>>(effect, "stageid").ConvertAll(i => i.sprite.name));
                effect.AnimaEffect();
                play.Do("wait 0.5");
                // Half a second in, the chain animation is still playing; by 1.5 s its object has
                // been switched off.
                Assert.True(chains.isPlaying);
                play.Do("wait 1");
                Assert.False(chains.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ASpriteGroupFadeInShowsTheSpritesAFadeOutHid()
        {
            SceneManager.Register("SpriteGroup", () => SceneBuilder.Root<SpriteGroupTweenAlpha>("SpriteGroup", new Dictionary<string, int> { { "tween_groups", 2 } }));
            using (var play = new Play("SpriteGroup"))
            {
                var group = Object.FindObjectOfType<SpriteGroupTweenAlpha>();
                var sprites = SceneBuilder.Get<List<SpriteRenderer>>(group, "tween_groups");
                // A fade from 1 to 0 over 0.1 s. After 0.3 s the faded sprite's object is
                // inactive.
                group.Play(0.1f, 1f, 0f);
                play.Do("wait 0.3");
                Assert.False(sprites[0].gameObject.activeSelf);
                // A fade back from 0 to 1 turns every sprite on again at full alpha.
                group.Play(0.1f, 0f, 1f);
                play.Do("wait 0.3");
                Assert.All(sprites, sprite => Assert.True(sprite.gameObject.activeSelf && sprite.color.a == 1f));
            }
        }

        [Fact]
        public void TheCameraModeStartsHiddenWhereTheSceneLeftItShown()
        {
            // The scene leaves the body shown, so the check below proves that Init hides it
            // itself.
            SceneManager.Register("CameraPanel", () => SceneBuilder.Get<GameObject>(SceneBuilder.Root<UI.UICameraMode>("CameraPanel"), "body").SetActive(true));
            using (var play = new Play("CameraPanel"))
            {
                var camera = Object.FindObjectOfType<UI.UICameraMode>();
                camera.Init(null);
                Assert.False(camera.IsActive);
            }
        }

        [Fact]
        public void AScreenshotPageLaysOutItsThumbnails()
        {
            SceneManager.Register("ScreenshotPage", () =>
            {
                var page = SceneBuilder.Root<UI.UISSPage>("ScreenshotPage");
                // The thumbnail template gets its UISSThumbnaill component, and Fill builds that
                // component's fields.
                SceneBuilder.Get<GameObject>(page, "ssthumbnaill").AddComponent<UI.UISSThumbnaill>();
                SceneBuilder.Fill(SceneBuilder.Get<GameObject>(page, "ssthumbnaill").GetComponent<UI.UISSThumbnaill>());
            });
            using (var play = new Play("ScreenshotPage"))
            {
                var page = Object.FindObjectOfType<UI.UISSPage>();
                UI.UISSThumbnaill tapped = null;
                var sprites = new List<Sprite> { new Sprite("ss_1"), new Sprite("ss_2"), new Sprite("ss_3") };
                // Init is a coroutine, so it runs under StartCoroutine, and the 0.5 s wait lets it
                // finish before the grid is read.
                page.StartCoroutine(page.Init(3, sprites, t => tapped = t));
                play.Do("wait 0.5");
                var grid = SceneBuilder.Get<UIGrid>(page, "grid");
                // Thumbnails are named with two-digit indices from 00, in the order of the sprites
                // given.
                Assert.Equal(new[] { "SS_Thumbnaill00", "SS_Thumbnaill01", "SS_Thumbnaill02" }, grid.GetChildList().ConvertAll(t => t.name));
                grid.GetChildList()[1].GetComponent<UI.UISSThumbnaill>().OnThumbnaill();
                // Tapping the second thumbnail hands it to the callback, and it carries the second
                // sprite.
                Assert.Equal("ss_2", tapped.GetScreenShot.name);
            }
        }
    }
}
