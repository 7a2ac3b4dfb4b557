/*
 * Fades every sprite in a list from one alpha to another over a real-time interval, then runs an
 * optional callback. Play starts the coroutine with either the inspector values or values given by
 * the caller. The coroutine sets the start alpha and switches on inactive objects, then lerps once
 * per frame from the start time. At the end it snaps to the exact target, calls SetActive(false)
 * when the target is zero or below, and invokes OnFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteGroupTweenAlpha : MonoBehaviour {

    [SerializeField]
    private float _from;
    [SerializeField]
    private float _to;
    [SerializeField]
    private float _interval;

    [SerializeField]
    private List<SpriteRenderer> tween_groups;

    public System.Action OnFinished { get; set; }

    public bool IsActive {
        get {
            return gameObject.activeSelf;
        }
        set {
            gameObject.SetActive(value);
        }
    }
   

    public void Play(){
        StartCoroutine(IPlay(_interval, _from, _to));
    }


    /// <summary>
    /// Returns the Coroutine so a caller can yield on it until the fade ends; the parameterless
    /// Play discards it.
    /// </summary>
    public Coroutine Play(float interval, float startfrom, float target){
        return StartCoroutine(IPlay(interval, startfrom, target));
    }

    private IEnumerator IPlay(float interval, float startfrom, float target) {

        //ここはRealTime
        var starttime = Time.realtimeSinceStartup;

        //現在時間ー経過時間（float）
        float diff = Time.realtimeSinceStartup - starttime;

        // The start alpha is applied before objects are switched on, so they do not appear for a
        // frame at their old alpha.
        for (int i = 0; i < tween_groups.Count; i ++) {
            tween_groups[i].SetColor(startfrom);
            if(!tween_groups[i].gameObject.activeSelf) {
                tween_groups[i].SetActive(true);
            }
        }
        

        // Elapsed time comes from realtimeSinceStartup, so the fade keeps running while
        // Time.timeScale is zero.
        while (diff <= interval) {
            for (int i = 0; i < tween_groups.Count; i ++) {
                // With interval 2, from 0 and target 1, half a second in gives t = 0.25 and alpha
                // 0.25.
                var alpha = Mathf.Lerp(startfrom, target, diff / interval);
                tween_groups[i].SetColor(alpha);
            }

            // Elapsed time is refreshed after drawing, so the first frame always uses t = 0.
            diff = Time.realtimeSinceStartup - starttime;

            yield return null;
        }

        // The last frame inside the loop can stop short of the target, so every sprite is set to
        // it exactly here.
        for (int i = 0; i < tween_groups.Count; i++) {
            tween_groups[i].SetColor(target);
            if (target <= 0f) {
                tween_groups[i].SetActive(false);
            }
        }

        if (OnFinished != null) {
            OnFinished();
        }

        yield return null;
    }
}
