using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// One run of the game: the engine with every scene builder registered, the objects that live
    /// across scenes, and the commands a player types.
    /// </summary>
    public class Game
    {
        public bool HasQuit { get; private set; }

        public Game(string scene = "Home")
        {
            Engine.Reset();
            // A seed makes the game's chances repeat, run after run.
            if (int.TryParse(Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out int seed)) UnityEngine.Random.InitState(seed);
            Scenes.Register();
            var audio = new GameObject("AudioController");
            audio.AddComponent<AudioController>();
            var ads = new GameObject("Ads");
            ads.AddComponent<AdManager>();
            ads.AddComponent<AdInterstitial>();
            ads.AddComponent<GameAd>();
            UnityEngine.Object.DontDestroyOnLoad(audio);
            UnityEngine.Object.DontDestroyOnLoad(ads);
            SceneManager.LoadScene(scene);
            Engine.Run(2f);
        }

        /// <summary>
        /// Runs one command: tap, wait, show, type, slide, tilt, touch, release, pause, resume or quit.
        /// </summary>
        public void Execute(string line)
        {
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("cannot read: " + line.Trim());
            }
        }

        private void Run(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            switch (words[0])
            {
                case "tap":
                    if (words.Length < 2) { Console.WriteLine("usage: tap Type.Method [args]"); return; }
                    Tap(words[1], words.Skip(2).ToArray());
                    Engine.Run(0.1f);
                    break;
                case "wait":
                    Engine.Run(words.Length > 1 ? Number(words[1]) : 1f);
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "tilt":
                    Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                    Engine.Run(0.1f);
                    break;
                case "type":
                    var input = Find("UIInput") as UIInput;
                    if (input == null) { Console.WriteLine("no text box is shown"); return; }
                    input.value = line.Trim().Substring(4).Trim();
                    break;
                case "slide":
                    var slider = UnityEngine.Object.FindObjectsOfType<UISlider>().FirstOrDefault(sl => sl.name == words[1]);
                    if (slider == null) { Console.WriteLine("no slider " + words[1] + " is shown"); return; }
                    slider.value = Number(words[2]);
                    Engine.Run(0.1f);
                    break;
                case "touch":
                    Input.SetTouch(new Vector2(Number(words[1]), Number(words[2])));
                    Engine.Run(0.1f);
                    break;
                case "release":
                    Input.SetTouch(null);
                    Engine.Run(0.1f);
                    break;
                case "pause":
                case "resume":
                    Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                    Engine.Run(0.1f);
                    break;
                case "quit":
                    Engine.Quit();
                    HasQuit = true;
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0] + " (tap, wait, show, type, slide, tilt, touch, release, pause, resume, quit)");
                    break;
            }
        }

        private static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Calls a public method on the active component of the type, as a button or an event in the
        /// scene would.
        /// </summary>
        public void Tap(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0) { Console.WriteLine("usage: tap Type.Method [args]"); return; }
            string typename = target.Substring(0, dot), methodname = target.Substring(dot + 1);
            var component = Find(typename);
            if (component == null) { Console.WriteLine("no active " + typename + " here"); return; }
            var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodname && m.GetParameters().Length == args.Length);
            if (method == null) { Console.WriteLine(typename + " has no " + methodname + " taking " + args.Length + " arguments"); return; }
            // An animation's event comes from its clip as the clip plays, not from a touch.
            if (UnityEngine.Object.FindObjectsOfType<ClipPlayer>(true).Any(a => a.Raises(component, methodname))) { Console.WriteLine(target + " is raised by its animation as it plays, not by a touch"); return; }
            var parameters = method.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert(args[i], parameters[i].ParameterType);
                // A touch does not reach an object that is hidden or whose collider is off.
                if (values[i] is Component hidden && !hidden.gameObject.activeInHierarchy) { Console.WriteLine(args[i] + " is not shown"); return; }
                var coll = (values[i] as Component)?.GetComponent<Collider2D>();
                if (coll != null && !coll.enabled) { Console.WriteLine(args[i] + " is not touchable now"); return; }
            }
            try
            {
                method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static object Convert(string arg, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                var found = UnityEngine.Object.FindObjectsOfType<Transform>(true).FirstOrDefault(t => t.name == arg);
                if (found == null) return null;
                if (type == typeof(GameObject)) return found.gameObject;
                return found.gameObject.GetComponentsInChildren<Component>(true).FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject == found.gameObject);
            }
            if (type.IsEnum) return Enum.Parse(type, arg);
            if (type == typeof(string)) return arg;
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The active component whose type has this name, in the loaded scenes or those kept across them.
        /// </summary>
        public static Component Find(string typename)
        {
            return UnityEngine.Object.FindObjectsOfType<Component>()
                .FirstOrDefault(c => c.GetType().Name == typename && (!(c is Behaviour b) || b.enabled));
        }

        /// <summary>
        /// The panel is shown and not faded out.
        /// </summary>
        private static bool Visible(GameObject panel)
        {
            if (panel == null || !panel.activeInHierarchy) return false;
            for (var t = panel.transform; t != null; t = t.parent)
            {
                var widget = t.GetComponent<UIWidget>();
                if (widget != null && widget.alpha <= 0f) return false;
            }
            return true;
        }

        /// <summary>
        /// What a player would see: the scenes, the fade, the open panels and the visible labels.
        /// </summary>
        public string Show()
        {
            var text = new System.Text.StringBuilder();
            var names = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++) names.Add(SceneManager.GetSceneAt(i).name);
            text.AppendLine("scene: " + string.Join(", ", names));
            if (CameraFade.IsActive || CameraFade.GetAlpha > 0.5f)
            {
                text.AppendLine("screen: " + (CameraFade.GetAlpha > 0.5f ? "covered" : "fading"));
            }
            var shown = SceneBuilder.Panels.Where(Visible).Select(p => p.name).ToList();
            if (shown.Count > 0) text.AppendLine("shown: " + string.Join(", ", shown));
            var up = UnityEngine.Object.FindObjectOfType<EscapeSystem.UpScreenManager>();
            if (up != null && up.IsUp) text.AppendLine("close-up: " + up.GetUpObjTag);
            var items = UnityEngine.Object.FindObjectOfType<EscapeSystem.ItemManager>();
            if (items != null && items.GetItems.Count > 0)
            {
                text.AppendLine("items: " + string.Join(", ", items.GetItems.Select(i => i == items.Selected ? "[" + i + "]" : i)));
            }
            var heart = UnityEngine.Object.FindObjectOfType<HeartEffect>();
            if (heart != null && heart.IsEnable) text.AppendLine("heartbeat: the ghost is coming, hide");
            var photos = UnityEngine.Object.FindObjectsOfType<UI.UISSThumbnaill>();
            if (photos.Length > 0) text.AppendLine("screenshots: " + string.Join(", ", photos.Select(p => p.name)));
            var window = UnityEngine.Object.FindObjectOfType<UI.UITextWindow>();
            if (window != null && window.GetText != string.Empty) text.AppendLine("text: " + window.GetText);
            foreach (var input in UnityEngine.Object.FindObjectsOfType<UIInput>())
            {
                if (!string.IsNullOrEmpty(input.value)) text.AppendLine(input.name + ": " + input.value);
            }
            foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            {
                bool inwindow = window != null && label.transform.parent == window.transform;
                if (!inwindow && !string.IsNullOrEmpty(label.text) && label.enabled && label.alpha > 0f) text.AppendLine(label.name + ": " + label.text);
            }
            return text.ToString();
        }
    }
}
