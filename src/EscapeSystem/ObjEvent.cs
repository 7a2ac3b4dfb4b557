/*
 * Gives touchable objects one shape: each touch method runs the handlers in its own list, and
 * IsButtonDown and IsButtonUp only tell whether any handler is listed. Setting touch or drawing
 * goes through the object's SaveDataToObj, which is added when missing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// A touchable object: its touch events run the handlers the scene gives it, and it is shown,
    /// hidden or made untouchable as a whole.
    /// </summary>
    public abstract class ObjEvent : MonoBehaviour, IObjEvent
    {
        [SerializeField]
        private ObjType objtype = ObjType.Normal;

        /// <summary>
        /// One list per touch phase; the matching Button method below hands its list to
        /// EventDelegate.Execute.
        /// </summary>
        public List<EventDelegate> ondown = new List<EventDelegate>();
        public List<EventDelegate> onup = new List<EventDelegate>();
        public List<EventDelegate> onmove = new List<EventDelegate>();
        public List<EventDelegate> onmoved = new List<EventDelegate>();
        public List<EventDelegate> onstay = new List<EventDelegate>();

        public Transform GetTransform
        {
            get { return transform; }
        }

        public SaveDataToObj GetSaveData
        {
            get
            {
                // Reading this property can add a component, so setting IsColl or IsRender even
                // once leaves the object with a SaveDataToObj.
                var save = GetComponent<SaveDataToObj>();
                return save != null ? save : gameObject.AddComponent<SaveDataToObj>();
            }
        }

        public bool IsActive
        {
            // Uses activeSelf, so an object under a hidden parent still reads as active.
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public bool IsButtonDown
        {
            // True as soon as one handler is listed, whatever that handler does.
            get { return ondown.Count > 0; }
        }

        public bool IsButtonUp
        {
            get { return onup.Count > 0; }
        }

        public bool IsColl
        {
            // Goes to the save component's IsColl2D rather than to this object.
            set { GetSaveData.IsColl2D = value; }
        }

        public bool IsRender
        {
            set { GetSaveData.IsRenderer = value; }
        }

        public ObjType type
        {
            get { return objtype; }
        }

        public string Name
        {
            get { return name; }
        }

        public Transform Parent
        {
            get { return transform.parent; }
        }

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 LocalPosition
        {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }

        public Quaternion LocalRotation
        {
            get { return transform.localRotation; }
            set { transform.localRotation = value; }
        }

        public T GetObjComponent<T>()
        {
            return GetComponent<T>();
        }

        public void ButtonDown()
        {
            EventDelegate.Execute(ondown);
        }

        public void ButtonUp()
        {
            EventDelegate.Execute(onup);
        }

        public void ButtonMove()
        {
            EventDelegate.Execute(onmove);
        }

        public void ButtonMoved()
        {
            EventDelegate.Execute(onmoved);
        }

        public void ButtonStay()
        {
            EventDelegate.Execute(onstay);
        }
    }
}
