/*
 * Wraps a memo page's body visibility, title, body text and checklist targets as properties over
 * serialized widgets, so the memo controller can fill pages without checking what is wired.
 * Getters fall back to false or "None" when a widget is unassigned, and setters then do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class MemoContentBase : MonoBehaviour
    {
        [SerializeField]
        private GameObject body;
        [SerializeField]
        protected UILabel title;
        [SerializeField]
        protected UILabel content;
        [SerializeField]
        protected List<UIMemoTarget> tagets;

        public bool IsActive
        {
            get { return body != null && body.activeSelf; }
            set { if (body != null) { body.SetActive(value); } }
        }

        public string TitleText
        {
            get { return title != null ? title.text : "None"; }
            set { if (title != null) { title.text = value; } }
        }

        public string ContentText
        {
            get { return content != null ? content.text : "None"; }
            set { if (content != null) { content.text = value; } }
        }

        /// <summary>
        /// ToArray builds a new array on every access, so a loop that reads this property in its
        /// condition and body allocates each time.
        /// </summary>
        public UIMemoTarget[] GetTargets { get { return tagets.ToArray(); } }
    }
}
