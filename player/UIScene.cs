/*
 * Builds the UI scene in code. Build makes the UI Root with its UIManager, adds each panel under
 * it through SceneBuilder, sets the lists and data that the panels read by field name, and moves
 * child objects under the body or panel objects they belong to. The private helpers do the
 * repeated work: they make numbered children, move named fields, name and wire sliders, and fill
 * the chat panel's message lists for each character. Build's order matters where a later step
 * looks up a panel that an earlier step made.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The UI scene that every stage adds: the "UI Root" with UIManager and every panel the code
    /// finds under it.
    /// </summary>
    public static class UIScene
    {
        /// <summary>
        /// Children are named name0 to name(count-1) and made in index order, and a count of zero
        /// gives an empty list. Build uses this for the seven memo pages, page0 to page6.
        /// </summary>
        private static List<T> Children<T>(Component parent, string name, int count) where T : Component
        {
            var list = new List<T>();
            for (int i = 0; i < count; i++) list.Add(SceneBuilder.Child<T>(parent, name + i));
            return list;
        }

        /// <summary>
        /// count children of the object, each holding a T, shown or not.
        /// </summary>
        private static List<T> Kids<T>(GameObject parent, string name, int count, bool active) where T : Component
        {
            var list = new List<T>();
            for (int i = 0; i < count; i++)
            {
                // Each child is parented before SetActive. An inactive child is therefore already
                // inactive when its component is added, and Unity waits to call that component's
                // Awake until the object is first activated.
                var go = new GameObject(name + i);
                go.transform.parent = parent.transform;
                go.SetActive(active);
                // AddComponent cannot add a Transform, because every GameObject already has one.
                // So for T of Transform the existing transform is cast back to T through
                // Component, and any other type gets a new component.
                list.Add(typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>());
            }
            return list;
        }

        /// <summary>
        /// Puts the panels named by the fields under the body panel, as the scene holds them.
        /// </summary>
        private static void Under(object owner, string body, object holder, params string[] fields)
        {
            // owner gives the parent, which is its GameObject field named by body, and holder
            // gives the fields to move. Build always passes the same panel as both.
            var parent = SceneBuilder.Get<GameObject>(owner, body).transform;
            foreach (var field in fields)
            {
                var value = SceneBuilder.Get<object>(holder, field);
                // A field may hold a GameObject or any Component, and either way its transform is
                // moved. A value of another type fails the cast, and a null value fails when its
                // transform is read.
                var t = value is GameObject go ? go.transform : ((Component)value).transform;
                t.parent = parent;
            }
        }

        /// <summary>
        /// The message data: for each character, for each stage that has messages, the bubbles: 0
        /// is the incoming message, 1 the reply, 2 the answer. Each bubble is a label prefab.
        /// </summary>
        private static void Messages(UIMessage message)
        {
            // Three characters and six stages give 18 entries and 54 bubble objects. charamessages
            // must hold at least three items, and Build asks for a count of 3.
            var charas = new[] { "ミキ", "レイ", "リコ" };
            var stages = new[] { "トイレ", "音楽室", "理科室", "体育館", "保健室", "ラスト" };
            // The bubbles sit under an inactive holder, so they stay hidden and are reached only
            // through each entry's prefabs list.
            var holder = new GameObject("prefabs");
            holder.transform.parent = message.transform;
            holder.SetActive(false);
            var list = SceneBuilder.Get<System.Collections.IList>(message, "charamessages");
            for (int c = 0; c < charas.Length; c++)
            {
                var messages = SceneBuilder.Get<System.Collections.IList>(list[c], "messages");
                // The entry type comes from the list's generic argument, so new elements can be
                // made without naming the type here. Passing true lets CreateInstance use a
                // non-public parameterless constructor.
                var entrytype = messages.GetType().GetGenericArguments()[0];
                foreach (var stage in stages)
                {
                    var entry = System.Activator.CreateInstance(entrytype, true);
                    SceneBuilder.Set(entry, "stagename", stage);
                    var prefabs = new List<GameObject>();
                    for (int i = 0; i < 3; i++)
                    {
                        var bubble = new GameObject(charas[c] + " " + stage + " " + i);
                        bubble.transform.parent = holder.transform;
                        bubble.AddComponent<UILabel>().text = new[] { "着信", "返信", "返事" }[i] + ": " + charas[c] + " " + stage;
                        prefabs.Add(bubble);
                    }
                    SceneBuilder.Set(entry, "prefabs", prefabs);
                    messages.Add(entry);
                }
            }
            // membersobj and messageobj go under body first, and then every messageobjs and
            // addchilds item goes under messageobj.
            var body = SceneBuilder.Get<GameObject>(message, "body").transform;
            foreach (var field in new[] { "membersobj", "messageobj" }) SceneBuilder.Get<GameObject>(message, field).transform.parent = body;
            var chat = SceneBuilder.Get<GameObject>(message, "messageobj").transform;
            foreach (var field in new[] { "messageobjs", "addchilds" })
                SceneBuilder.Get<List<GameObject>>(message, field).ForEach(go => go.transform.parent = chat);
            var adds = SceneBuilder.Get<List<GameObject>>(message, "addchilds");
            var chats = SceneBuilder.Get<List<GameObject>>(message, "messageobjs");
            // This moves the first three addchilds again, each under the messageobjs item with the
            // same index, so addchilds[c] ends inside chat window c. Both lists need at least
            // three items.
            for (int c = 0; c < 3; c++) adds[c].transform.parent = chats[c].transform;
            SceneBuilder.Get<GameObject>(message, "membersobj").SetActive(true);
            SceneBuilder.Get<List<GameObject>>(message, "unreads").ForEach(go => go.transform.parent = SceneBuilder.Get<GameObject>(message, "membersobj").transform);
            // The new-message notice starts hidden and is added to SceneBuilder.Panels, which is
            // the same treatment the hint panel gets in Build.
            var newmessage = SceneBuilder.Get<TweenPosition>(message, "newmessage").gameObject;
            newmessage.SetActive(false);
            SceneBuilder.Panels.Add(newmessage);
            SceneBuilder.Get<List<GameObject>>(message, "addchilds").ForEach(go => go.SetActive(true));
        }

        /// <summary>
        /// A slider named for the player's 'slide' command; moving it runs the panel's change event.
        /// </summary>
        private static void Slider(UISlider slider, string name, EventDelegate.Callback onchange)
        {
            // The name goes on the slider's object, so every slider in the background slider panel
            // ends up named bgslider. Add appends the callback to onChange.
            slider.name = name;
            slider.onChange.Add(new EventDelegate(onchange));
        }

        public static void Build()
        {
            var root = SceneBuilder.Root<UIManager>("UI Root");
            SceneBuilder.Child<UICamera>(root, "UICamera").gameObject.AddComponent<Camera>();
            var toolbar = SceneBuilder.Child<UIToolBar>(root, "ToolBar");
            // The bottom bar's buttons take touches.
            foreach (var button in new[] { "leftarrow.button", "rightarrow.button", "upclose.button", "bgupclose.button" })
                SceneBuilder.Get<Component>(toolbar, "bottombar." + button).gameObject.AddComponent<Collider2D>();
            var menu = SceneBuilder.Child<UIMenu>(root, "Menu");
            // The hand takes the phone out, or puts it away, in half a second.
            foreach (var clip in new[] { "開始", "終了" }) Stages.ClipEvents(SceneBuilder.Get<Animator>(menu, "hand"), clip, menu, "MenuAnimaFinish", 0.5f);
            var clear = SceneBuilder.Child<UIStageClear>(root, "StageClear");
            SceneBuilder.Get<TweenAlpha>(clear, "clearbutton").gameObject.AddComponent<Collider2D>();
            // These calls build the clear panel's tree: panel holds clearfade and clearobj,
            // clearobj holds stagelabel and clearbutton, and clearfade holds fadesprite.
            Under(clear, "panel", clear, "clearfade", "clearobj");
            Under(clear, "clearobj", clear, "stagelabel", "clearbutton");
            Under(clear, "clearfade", clear, "fadesprite");
            var window = SceneBuilder.Child<UITextWindow>(root, "TextWindow");
            SceneBuilder.Set(window, "data", SceneBuilder.TextData());
            SceneBuilder.Child<UIHintButton>(root, "HintButton");
            SceneBuilder.Child<UIStatus>(root, "Status");
            SceneBuilder.Child<UIBgSlider>(root, "BgSlider");
            SceneBuilder.Child<UISetting>(root, "Setting");
            SceneBuilder.Child<UISPLight>(root, "SPLight");
            var memo = SceneBuilder.Child<UIMemo>(root, "Memo");
            SceneBuilder.Set(memo, "memodata", SceneBuilder.MemoData());
            var memobody = SceneBuilder.Get<GameObject>(memo, "body").transform;
            // Each page is filled with three tagets, using its own name plus a dot as the prefix,
            // such as page3., and is then moved under the memo body, where the new-memo panel
            // joins the pages.
            foreach (var page in Children<UIMemoContent>(memo, "page", 7))
            {
                SceneBuilder.Fill(page, new Dictionary<string, int> { { "tagets", 3 } }, null, 0, page.name + ".");
                page.transform.parent = memobody;
            }
            SceneBuilder.Child<UIMemoContentNew>(memo, "newmemo").transform.parent = memobody;
            var tabs = SceneBuilder.Get<Transform>(memo, "tabsparent");
            // Eight tabs, tab0 to tab7, go under tabsparent, and each gets a sprite, a 2D collider
            // and an anchor.
            for (int i = 0; i < 8; i++)
            {
                var tab = new GameObject("tab" + i);
                tab.transform.parent = tabs;
                tab.AddComponent<UISprite>();
                tab.AddComponent<Collider2D>();
                tab.AddComponent<UIAnchor>();
            }
            var camera = SceneBuilder.Child<UICameraMode>(root, "CameraMode", new Dictionary<string, int> { { "toolbars", 2 } });
            SceneBuilder.Get<List<GameObject>>(camera, "toolbars").ForEach(toolbar => toolbar.transform.parent = SceneBuilder.Get<GameObject>(camera, "body").transform);
            // The album asks for three priphotos and three smallcircles, and the next call puts
            // ten of its objects under its body.
            var album = SceneBuilder.Child<UIAlbum>(root, "Album", new Dictionary<string, int> { { "priphotos", 3 }, { "smallcircles", 3 } });
            Under(album, "body", album, "folderobj", "thumbnail_parent", "photo_parent", "photoupcoll", "newphotoobj", "waittime", "ssshowobj", "priphotoshowobj", "smalcircleobj", "ss_scrolldrag");
            // The screenshot list scrolls in the screenshot folder's panel.
            Under(album, "newphotoobj", album, "ssscroll", "ssscroll_grid");
            // Two folder sprites start shown, three empty photo transforms start hidden, and one
            // hidden scroll view, photos0, gets a UICenterOnChild. Of the three parents, only
            // folderobj is left active.
            Kids<UISprite>(SceneBuilder.Get<GameObject>(album, "folderobj"), "folder", 2, true);
            Kids<Transform>(SceneBuilder.Get<Transform>(album, "thumbnail_parent").gameObject, "photo", 3, false);
            var photos = Kids<UIScrollView>(SceneBuilder.Get<Transform>(album, "photo_parent").gameObject, "photos", 1, false)[0];
            photos.gameObject.AddComponent<UICenterOnChild>();
            SceneBuilder.Get<GameObject>(album, "folderobj").SetActive(true);
            SceneBuilder.Get<Transform>(album, "thumbnail_parent").gameObject.SetActive(false);
            SceneBuilder.Get<Transform>(album, "photo_parent").gameObject.SetActive(false);
            // The screenshot thumbnail prefab gets its UISSThumbnaill component before
            // SceneBuilder.Fill runs on it with no further settings.
            var thumbnail = SceneBuilder.Get<GameObject>(album, "ssthumbna_prefab").AddComponent<UISSThumbnaill>();
            SceneBuilder.Fill(thumbnail);
            var brightness = SceneBuilder.Child<UIBrightness>(root, "Brightness");
            Slider(SceneBuilder.Get<UISlider>(brightness, "slider"), "brightness", brightness.OnValueChange);
            // These counts of 3 match Messages, which reads indexes 0 to 2 of charamessages,
            // messageobjs and addchilds.
            Messages(SceneBuilder.Child<UIMessage>(root, "Message", new Dictionary<string, int>
            {
                { "messageobjs", 3 }, { "addchilds", 3 }, { "unreads", 3 }, { "charamessages", 3 }
            }));
            var target = SceneBuilder.Child<UISmallTarget>(root, "SmallTarget");
            SceneBuilder.Set(target, "memodata", SceneBuilder.MemoData());
            SceneBuilder.Child<UISilentMode>(root, "SilentMode", new Dictionary<string, int> { { "icons", 2 } }).gameObject.AddComponent<Collider2D>();
            // The hint panel starts hidden and is added to SceneBuilder.Panels.
            var hint = SceneBuilder.Child<UIHint>(root, "Hint").gameObject;
            hint.SetActive(false);
            SceneBuilder.Panels.Add(hint);
            SceneBuilder.Child<UIRectan>(root, "Rectan");
            SceneBuilder.Child<UIGameOver>(root, "GameOver");
            // MenuNumber, with two stageids, goes under the menu's body rather than the root. The
            // menu is found by searching the root, with inactive children included.
            SceneBuilder.Child<UIMenuNumber>(SceneBuilder.Get<GameObject>(root.GetComponentInChildren<UIMenu>(true), "body").transform, "MenuNumber",
                new Dictionary<string, int> { { "stageids", 2 } });
            SceneBuilder.Child<UITutorial>(root, "Tutorial", new Dictionary<string, int> { { "menucontants", 4 } });
            foreach (var category in new[] { "BGM", "SE" })
            {
                // One panel is made for each category, SoundSliderBGM and SoundSliderSE. Each gets
                // a one-item categorys list and a slider named after its category.
                var sound = SceneBuilder.Child<UISoundSlider>(root, "SoundSlider" + category);
                SceneBuilder.Set(sound, "categorys", new List<string> { category });
                Slider(SceneBuilder.Get<UISlider>(sound, "slider"), category, sound.OnValueChange);
            }
            var bgslider = root.GetComponentInChildren<UIBgSlider>(true);
            // Every UISlider under the background slider panel, including inactive ones, is wired
            // to ValueChange, so UIBgSlider must already exist by this point.
            foreach (var slider in bgslider.GetComponentsInChildren<UISlider>(true)) Slider(slider, "bgslider", bgslider.ValueChange);
            // A separate SPLight object is made and placed under the root's upobj_parent
            // transform.
            new GameObject("SPLight").AddComponent<SPLight>().transform.parent = SceneBuilder.Get<Transform>(root, "upobj_parent");
        }
    }
}
