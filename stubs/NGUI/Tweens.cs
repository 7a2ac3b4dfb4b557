// Stand-in for NGUI's tweens and event delegates: a tween runs on the frame clock from 'from' to 'to' and then runs its finished events.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public void Execute() { callback?.Invoke(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray()) d.Execute();
    }

    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        Add(list, callback);
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float factor;
    private float direction = 1f;
    private float elapsedDelay;

    public float tweenFactor { get { return factor; } set { factor = Mathf.Clamp01(value); Sample(factor); } }

    protected abstract void OnUpdate(float factor);

    private void Sample(float f) { OnUpdate(f); }

    /// <summary>Runs each frame while enabled: moves the factor, and at the end stops and runs onFinished.</summary>
    private void Update()
    {
        if (elapsedDelay < delay) { elapsedDelay += Time.deltaTime; return; }
        // Steps on Time.deltaTime, so a time scale of zero freezes the tween here, while NGUI's
        // tweens ignore the time scale by default.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor = Mathf.Clamp01(factor + step * direction);
        Sample(factor);
        // Always plays once here; the stub has no loop or ping-pong style, unlike NGUI's
        // UITweener, which can repeat.
        if ((direction > 0f && factor >= 1f) || (direction < 0f && factor <= 0f))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        elapsedDelay = 0f;
        if ((forward && factor >= 1f) || (!forward && factor <= 0f)) factor = forward ? 0f : 1f;
        enabled = true;
        Sample(factor);
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        factor = direction > 0f ? 0f : 1f;
        elapsedDelay = 0f;
        Sample(factor);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Transform cachedTransform { get { return transform; } }

    protected override void OnUpdate(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.tweenFactor = 0f;
        tween.PlayForward();
        return tween;
    }
}

/// <summary>Fades the widget or sprite renderer on its own object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            var w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            var r = GetComponent<SpriteRenderer>();
            return r != null ? r.color.a : 1f;
        }
        set
        {
            var w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
            var r = GetComponent<SpriteRenderer>();
            if (r != null) { var c = r.color; c.a = value; r.color = c; }
        }
    }

    protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}
