/*
 * Types out a label's text over time in a coroutine, then runs the onFinished events. A separate
 * fade coroutine, started by other code, lowers the label's alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Reveals a label's text a letter at a time, then runs its finished events.
    /// </summary>
    public class UILabelTypewriter : MonoBehaviour
    {
        [SerializeField]
        private UILabel label;

        [SerializeField]
        private float charspersecond = 10f;

        public List<EventDelegate> onFinished = new List<EventDelegate>();

        private string fulltext;

        public void Play()
        {
            gameObject.SetActive(true);
            // Only the first Play reads the label, so later plays retype that first text.
            if (fulltext == null)
            {
                fulltext = label.text;
            }
            StartCoroutine(IPlay());
        }

        private IEnumerator IPlay()
        {
            label.alpha = 1f;
            // Example: at 10 letters a second and 60 frames a second, shown grows by about 0.17
            // each frame, so a 25-letter text takes 2.5 seconds. An empty text skips straight to
            // the events.
            for (float shown = 0f; shown < fulltext.Length; shown += charspersecond * Time.deltaTime)
            {
                label.text = fulltext.Substring(0, (int)shown);
                yield return null;
            }
            label.text = fulltext;
            EventDelegate.Execute(onFinished);
        }

        /// <summary>
        /// Fades the text out over the time given.
        /// </summary>
        public IEnumerator IFadeout(float time)
        {
            for (float t = 0f; t < time; t += Time.deltaTime)
            {
                label.alpha = 1f - t / time;
                yield return null;
            }
            label.alpha = 0f;
        }
    }
}
