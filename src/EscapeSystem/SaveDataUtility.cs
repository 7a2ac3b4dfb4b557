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
