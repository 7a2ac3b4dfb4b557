using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The stage scenes: the stage's manager with its backgrounds, close-ups, cameras, input and
    /// item bar, as the stage's code names them.
    /// </summary>
    public static class Stages
    {
        /// <summary>
        /// Builds a stage. Backgrounds are "location:view,view"; close-ups are "tag:object,object".
        /// The first view of the first location is shown.
        /// </summary>
        public static T Stage<T>(string name, string[] backgrounds, string[] closeups, Dictionary<string, int> counts = null, string[] components = null) where T : BaseGameManager
        {
            var manager = SceneBuilder.Root<T>(name, counts);
            manager.gameObject.AddComponent<FlushLight>();
            var bg = SceneBuilder.Child<BgObjManager>(manager, "BgObjManager");
            bool first = true;
            foreach (var entry in backgrounds)
            {
                var parts = entry.Split(':');
                var location = new GameObject(parts[0]);
                location.transform.parent = bg.transform;
                foreach (var view in parts[1].Split(','))
                {
                    var group = SceneBuilder.Child<BgObjGroup>(location.transform, view);
                    group.gameObject.SetActive(first);
                    first = false;
                }
            }
            var up = SceneBuilder.Child<UpScreenManager>(manager, "UpScreenManager");
            new GameObject("SPLight").AddComponent<SPLight>().transform.parent = SceneBuilder.Get<Transform>(up, "frame");
            foreach (var entry in closeups)
            {
                var parts = entry.Split(':');
                var upobj = SceneBuilder.Child<UpObj>(up, parts[0]);
                upobj.gameObject.AddComponent<TweenPosition>().enabled = false;
                upobj.gameObject.AddComponent<TweenAlpha>().enabled = false;
                if (parts.Length > 1)
                {
                    foreach (var obj in parts[1].Split(',')) Touchable<UpObjEvent>(upobj.transform, obj);
                }
            }
            var cameras = SceneBuilder.Child<CameraController>(manager, "CameraController");
            new GameObject("SpotLight").AddComponent<Light>().transform.parent = SceneBuilder.Get<BgCamera>(cameras, "bgcamera").transform;
            SceneBuilder.Child<InputEventTrigger>(manager, "InputEventTrigger");
            SceneBuilder.Child<ItemManager>(manager, "ItemManager");
            SceneBuilder.Child<Seven_AmbienteLight>(manager, "AmbienteLight");
            // The six ghosts a photo picks from: blank pictures, shown while the shot is taken.
            SceneBuilder.Child<GhostGenerator>(manager, "GhostGenerator", new Dictionary<string, int> { { "ghosts", 6 } });
            foreach (var entry in components ?? new string[0]) Attach(up, entry, counts);
            return manager;
        }

        /// <summary>
        /// Puts a component the code looks up ("Type@close-up/object") on its object, its
        /// references filled.
        /// </summary>
        private static void Attach(UpScreenManager up, string entry, Dictionary<string, int> counts)
        {
            var parts = entry.Split('@');
            var path = parts[1].Split('/');
            var t = up.transform.Find(path[0]);
            if (path.Length > 1) t = t.Find(path[1]);
            var type = FindType(parts[0]);
            if (t.GetComponentsInChildren<Component>(true).Any(c => c.gameObject == t.gameObject && type.IsInstanceOfType(c))) return;
            var component = t.gameObject.AddComponent(type);
            if (component is UITweener tween) tween.enabled = false;
            // An input's submit event runs the handlers that code adds to it.
            if (component is UIInput input) input.onSubmit.Add(new EventDelegate(t.gameObject.AddComponent<AddEventSystem>().OnEvent));
            if (component.GetType().Assembly == typeof(Home).Assembly) SceneBuilder.Fill(component, counts, null, 0, t.name + ".");
        }

        /// <summary>
        /// Gives the clip of the owner's animation or animator its events: the receiver's function
        /// called at each time, on the owner's own AddEventSystem when no receiver is given.
        /// </summary>
        public static void ClipEvents(Component owner, string clip, Component receiver, string function, params float[] times)
        {
            var player = owner.GetComponent<ClipPlayer>();
            receiver = receiver ?? owner.GetComponent<AddEventSystem>();
            foreach (var time in times) player.AddEvent(clip, time, receiver, function);
        }

        private static System.Type FindType(string name)
        {
            foreach (var assembly in new[] { typeof(Home).Assembly, typeof(GameObject).Assembly })
                foreach (var type in assembly.GetTypes())
                    if (type.Name == name) return type;
            throw new System.ArgumentException("no type " + name);
        }

        /// <summary>
        /// Hides the objects that the scene starts without (paths under the close-ups or the
        /// backgrounds).
        /// </summary>
        public static void Hide(Component manager, params string[] paths)
        {
            var roots = new[] { manager.GetComponentInChildren<UpScreenManager>(true).transform, manager.GetComponentInChildren<BgObjManager>(true).transform };
            foreach (var path in paths)
            {
                var t = roots[0].Find(path) ?? roots[1].Find(path);
                t.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The digit wheels of a lock: children named 0, 1, ... each holding T.
        /// </summary>
        public static void Wheels<T>(Component owner, int count) where T : Component
        {
            for (int i = 0; i < count; i++) SceneBuilder.Child<T>(owner, i.ToString()).gameObject.AddComponent<Collider2D>();
        }

        /// <summary>
        /// A touchable object: sprite, collider and saved state.
        /// </summary>
        public static T Touchable<T>(Transform parent, string name) where T : Component
        {
            var component = Touchable(parent, name).gameObject.AddComponent<T>();
            return component;
        }

        private static SaveDataToObj Touchable(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Collider2D>();
            // Close-up objects move and fade with their tweens (stopped until played).
            go.AddComponent<TweenPosition>().enabled = false;
            go.AddComponent<TweenAlpha>().enabled = false;
            return go.AddComponent<SaveDataToObj>();
        }

        public static void BuildStage01()
        {
            var room = Stage<ClassRoom>("ClassRoom",
                new[] { "教室:教室A,教室B", "窓:窓" },
                new[]
                {
                    "教卓", "日誌:閉じてる,1ページ,2ページ", "黒板", "掲示板", "座席表", "ドア", "委員長の席:スマホ",
                    "ロッカー:閉じてる,開いてる", "他の席", "花瓶の底", "スピーカー", "スピーカー音量:0,1,2"
                });
            var up = room.GetComponentInChildren<UpScreenManager>(true);
            up.transform.Find("スピーカー音量").gameObject.AddComponent<SpeakerVolume>();
        }
    
        public static void BuildStage02()
        {
            var room = Stage<RestRoom>("RestRoom",
                new[] { "トイレ:トイレA,トイレB" },
                new[]
                {
                    "鏡と洗面台(右):手袋,懐中時計,本体,幽霊,水,ハンカチ,鏡,血", "バケツ:名札", "窓:懐中時計の針", "個室3番目の下側:ハンカチ,幽霊",
                    "鏡と洗面台(左):懐中時計,本体,幽霊,水,ハンカチ,鏡,血", "ロッカー:扉(閉まってる),扉(開いてる),工具箱,ホース,ちりとり,モップ",
                    "名札(アイテム):表,裏", "工具箱のロック:血糊", "懐中時計(アイテム):本体,針,ボタン", "排水口:髪の毛", "トイレ個室01:本体,血糊",
                    "トイレ個室02:本体,壁側,扉側,髪,幽霊の顔,幽霊の髪,手形00,手形01,手形02,手形03,手形04,手形05", "トイレドア02:ロック解除", "ハンカチ(アイテム):血", "トイレドア03:木板",
                    "個室02の鍵:00,01", "ロッカーのロック", "手袋(アイテム)", "バール(アイテム)", "懐中時計の針(アイテム)", "トイレドア01"
                },
                new Dictionary<string, int> { { "labelsprites", 10 }, { "hands", 2 }, { "up_uis", 3 } },
                new[]
                {
                    "TweenAlpha@鏡と洗面台(左)/血", "TweenAlpha@鏡と洗面台(右)/血", "Labellock@ロッカーのロック", "Labellock@工具箱のロック",
                    "ClockHandRotation@懐中時計(アイテム)"
                });
            var bg = room.GetComponentInChildren<BgObjManager>(true).transform;
            foreach (var obj in new[] { "懐中時計", "血の跡", "個室3番目の下側", "木板" }) Touchable<BgObjEvent>(bg.Find("トイレ/トイレB"), obj);
            Touchable<BgObjEvent>(bg.Find("トイレ/トイレA"), "手袋");
            Hide(room, "トイレドア02/ロック解除", "トイレ個室02/髪", "トイレ個室02/幽霊の顔", "トイレ個室02/幽霊の髪", "トイレ個室02/扉側",
                "トイレ/トイレB/懐中時計", "トイレ/トイレB/血の跡", "トイレ/トイレB/個室3番目の下側", "懐中時計(アイテム)/針", "懐中時計(アイテム)/ボタン",
                "ロッカー/扉(開いてる)", "名札(アイテム)/裏", "鏡と洗面台(左)/懐中時計", "鏡と洗面台(右)/懐中時計", "鏡と洗面台(左)/鏡", "鏡と洗面台(右)/鏡",
                "鏡と洗面台(左)/水", "鏡と洗面台(右)/水", "鏡と洗面台(左)/ハンカチ", "鏡と洗面台(右)/ハンカチ");
            foreach (var name in new[] { "手形00", "手形01", "手形02", "手形03", "手形04", "手形05" }) Hide(room, "トイレ個室02/" + name);
            var up = room.GetComponentInChildren<UpScreenManager>(true);
            foreach (var lockname in new[] { "ロッカーのロック", "工具箱のロック" }) Wheels<ButtonLabel>(up.transform.Find(lockname).GetComponent<Labellock>(), 3);
            foreach (var hand in SceneBuilder.Get<List<Transform>>(up.transform.Find("懐中時計(アイテム)").GetComponent<ClockHandRotation>(), "hands"))
            {
                hand.gameObject.AddComponent<SaveDataToObj>();
            }
        }
    
        public static void BuildStage03()
        {
            var room = Stage<MusicRoom>("MusicRoom",
                new[] { "音楽室:音楽室A,音楽室B" },
                new[]
                {
                    "教科書:表紙,1P", "窓:カーテン左,カーテン右,笛", "ドア", "賞状", "黒板:音符(アップ),黒板消し", "肖像画:0,1,2,3",
                    "机:黒板消しクリーナー,黒板消しクリーナーOFF,黒板消しクリーナーON", "ピアノ", "椅子:バッグ,南京錠", "バッグ", "人形",
                    "棚:棚の鍵,楽譜,左,右,ドライバー", "リコーダー上無し(アイテム):鍵", "ベートーヴェン:目", "リコーダー(アイテム)", "バッグの鍵(アイテム)",
                    "黒板消しクリーナー:黒板消し,ドラッグ,黒板消し汚れ", "黒板消し(アイテム):黒板消し汚れ,ネジ", "棚の鍵", "黒板消しクリーナー(アイテム)",
                    "楽譜(アイテム)", "ノート:本体,1P,学校,カッター,ノートエフェクト", "ノート(入力):GUI,入力", "ピアノ(アニメ)", "ドライバー(アイテム)",
                    "メモ(アイテム)", "カッターの刃(アイテム)", "ピアノの鍵(アイテム)"
                },
                null,
                new[]
                {
                    "UpPortaiture@肖像画", "Animation@ベートーヴェン/目", "Music_ShelfLock@棚の鍵", "Animation@ノート/ノートエフェクト",
                    "UIInput@ノート(入力)/入力", "Animator@ピアノ(アニメ)"
                });
            room.gameObject.AddComponent<MusicRoom_Question.MusicRoom_Q01>();
            room.gameObject.AddComponent<MusicRoom_Question.MusicRoom_Q02>();
            room.gameObject.AddComponent<MusicRoom_Question.MusicRoom_Q03>();
            var bg = room.GetComponentInChildren<BgObjManager>(true).transform;
            foreach (var obj in new[] { "肖像画並び替え後", "黒板消し", "黒板消しクリーナー(背景)", "音符(背景)" }) Touchable<BgObjEvent>(bg.Find("音楽室/音楽室A"), obj);
            Touchable<BgObjEvent>(bg.Find("音楽室/音楽室B"), "黒板消しクリーナー(アイテム)");
            var up = room.GetComponentInChildren<UpScreenManager>(true).transform;
            var portraits = up.Find("肖像画");
            var list = new List<UpObjEvent>();
            for (int i = 0; i < 4; i++) list.Add(portraits.Find(i.ToString()).GetComponent<UpObjEvent>());
            SceneBuilder.Set(portraits.GetComponent<UpPortaiture>(), "portaitures", list);
            var shelflock = up.Find("棚の鍵").GetComponent<Music_ShelfLock>();
            for (int i = 0; i < 4; i++) SceneBuilder.Child<ButtonState>(shelflock, i.ToString());
            foreach (var t in new[] { "ベートーヴェン/目", "ノート/ノートエフェクト", "ピアノ(アニメ)" }) up.Find(t).gameObject.AddComponent<AddEventSystem>();
            // The eye and the note effect end their clips at two seconds, the piano at three.
            ClipEvents(up.Find("ベートーヴェン/目"), null, null, "OnEvent", 2f);
            ClipEvents(up.Find("ノート/ノートエフェクト"), null, null, "OnEvent", 2f);
            ClipEvents(up.Find("ピアノ(アニメ)"), "アニメーション開始", null, "OnEvent", 3f);
            Hide(room, "音楽室/音楽室A/黒板消し", "音楽室/音楽室A/黒板消しクリーナー(背景)", "机/黒板消しクリーナー", "机/黒板消しクリーナーOFF",
                "黒板消しクリーナー/黒板消し", "黒板/黒板消し", "ノート(入力)");
            foreach (var t in new[] { "机/黒板消しクリーナーON", "ノート/学校", "ノート/カッター" }) up.Find(t).GetComponent<SpriteRenderer>().enabled = false;
        }
    
        public static void BuildStage04()
        {
            var room = Stage<ScienceRoom>("ScienceRoom",
                new[] { "理科室:理科室A,理科室B" },
                new[]
                {
                    "棚C:左扉(閉),右扉(閉),左扉(開),右扉(開),棚Cの鍵,棚Cの心臓",
                    "棚A:左,右,人体模型の棚の鍵,鍵,ダンボール紐(閉),ダンボール紐(開),紐付きダンボール蓋", "棚B:左,右,棚Bの鍵,箱", "ドア", "机A",
                    "椅子:撹拌棒(アップ)", "本棚", "本", "ビーカー", "人体模型の棚:扉(閉),扉(開),ハサミ,心臓の位置,目玉の位置,右肺", "机B:机Bのシャーレ,試験紙",
                    "棚Aの鍵:0,1,2", "撹拌棒(アイテム)", "青のビーカー", "緑のビーカー", "人体模型の棚の鍵(アイテム)", "赤のビーカー", "棚Cの鍵:0,1,2",
                    "ハサミ(アイテム)", "シャーレ(アイテム)", "試験紙(アイテム)", "心臓(アイテム)", "ピペット(アイテム)", "顕微鏡",
                    "テープ付きダンボール:テープ付きダンボールの蓋(閉),テープ付きダンボールの蓋(開),テープ付きダンボールの目玉",
                    "赤のビーカー俯瞰:ビーカーの撹拌棒,ビーカーの撹拌棒(スタート),ピペット,黄色の液体", "棚Bの鍵:0,1,2", "試験紙_色付き(アイテム)",
                    "目玉(アイテム)", "塩化ナトリウム"
                },
                new Dictionary<string, int> { { "labelsprites", 10 } },
                new[]
                {
                    "UpShelfNumberLock@棚Aの鍵", "UpShelfNumberLock@棚Cの鍵", "UpShelfColorLock@棚Bの鍵", "Animation@人体模型の棚"
                });
            room.gameObject.AddComponent<ScienceRoom_Q01>();
            room.gameObject.AddComponent<ScienceRoom_Q02>();
            room.gameObject.AddComponent<ScienceRoom_Q03>();
            Touchable<BgObjEvent>(room.GetComponentInChildren<BgObjManager>(true).transform.Find("理科室/理科室A"), "撹拌棒(背景)");
            var up = room.GetComponentInChildren<UpScreenManager>(true).transform;
            up.Find("人体模型の棚").gameObject.AddComponent<AddEventSystem>();
            ClipEvents(up.Find("人体模型の棚"), null, null, "OnEvent", 2f);
            foreach (var lockname in new[] { "棚Aの鍵", "棚Cの鍵", "棚Bの鍵" })
                for (int i = 0; i < 3; i++) SceneBuilder.Fill(up.Find(lockname + "/" + i).gameObject.AddComponent<ButtonLabel>());
            Hide(room, "人体模型の棚/扉(開)", "テープ付きダンボール/テープ付きダンボールの蓋(開)", "赤のビーカー俯瞰/ビーカーの撹拌棒(スタート)",
                "赤のビーカー俯瞰/ピペット", "棚C/左扉(開)", "棚C/右扉(開)");
            foreach (var t in new[] { "机B/机Bのシャーレ", "人体模型の棚/心臓の位置", "人体模型の棚/目玉の位置", "棚A/ダンボール紐(開)" })
                up.Find(t).GetComponent<SpriteRenderer>().enabled = false;
            SceneBuilder.Set(up.Find("棚Bの鍵").GetComponent<UpShelfColorLock>(), "labelcolors",
                new List<Color> { Color.white, new Color(1f, 0f, 0f), new Color(0f, 0f, 1f), new Color(0f, 1f, 0f), new Color(1f, 1f, 0f) });
        }
    
        public static void BuildStage05()
        {
            var room = Stage<Gym>("Gym",
                new[] { "体育館:体育館A,体育館B", "クリア:クリア" },
                new[]
                {
                    "ドア", "ベンチ", "ゴミ箱:バスケットボール", "バスケットゴール", "窓:ボール,お守り", "天幕", "倉庫", "バスケットボール(アイテム)",
                    "お守り(アイテム)", "写真(アイテム)", "お守りと写真", "靴箱2:閉,開,シューズ袋", "写真:本体,A,B,C,D", "靴箱1:閉,開,シューズ",
                    "靴箱1の鍵:0,1,2,3", "シューズ袋(アイテム)", "シューズ(アイテム)", "校歌:消える部分", "校歌拡大:消える部分(拡大)", "倉庫の鍵:0,1,2,3"
                },
                new Dictionary<string, int> { { "labelsprites", 10 } },
                new[] { "Animation@バスケットゴール", "UpShelfNumberLock@靴箱1の鍵", "UpShelfNumberLock@倉庫の鍵" });
            foreach (var q in new[] { typeof(Gym_Q01), typeof(Gym_Q02), typeof(Gym_Q03) }) SceneBuilder.Fill(room.gameObject.AddComponent(q));
            var bg = room.GetComponentInChildren<BgObjManager>(true).transform;
            foreach (var obj in new[] { "窓", "ボール(背景)" }) Touchable<BgObjEvent>(bg.Find("体育館/体育館B"), obj);
            var up = room.GetComponentInChildren<UpScreenManager>(true).transform;
            up.Find("バスケットゴール").gameObject.AddComponent<AddEventSystem>();
            // The ball hits the rim, then drops through.
            ClipEvents(up.Find("バスケットゴール"), null, null, "OnEvent", 0.5f, 1.5f);
            // The last scene strikes four times; the fourth ends it.
            var last = room.GetComponent<Gym_Q03>();
            ClipEvents(SceneBuilder.Get<Animator>(last, "lastanima"), "アニメーション開始", last, "LastAnimaFinish", 1f, 2f, 3f, 4f);
            foreach (var lockname in new[] { "靴箱1の鍵", "倉庫の鍵" })
                for (int i = 0; i < 4; i++) SceneBuilder.Fill(up.Find(lockname + "/" + i).gameObject.AddComponent<ButtonLabel>());
            SceneBuilder.Get<Transform>(up.GetComponent<UpScreenManager>(), "frame").gameObject.AddComponent<SpriteRenderer>();
            Hide(room, "窓/お守り", "窓/ボール", "体育館/体育館B/ボール(背景)", "靴箱1/開", "靴箱2/開");
        }
    
        public static void BuildStage06()
        {
            var room = Stage<Infirmary>("Infirmary",
                new[] { "保健室:保健室A,保健室B", "保健室イベント:イベント背景", "保健室最後イベント:イベント用背景" },
                new[]
                {
                    "洗面台:人形パーツ(アイテム)", "ベッド俯瞰:櫛,枕,シーツ(人形無し),シーツ(人形有り)", "ベッド仰視:棚の鍵", "体重計", "ドア", "ロッカー:閉,開",
                    "棚:棚の鍵,人形,左扉,右扉,救急箱(閉),救急箱(開),包帯", "机", "人形後ろ:櫛,髪(ボサボサ),髪(サラサラ),髪判定",
                    "人形(アイテム):人形の足,人形の手,メモ", "櫛(アイテム)", "棚の鍵(アイテム)", "人形", "メモ(アイテム):閉,開", "包帯(アイテム):糸,ゲット判定",
                    "針(アイテム):針の糸", "ロッカーの鍵:0,1,2", "糸(アイテム)", "人形パーツ(アイテム)"
                },
                new Dictionary<string, int> { { "labelsprites", 10 }, { "hidepoints", 3 }, { "hidepoint_ghosts", 3 }, { "timers", 3 } },
                new[] { "Labellock@ロッカーの鍵" });
            foreach (var q in new[] { typeof(Infirmary_Q01), typeof(Infirmary_Q02), typeof(Infirmary_Q03) }) SceneBuilder.Fill(room.gameObject.AddComponent(q));
            var heart = room.heartanima;
            SceneBuilder.Set(heart, "manager", room);
            SceneBuilder.Set(heart, "timers", new List<int> { 5, 5, 5 });
            // The heart beats as its first two stages start; its animator sits on the heart itself.
            var beat = heart.gameObject.AddComponent<Animator>();
            SceneBuilder.Set(heart, "self", beat);
            foreach (var stage in new[] { "アニメーション1", "アニメーション2" }) ClipEvents(beat, stage, heart, "OnSound", 0f);
            ClipEvents(SceneBuilder.Get<Animation>(room, "ghsotflash"), null, room, "GhostFlashFinish", 1f);
            foreach (var ghost in SceneBuilder.Get<List<Animation>>(room, "hidepoint_ghosts")) ClipEvents(ghost, null, room, "HideGhostAnimaFinish", 3f);
            // The locker opens, the ghost shows in the mirror, then it strikes the locker.
            var q02 = room.GetComponent<Infirmary_Q02>();
            ClipEvents(SceneBuilder.Get<Animation>(q02, "animaevent"), null, q02, "AnimaEventFinsh", 1f, 3f, 5f);
            var q03 = room.GetComponent<Infirmary_Q03>();
            ClipEvents(SceneBuilder.Get<Animation>(q03, "lastanima"), null, q03, "AnimaFinish", 2f);
            var up = room.GetComponentInChildren<UpScreenManager>(true).transform;
            up.Find("包帯(アイテム)/ゲット判定").position = new Vector3(-2f, 0f, 0f);
            Hide(room, "ロッカー/開", "棚/救急箱(開)", "メモ(アイテム)/開", "人形後ろ/櫛", "ベッド俯瞰/シーツ(人形有り)");
            foreach (var t in new[] { "人形(アイテム)/人形の足", "人形(アイテム)/人形の手", "針(アイテム)/針の糸" }) up.Find(t).GetComponent<SpriteRenderer>().enabled = false;
            for (int i = 0; i < 3; i++) SceneBuilder.Fill(up.Find("ロッカーの鍵/" + i).gameObject.AddComponent<ButtonLabel>());
        }
    
        public static void BuildStage07()
        {
            var papers = new List<string>();
            foreach (var ending in new[] { "バッド_", "ノーマル_", "トゥルー_" })
                for (int i = 0; i < 4; i++) papers.Add(ending + i.ToString("d2"));
            var room = Stage<LastRoom>("LastRoom",
                new[] { "廊下:廊下", "教室:教室A,教室B", "理科室:理科室A", "窓:窓" },
                new[]
                {
                    "机B:机Bのノート", "紙(入力):GUI00,GUI01,GUI02,GUI03", "ドア", "机A", "紙:" + string.Join(",", papers), "塩(アイテム)",
                    "全ノート(アイテム)", "全ノート血無し(アイテム)", "青ノート(アイテム):血糊", "緑ノート(アイテム):血糊", "ピンクノート(アイテム):血糊",
                    "赤ノート(アイテム):血糊"
                },
                new Dictionary<string, int> { { "windowdoors", 2 }, { "tween_groups", 1 } });
            room.gameObject.AddComponent<Last_ScienceRoom>();
            var up = room.GetComponentInChildren<UpScreenManager>(true).transform;
            // Each slot's text box sits in its input panel, shown one at a time.
            for (int i = 0; i < 4; i++) Touchable<UIInput>(up.Find("紙(入力)/GUI0" + i), "0" + i);
            foreach (var input in up.GetComponentsInChildren<UIInput>(true))
                input.onSubmit.Add(new EventDelegate(input.gameObject.AddComponent<AddEventSystem>().OnEvent));
            Hide(room, "紙(入力)/GUI00", "紙(入力)/GUI01", "紙(入力)/GUI02", "紙(入力)/GUI03");
            foreach (var paper in papers) Hide(room, "紙/" + paper);
            SceneBuilder.Get<List<GameObject>>(room, "windowdoors")[0].SetActive(true);
        }
    }
}
