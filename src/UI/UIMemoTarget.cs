/*
 * One checklist line on a memo page. Text wraps the label and IsCheck the check mark's visibility,
 * returning "None" or false when those widgets are unassigned.
 */
using UnityEngine;

namespace UI
{
    public class UIMemoTarget : MonoBehaviour
    {
        [SerializeField]
        private UILabel label;
        [SerializeField]
        private GameObject check;

        public string Text
        {
            get { return label != null ? label.text : "None"; }
            set { if (label != null) { label.text = value; } }
        }

        public bool IsCheck
        {
            get { return check != null && check.activeSelf; }
            set { if (check != null) { check.SetActive(value); } }
        }
    }
}
