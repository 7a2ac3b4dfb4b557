using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The builders of the scenes the player can make, each registered under its scene name.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneBuilder.Panels.Clear();
            SceneManager.Register("Home", BuildHome);
            SceneManager.Register("OP", BuildOpening);
            SceneManager.Register("ED", BuildEnding);
            SceneManager.Register("UI", UIScene.Build);
            SceneManager.Register("Stage01", Stages.BuildStage01);
            SceneManager.Register("Select", BuildSelect);
            SceneManager.Register("Stage02", Stages.BuildStage02);
            SceneManager.Register("Stage03", Stages.BuildStage03);
            SceneManager.Register("Stage04", Stages.BuildStage04);
            SceneManager.Register("Stage05", Stages.BuildStage05);
            SceneManager.Register("Stage06", Stages.BuildStage06);
            SceneManager.Register("Stage07", Stages.BuildStage07);
        }

        /// <summary>
        /// The title: the Home driver with its dialog, title, torch and the four button effects.
        /// </summary>
        private static void BuildHome()
        {
            SceneBuilder.Root<Home>("Home", new Dictionary<string, int> { { "effects", 4 } });
        }

        /// <summary>
        /// The stage select: seven keys named 0 to 6, each shown once its stage is open and marked
        /// once cleared, the stage dialog and the data-wipe dialog.
        /// </summary>
        private static void BuildSelect()
        {
            var select = SceneBuilder.Root<UI.StageSelect.UIStageSelect>("StageSelect", new Dictionary<string, int>
            {
                { "location_labels", 2 }, { "keysprites", 7 }
            });
            SceneBuilder.Get<GameObject>(select, "parent").AddComponent<UIGrid>();
            var tags = new[] { "教室", "トイレ", "音楽室", "理科室", "体育館前", "保健室", "最後の教室" };
            var keys = SceneBuilder.Get<List<UI.StageSelect.UIStageSelectKey>>(select, "keys");
            for (int i = 0; i < tags.Length; i++)
            {
                var key = SceneBuilder.Child<UI.StageSelect.UIStageSelectKey>(select, i.ToString());
                key.gameObject.AddComponent<UISprite>();
                key.gameObject.AddComponent<Collider2D>();
                SceneBuilder.Set(key, "sttag", tags[i]);
                var cleared = SceneBuilder.Get<GameObject>(key, "cleared");
                cleared.name = "cleared " + tags[i];
                key.name = i.ToString();
                keys.Add(key);
                SceneBuilder.Panels.Add(key.gameObject);
            }
        }

        /// <summary>
        /// A panel that a TweenObj brings in: there, but clear until its tweens play.
        /// </summary>
        private static void TweenTarget(GameObject go)
        {
            go.SetActive(true);
            go.AddComponent<UISprite>().alpha = 0f;
            var alpha = go.AddComponent<TweenAlpha>();
            alpha.from = 0f;
            alpha.to = 1f;
            alpha.enabled = false;
            go.AddComponent<TweenPosition>().enabled = false;
        }

        /// <summary>
        /// The text window with the game's lines, its frame hidden until lines show.
        /// </summary>
        private static void TextWindow(UITextWindow window)
        {
            SceneBuilder.Set(window, "data", SceneBuilder.TextData());
        }

        /// <summary>
        /// The opening: the filter fades in, the typewriter writes the title, the filter fades out,
        /// then the illustrated lines. The filter's finished event calls FilterTweenFinish.
        /// </summary>
        private static void BuildOpening()
        {
            var opening = SceneBuilder.Root<Opening>("Opening", new Dictionary<string, int> { { "bells", 2 } });
            TextWindow(SceneBuilder.Get<UITextWindow>(opening, "textwindow"));
            var filter = SceneBuilder.Get<TweenAlpha>(opening, "filter");
            filter.from = 0f;
            filter.to = 1f;
            filter.AddOnFinished(opening.FilterTweenFinish);
            var typewriter = SceneBuilder.Get<UILabelTypewriter>(opening, "typewriter");
            SceneBuilder.Get<UILabel>(typewriter, "label").text = "typewriter";
            typewriter.onFinished.Add(new EventDelegate(filter.PlayReverse));
            SceneBuilder.Get<SpriteRenderer>(opening, "bg").enabled = false;
            SceneBuilder.Get<GameObject>(opening, "paper").SetActive(true);
            SceneBuilder.Get<List<SpriteRenderer>>(opening, "bells")[1].enabled = false;
        }

        /// <summary>
        /// The ending: the branch objects, the result panels, the survey dialog. The typewriters'
        /// finished events call TypewriterFinish, the UI background tween UIBgTweenFinish, the
        /// dialog's tween DialogTweenFinish and the true ending's animations TrueAnimaFinish.
        /// </summary>
        private static void BuildEnding()
        {
            var ending = SceneBuilder.Root<Ending>("Ending", new Dictionary<string, int>
            {
                { "baded.eyes", 2 }, { "trueed.animas", 3 }, { "enquete.contents", 4 }, { "enquete.buttons", 6 }
            });
            TextWindow(SceneBuilder.Get<UITextWindow>(ending, "textwindow"));
            SceneBuilder.Get<UILabelTypewriter>(ending, "normaled.effect").onFinished.Add(new EventDelegate(ending.TypewriterFinish));
            SceneBuilder.Get<UILabelTypewriter>(ending, "trueed.effect").onFinished.Add(new EventDelegate(ending.TypewriterFinish));
            SceneBuilder.Get<TweenAlpha>(ending, "uicommonbg").AddOnFinished(ending.UIBgTweenFinish);
            foreach (var name in new[] { "baded.uiresult.target", "normaled.uiresult.target", "trueed.uiresult.target", "enquete.body.target" })
            {
                TweenTarget(SceneBuilder.Get<GameObject>(ending, name));
            }
            var dialog = SceneBuilder.Get<GameObject>(ending, "enquete.body.target");
            dialog.GetComponent<TweenPosition>().AddOnFinished(ending.DialogTweenFinish);
            SceneBuilder.Get<List<GameObject>>(ending, "enquete.contents").ForEach(page => page.transform.parent = dialog.transform);
            SceneBuilder.Get<List<GameObject>>(ending, "enquete.contents")[0].SetActive(true);
            foreach (var name in new[] { "paper", "blood", "normaled.riko", "normaled.rei", "trueed.riko", "trueed.rei" })
            {
                SceneBuilder.Get<SpriteRenderer>(ending, name).enabled = name == "paper";
            }
            SceneBuilder.Get<List<SpriteRenderer>>(ending, "baded.eyes")[1].enabled = false;
            // Each of the true ending's three scenes ends its clip after two seconds.
            foreach (var anima in SceneBuilder.Get<List<Animation>>(ending, "trueed.animas")) Stages.ClipEvents(anima, null, ending, "TrueAnimaFinish", 2f);
        }
    }
}
