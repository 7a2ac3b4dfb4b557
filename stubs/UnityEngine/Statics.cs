// Stand-in for Unity's static services: PlayerPrefs in a file, Application, Debug, Input, physics queries, WWW and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Kept in playerprefs.json in the save folder: read at first use, written on Save() and on quit.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return prefs;
            }
        }

        internal static void Reset() { prefs = null; }

        private static void Set(string key, object value) { Prefs[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static int GetInt(string key, int def = 0)
        {
            return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : def;
        }

        public static float GetFloat(string key, float def = 0f)
        {
            return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : def;
        }

        public static string GetString(string key, string def = "")
        {
            return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def;
        }

        public static void Save()
        {
            if (prefs == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    public static class Application
    {
        /// <summary>The save folder: the setting GAME_SAVE_DIR, default save/ under the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, unlike Unity, which opens it in the browser.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("exception: " + e); }
    }

    /// <summary>No mouse reaches the game here: the start delivers taps, a held finger (SetTouch) and the tilt instead.</summary>
    public static class Input
    {
        private static Touch[] held = new Touch[0];

        public static Vector3 acceleration { get; set; }
        /// <summary>On a phone, where the first finger is held.</summary>
        public static Vector3 mousePosition { get { return held.Length > 0 ? (Vector3)held[0].position : Vector3.zero; } }
        public static Touch[] touches { get { return held; } }
        public static Touch GetTouch(int index) { return held[index]; }

        /// <summary>A finger held (dragged) at the screen point; none to lift it.</summary>
        public static void SetTouch(Vector2? position)
        {
            held = position.HasValue ? new[] { new Touch { phase = TouchPhase.Moved, position = position.Value } } : new Touch[0];
        }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // Never reports a hit in this stub, unlike Unity, which tests the ray against the
            // scene's colliders.
            hit = new RaycastHit();
            return false;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Finds no collider and hits nothing in this stub, unlike Unity, which queries the 2D
        /// colliders in the scene.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) { return null; }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed height in this stub, unlike Unity, which reports the screen's real pixel height.
        /// </summary>
        public static int height { get { return 1136; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which reports whether the device can vibrate.
        /// </summary>
        public static bool supportsVibration { get { return true; } }
        /// <summary>The device's battery, 0 to 1: full unless a test sets it.</summary>
        public static float batteryLevel { get; set; } = 1f;
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("vibrate"); }
    }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing in this stub, unlike Unity, which frees assets that are no longer used.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public sealed class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
    }

    /// <summary>A form post over HTTP; the coroutine that yields it waits until it is answered or fails.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly Task<string> request;

        public WWW(string url, WWWForm form)
        {
            request = Post(url, form);
        }

        private static async Task<string> Post(string url, WWWForm form)
        {
            var response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return request.IsFaulted ? request.Exception.GetBaseException().Message : null; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; } }
        /// <summary>The frame clock is the player's, not the wall's: a frame waits for the answer (at most the time-out).</summary>
        public override bool keepWaiting { get { try { request.Wait(client.Timeout); } catch (AggregateException) { } return !isDone; } }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Drops min and max here, unlike Unity, whose attribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
