/*
 * Sets a hint panel's two labels and shows or hides the panel's own object; IsShown reads that
 * active state.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The hint's text: a heading, and the text for a tag.
    /// </summary>
    public class UIHintView : MonoBehaviour
    {
        [SerializeField]
        private UILabel infolabel;

        [SerializeField]
        private UILabel textlabel;

        public bool IsShown
        {
            get { return gameObject.activeSelf; }
        }

        public string InfoLabel
        {
            set { infolabel.text = value; }
        }

        public bool IsActive
        {
            set { gameObject.SetActive(value); }
        }

        public void TextUpdate(string tag)
        {
            // Writes a fixed prefix followed by the tag, replacing any earlier text.
            textlabel.text = PublicMethod.StringBuild("ヒント ", tag);
        }
    }
}
