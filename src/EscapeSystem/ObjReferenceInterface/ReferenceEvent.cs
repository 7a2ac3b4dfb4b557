/*
 * Base component holding a protected game manager, public Show and Close callbacks, and a flag for
 * shown text.
 */
using EscapeSystem.ObjReferenceInterface.Event;
using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
    public class ReferenceEvent : MonoBehaviour
    {
        protected BaseGameManager manager;

        public Show OnShow;
        public Close OnClose;
        protected bool istextshow = false;
    }
}
