using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The hint button: a tap opens or closes the hint panel, then runs its event.
    /// </summary>
    public class UIHintButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject panel;

        private Action buttonevent;

        public bool IsActive
        {
            get { return panel != null && panel.activeSelf; }
        }

        public void SetButtonEvent(Action a)
        {
            buttonevent = a;
        }

        public void OnButton()
        {
            if (panel != null)
            {
                panel.SetActive(!panel.activeSelf);
            }
            if (buttonevent != null)
            {
                buttonevent();
            }
        }
    }
}
