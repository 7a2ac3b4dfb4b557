using System.Collections.Generic;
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
        public static T Stage<T>(string name, string[] backgrounds, string[] closeups, Dictionary<string, int> counts = null) where T : BaseGameManager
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
            foreach (var entry in closeups)
            {
                var parts = entry.Split(':');
                var upobj = SceneBuilder.Child<UpObj>(up, parts[0]);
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
            SceneBuilder.Child<GhostGenerator>(manager, "GhostGenerator");
            return manager;
        }

        /// <summary>
        /// A touchable object: sprite, collider and saved state.
        /// </summary>
        public static T Touchable<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Collider2D>();
            go.AddComponent<SaveDataToObj>();
            return go.AddComponent<T>();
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
    }
}
