using UnityEngine;

namespace UI
{
    /// <summary>
    /// The hint app of the phone menu.
    /// </summary>
    public class UIHint : MonoBehaviour
    {
        [SerializeField]
        private UIHintView view;

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set
            {
                gameObject.SetActive(value);
                if (value && view != null)
                {
                    view.IsActive = true;
                    view.TextUpdate(SceneMerge.GetActiveSceneName());
                }
            }
        }

        /// <summary>
        /// Closes one layer: the open view first, then the app.
        /// </summary>
        public void Close()
        {
            if (view != null && view.IsShown)
            {
                view.IsActive = false;
            }
            IsActive = false;
        }
    }
}
