// Stand-in for the Audio Toolkit (AudioController, AudioObject, SingletonMonoBehaviour): nothing is heard; a play prints its id and lasts a set time.
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get { return FindObjectOfType<T>(); } }
}

public class AudioObject : MonoBehaviour
{
    public const float ClipLength = 1f;

    public float clipLength { get { return ClipLength; } }
}

/// <summary>Plays by id: prints it, and keeps what plays and the music (category volumes change nothing that is heard here).</summary>
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    private static readonly Dictionary<string, float> playing = new Dictionary<string, float>();

    public static string music { get; private set; }

    public static AudioObject Play(string audioID)
    {
        System.Console.WriteLine("sound: " + audioID);
        return Started(audioID);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        music = audioID;
        System.Console.WriteLine("music: " + audioID);
        return Started(audioID);
    }

    private static AudioObject Started(string audioID)
    {
        var controller = Instance;
        if (controller == null) return null;
        playing[audioID] = Time.time + AudioObject.ClipLength;
        var t = controller.transform.Find(audioID);
        if (t == null)
        {
            t = new GameObject(audioID).transform;
            t.parent = controller.transform;
            t.gameObject.AddComponent<AudioObject>();
        }
        return t.GetComponent<AudioObject>();
    }

    public static bool IsPlaying(string audioID)
    {
        return playing.TryGetValue(audioID, out float until) && Time.time < until;
    }

    public static bool Stop(string audioID) { return playing.Remove(audioID); }
    public static bool Stop(string audioID, float fadeOutLength) { return Stop(audioID); }

    public static bool StopMusic(float fadeOut)
    {
        if (music == null) return false;
        Stop(music);
        music = null;
        return true;
    }

    public static void SetCategoryVolume(string name, float volume) { }
}
