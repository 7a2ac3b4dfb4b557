using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The game's lines: for each level (room) and call tag, the lines shown one at a time. Code
    /// hooks an action or a coroutine to the start or end of a line before the lines are shown.
    /// </summary>
    public class TextDataAsset : ScriptableObject
    {
        /// <summary>
        /// What runs at the start or end of a line.
        /// </summary>
        public class Hook
        {
            public Action action;
            public IEnumerator ienumerator;
        }

        public class DataObj
        {
            public string text;
            public Hook start = new Hook();
            public Hook end = new Hook();
        }

        public class TextData
        {
            public List<DataObj> dataobjs = new List<DataObj>();
        }

        private Dictionary<string, Dictionary<string, List<string>>> lines = new Dictionary<string, Dictionary<string, List<string>>>();
        private readonly Dictionary<string, TextData> cache = new Dictionary<string, TextData>();

        /// <summary>
        /// Reads the lines from JSON: { level: { call tag: [ line, ... ] } }.
        /// </summary>
        public static TextDataAsset FromJson(string json)
        {
            var asset = new TextDataAsset();
            asset.lines = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, List<string>>>>(json);
            return asset;
        }

        /// <summary>
        /// The lines of (level, call); the same object each time, so hooks set on it hold when the
        /// lines are shown. Null when there are none.
        /// </summary>
        public TextData GetTextData(string leveltag, string calltag)
        {
            string key = leveltag + "/" + calltag;
            TextData data;
            if (cache.TryGetValue(key, out data))
            {
                return data;
            }
            Dictionary<string, List<string>> level;
            List<string> texts;
            if (!lines.TryGetValue(leveltag, out level) || !level.TryGetValue(calltag, out texts))
            {
                Debug.LogWarning("no lines for " + key);
                return null;
            }
            data = new TextData();
            texts.ForEach(text => data.dataobjs.Add(new DataObj { text = text }));
            cache[key] = data;
            return data;
        }
    }
}
