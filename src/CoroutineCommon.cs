using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs coroutines on one runner object that lives across scenes.
/// </summary>
public static class CoroutineCommon
{
    private class Runner : MonoBehaviour
    {
    }

    private static Runner runner;
    private static readonly List<KeyValuePair<IEnumerator, Coroutine>> running = new List<KeyValuePair<IEnumerator, Coroutine>>();

    private static Runner GetRunner
    {
        get
        {
            if (runner == null)
            {
                running.Clear();
                var obj = new GameObject("CoroutineCommon");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                runner = obj.AddComponent<Runner>();
            }
            return runner;
        }
    }

    public static Coroutine Start(IEnumerator routine)
    {
        var entry = new KeyValuePair<IEnumerator, Coroutine>[1];
        var coroutine = GetRunner.StartCoroutine(IRun(routine, entry));
        entry[0] = new KeyValuePair<IEnumerator, Coroutine>(routine, coroutine);
        running.Add(entry[0]);
        return coroutine;
    }

    /// <summary>
    /// Runs the routine, then forgets it.
    /// </summary>
    private static IEnumerator IRun(IEnumerator routine, KeyValuePair<IEnumerator, Coroutine>[] entry)
    {
        yield return routine;
        running.Remove(entry[0]);
    }

    /// <summary>
    /// Stops the running coroutines made by the same iterator method as the routine given, since
    /// callers pass a freshly made enumerator.
    /// </summary>
    public static void Stop(IEnumerator routine)
    {
        if (routine == null || runner == null)
        {
            return;
        }
        foreach (var pair in running.ToArray())
        {
            if (pair.Key.GetType() == routine.GetType())
            {
                runner.StopCoroutine(pair.Value);
                running.Remove(pair);
            }
        }
    }

    public static Coroutine Wait(float seconds)
    {
        return Start(IWait(seconds, null));
    }

    public static Coroutine Wait(float seconds, Action callback)
    {
        return Start(IWait(seconds, callback));
    }

    /// <summary>
    /// Runs the callback on the next frame.
    /// </summary>
    public static Coroutine Wait(Action callback)
    {
        return Start(INextFrame(callback));
    }

    private static IEnumerator IWait(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator INextFrame(Action callback)
    {
        yield return null;
        callback();
    }
}
