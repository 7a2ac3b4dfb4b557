/*
 * Groups one object's position tween and alpha tween so callers can set them up, play, rewind,
 * switch and hook their finish events together. The constructor takes the object from the
 * IObjEvent's transform and runs Init, which finds or adds both tweens. Every other member works
 * on those two tween fields. A TweenerType flag value picks which tweens a call touches, resolved
 * by the private Tweens helper.
 */
using System;
using UnityEngine;
using EscapeSystem;

namespace GameExtention
{
    public static class TweenObjExtention
    {
        /// <summary>
        /// Which of an object's tweens: used as flags, so one call can take both.
        /// </summary>
        [Flags]
        public enum TweenerType
        {
            /// <summary>
            /// Each member is its own bit, so Position | Alpha (3) selects both tweens.
            /// </summary>
            Position = 1,
            Alpha = 2
        }
    }

    /// <summary>
    /// The position and alpha tweens of one object, played, rewound and set up together.
    /// </summary>
    [Serializable]
    public class TweenObj
    {
        [SerializeField]
        private GameObject target;

        /// <summary>
        /// Not serialized, so these stay null until Init runs, and any member that touches a tween
        /// fails before that.
        /// </summary>
        private TweenPosition tweenpos;
        private TweenAlpha tweenalpha;

        public TweenObj(IObjEvent obj)
        {
            target = obj.GetTransform.gameObject;
            Init();
        }

        /// <summary>
        /// Finds the object's tweens, adding those it lacks (stopped).
        /// </summary>
        public void Init()
        {
            tweenpos = target.GetComponent<TweenPosition>();
            if (tweenpos == null)
            {
                tweenpos = target.AddComponent<TweenPosition>();
                // With from and to both at the current local position, an added tween that plays
                // before InitPosition leaves the object where it is.
                tweenpos.from = tweenpos.to = target.transform.localPosition;
                // Disabled so the new tween does not start on its own as soon as it is added.
                tweenpos.enabled = false;
            }
            tweenalpha = target.GetComponent<TweenAlpha>();
            if (tweenalpha == null)
            {
                tweenalpha = target.AddComponent<TweenAlpha>();
                tweenalpha.enabled = false;
            }
        }

        public GameObject CacheGameObject
        {
            get { return target; }
        }

        public SpriteRenderer GetSpriteRenderer
        {
            get { return target.GetComponent<SpriteRenderer>(); }
        }

        public bool IsActive
        {
            get { return target.activeSelf; }
            set { target.SetActive(value); }
        }

        public Vector3 LocalPosition
        {
            set { target.transform.localPosition = value; }
        }

        public Vector3 InitPos
        {
            get { return tweenpos.from; }
            set { tweenpos.from = value; }
        }

        public Vector3 TargetPos
        {
            get { return tweenpos.to; }
            set { tweenpos.to = value; }
        }

        public TweenPosition TweenPos
        {
            set { tweenpos = value; }
        }

        public void InitPosition(float duration)
        {
            tweenpos.duration = duration;
            // A factor of 0 rewinds to the start, so the next forward Play runs the whole
            // duration.
            tweenpos.tweenFactor = 0f;
        }

        public void InitPosition(float duration, Vector3 from, Vector3 to)
        {
            tweenpos.from = from;
            tweenpos.to = to;
            // The endpoints are stored before the rewind, so the restart uses the new path.
            InitPosition(duration);
        }

        public void InitAlpha(float duration, float from, float to)
        {
            tweenalpha.duration = duration;
            tweenalpha.from = from;
            tweenalpha.to = to;
            tweenalpha.tweenFactor = 0f;
        }

        public void Play(TweenObjExtention.TweenerType type, bool forward)
        {
            foreach (var tween in Tweens(type))
            {
                tween.Play(forward);
            }
        }

        public void Reset(TweenObjExtention.TweenerType type)
        {
            foreach (var tween in Tweens(type))
            {
                // Disabling stops playback, then the factor goes back to the start.
                tween.enabled = false;
                tween.tweenFactor = 0f;
            }
        }

        public void SetEnable(TweenObjExtention.TweenerType type, bool enable)
        {
            foreach (var tween in Tweens(type))
            {
                tween.enabled = enable;
            }
        }

        /// <summary>
        /// The tween's finished event; null clears it.
        /// </summary>
        public void SetFinishEvent(TweenObjExtention.TweenerType type, EventDelegate.Callback callback)
        {
            foreach (var tween in Tweens(type))
            {
                // Clearing first makes each call replace the callback instead of adding another
                // one.
                tween.onFinished.Clear();
                if (callback != null)
                {
                    tween.AddOnFinished(callback);
                }
            }
        }

        private UITweener[] Tweens(TweenObjExtention.TweenerType type)
        {
            // Example: type 3 gives both tweens, Position gives only tweenpos, and 0 gives an
            // empty array, so Play, Reset and SetEnable do nothing.
            var position = (type & TweenObjExtention.TweenerType.Position) != 0;
            var alpha = (type & TweenObjExtention.TweenerType.Alpha) != 0;
            if (position && alpha)
            {
                return new UITweener[] { tweenpos, tweenalpha };
            }
            return position ? new UITweener[] { tweenpos } : alpha ? new UITweener[] { tweenalpha } : new UITweener[0];
        }
    }
}
