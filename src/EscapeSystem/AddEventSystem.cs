using System;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// Relays an animation event or an input's submit to the handlers added by code.
    /// </summary>
    public class AddEventSystem : MonoBehaviour
    {
        private Action events;

        public void AddEvent(Action a)
        {
            events += a;
        }

        /// <summary>
        /// Called by the animation clip's event or the input's submit.
        /// </summary>
        public void OnEvent()
        {
            if (events != null)
            {
                events();
            }
        }
    }
}
