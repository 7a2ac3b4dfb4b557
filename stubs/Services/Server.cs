// Stand-in for the log and share server client (ActTransmission.PostData, DataTransmission, ServerExamination): posts to the setting GAME_SERVER_URL.
using System;
using System.Collections;
using UnityEngine;

public static class ServerExamination
{
    /// <summary>The server's address: the setting GAME_SERVER_URL, default on this machine.</summary>
    public static string BaseURL
    {
        get
        {
            var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8080/";
            return url.EndsWith("/") ? url : url + "/";
        }
    }
}

namespace ActTransmission
{
    public class PostData
    {
        public readonly string key;
        public readonly string value;

        public PostData(string key, string value) { this.key = key; this.value = value; }
        public PostData(string key, int value) : this(key, value.ToString()) { }
    }

    public static class DataTransmission
    {
        /// <summary>Sends one key and value to the log server; a send that finds no server is logged and the game goes on.</summary>
        public static IEnumerator LogToServer(bool flag, PostData data)
        {
            var form = new WWWForm();
            form.AddField(data.key, data.value);
            using (var www = new WWW(ServerExamination.BaseURL + "log.php", form))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error)) Debug.Log("log server: " + data.key + "=" + data.value + " not sent (" + www.error + ")");
                else Debug.Log("log server: " + data.key + "=" + data.value + " sent");
            }
        }
    }
}

// The studio's API definitions: the namespace is imported, nothing of it is called.
namespace GameAPIDefine
{
    public static class APIDefine
    {
    }
}
