using System;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// One close-up screen, named by its tag. Its show events run each time it is opened with Show.
    /// </summary>
    public class UpObj : MonoBehaviour
    {
        private Action showevent;
        private Action closeevent;

        public string Tag
        {
            get { return name; }
        }

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public void AddShowEvent(Action a)
        {
            showevent += a;
        }

        public void AddCloseEvent(Action a)
        {
            closeevent += a;
        }

        public void ShowEvent()
        {
            if (showevent != null)
            {
                showevent();
            }
        }

        public void CloseEvent()
        {
            if (closeevent != null)
            {
                closeevent();
            }
        }
    }
}
