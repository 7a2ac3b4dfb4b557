// Stand-in for Unity's scene management: scenes are made by builders that the start registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && SceneData.Loaded.Contains(data); } }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<(string, LoadSceneMode, AsyncOperation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        /// <summary>What Unity would load from the scene file: the builder makes the scene's objects.</summary>
        public static void Register(string name, Action builder) { builders[name] = builder; }

        public static int sceneCount { get { return SceneData.Loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(SceneData.Loaded[index]); }
        public static Scene GetActiveScene() { return new Scene(SceneData.Active); }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(SceneData.Loaded.Find(s => s.name == name));
        }

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(name, mode);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The whole load happens in the next Step's ProcessLoads, whereas Unity's asynchronous
            // load may take several frames and reports progress along the way.
            var op = new AsyncOperation { isDone = false };
            pending.Add((name, mode, op));
            return op;
        }

        internal static void Reset()
        {
            pending.Clear();
        }

        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                var (name, mode, op) = pending[0];
                pending.RemoveAt(0);
                op.isDone = true;
                if (!builders.TryGetValue(name, out var builder))
                {
                    // Only logs a plain message and still marks the operation done, whereas Unity
                    // logs an error for a scene that is not in the build.
                    Debug.Log("scene '" + name + "' is not built here");
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var s in SceneData.Loaded.ToArray())
                    {
                        foreach (var root in s.roots.ToArray()) Object.Destroy(root);
                        SceneData.Loaded.Remove(s);
                    }
                    Engine.FlushDestroyed();
                }
                var data = new SceneData(name);
                SceneData.Loaded.Add(data);
                if (mode == LoadSceneMode.Single || SceneData.Active == null) SceneData.Active = data;
                SceneData.Building = data;
                try { builder(); }
                finally { SceneData.Building = null; }
                Engine.WakeAll(data.roots.ToArray());
            }
        }
    }

    /// <summary>One loaded scene: its name and root objects.</summary>
    internal sealed class SceneData
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData Persistent = new SceneData("DontDestroyOnLoad");
        internal static SceneData Active;
        internal static SceneData Building;

        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();

        internal SceneData(string name) { this.name = name; }

        internal static void Reset()
        {
            Loaded.Clear();
            Persistent = new SceneData("DontDestroyOnLoad");
            Active = null;
            Building = null;
            SceneManager.Reset();
        }

        internal static void Move(GameObject root, SceneData to)
        {
            if (root.owner == to) return;
            root.owner?.roots.Remove(root);
            root.owner = to;
            to.roots.Add(root);
        }

        /// <summary>The root objects of the loaded scenes, then (when asked) those kept across loads.</summary>
        internal static IEnumerable<GameObject> AllRoots(bool withPersistent = true)
        {
            foreach (var s in Loaded.ToArray())
                foreach (var r in s.roots.ToArray()) yield return r;
            if (withPersistent)
                foreach (var r in Persistent.roots.ToArray()) yield return r;
        }
    }
}
