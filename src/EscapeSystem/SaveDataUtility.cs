using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// The game's save: sections of keys and values, kept in savedata.json in the save folder.
    /// Load reads it, Flush writes it.
    /// </summary>
    public class SaveDataUtility
    {
        private static Dictionary<string, Dictionary<string, string>> data = new Dictionary<string, Dictionary<string, string>>();

        protected SaveDataUtility()
        {
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "savedata.json"); }
        }

        /// <summary>
        /// A save exists.
        /// </summary>
        public static bool IsSaveData
        {
            get { return File.Exists(FilePath); }
        }

        public static void Load()
        {
            data = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath))
                : new Dictionary<string, Dictionary<string, string>>();
        }

        public static void Flush()
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, options));
        }

        /// <summary>
        /// The section of the single-key forms: the active stage's ("StageNN").
        /// </summary>
        private static string ActiveSection
        {
            get { return SceneMerge.GetActiveSceneName(); }
        }

        private static string Get(string section, string key)
        {
            Dictionary<string, string> values;
            string value;
            return data.TryGetValue(section, out values) && values.TryGetValue(key, out value) ? value : null;
        }

        private static void Set(string section, string key, string value)
        {
            Dictionary<string, string> values;
            if (!data.TryGetValue(section, out values))
            {
                values = new Dictionary<string, string>();
                data[section] = values;
            }
            values[key] = value;
        }

        public static bool HasKey(string section, string key)
        {
            return Get(section, key) != null;
        }

        public static bool GetBool(string key, bool def = false)
        {
            return GetBool(ActiveSection, key, def);
        }

        public static bool GetBool(string section, string key, bool def = false)
        {
            bool value;
            return bool.TryParse(Get(section, key), out value) ? value : def;
        }

        public static void SetBool(string key, bool value = true)
        {
            SetBool(ActiveSection, key, value);
        }

        public static void SetBool(string section, string key, bool value)
        {
            Set(section, key, value.ToString());
        }

        public static int GetInt(string key, int def)
        {
            int value;
            return int.TryParse(Get(ActiveSection, key), out value) ? value : def;
        }

        public static void SetInt(string key, int value)
        {
            Set(ActiveSection, key, value.ToString());
        }

        /// <summary>
        /// The single-key strings (the free memo) are one for every stage: they are kept in the
        /// game-wide "Stage" section, wiped with the whole save.
        /// </summary>
        public static string GetString(string key, string def)
        {
            return GetString("Stage", key, def);
        }

        public static string GetString(string section, string key, string def)
        {
            return Get(section, key) ?? def;
        }

        public static void SetString(string key, string value)
        {
            SetString("Stage", key, value);
        }

        public static void SetString(string section, string key, string value)
        {
            Set(section, key, value);
        }

        /// <summary>
        /// Wipes the sections given, and writes the save.
        /// </summary>
        public static void InitData(string[] sections)
        {
            foreach (var section in sections)
            {
                data.Remove(section);
            }
            Flush();
        }

        /// <summary>
        /// Wipes the whole save.
        /// </summary>
        public static void InitData()
        {
            data = new Dictionary<string, Dictionary<string, string>>();
            File.Delete(FilePath);
        }
    }
}

namespace Seven.EscapeSystem
{
    /// <summary>
    /// The same save, as the files that import Seven.EscapeSystem reach it.
    /// </summary>
    public class SaveDataUtility : global::EscapeSystem.SaveDataUtility
    {
        private SaveDataUtility()
        {
        }
    }
}
