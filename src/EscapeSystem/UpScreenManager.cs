using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// The close-ups ("up screens"): each is an UpObj child named by its tag. Opened close-ups
    /// stack; the top one is shown.
    /// </summary>
    public class UpScreenManager : MonoBehaviour
    {
        [SerializeField]
        private Transform frame;

        private BaseGameManager manager;
        private readonly Dictionary<string, UpObj> upobjs = new Dictionary<string, UpObj>();
        private readonly List<UpObj> opened = new List<UpObj>();

        public Action OnShow;
        public Action OnAllClose;
        public Action<string> OnUpShowEvent;

        /// <summary>
        /// The close-up frame (its bounds clamp drags; the phone lights sit under it).
        /// </summary>
        public Transform Frame
        {
            get { return frame != null ? frame : transform; }
        }

        public bool IsUp
        {
            get { return opened.Count > 0; }
        }

        /// <summary>
        /// Close-up touches are blocked.
        /// </summary>
        public bool IsColl { get; set; }

        public bool IsCollLock
        {
            set { IsColl = value; }
        }

        /// <summary>
        /// The tag of the close-up shown, empty when none is.
        /// </summary>
        public string GetUpObjTag
        {
            get { return opened.Count > 0 ? opened[opened.Count - 1].Tag : string.Empty; }
        }

        public void Init(BaseGameManager m)
        {
            manager = m;
            foreach (var upobj in GetComponentsInChildren<UpObj>(true))
            {
                upobjs[upobj.Tag] = upobj;
                upobj.IsActive = false;
            }
            foreach (var save in GetComponentsInChildren<SaveDataToObj>(true))
            {
                save.Load();
            }
        }

        public UpObj GetUpObj(string upobjtag)
        {
            UpObj upobj;
            if (!upobjs.TryGetValue(upobjtag, out upobj))
            {
                Debug.LogWarning("no close-up " + upobjtag);
            }
            return upobj;
        }

        /// <summary>
        /// The object named objtag inside the close-up; an empty objtag is the close-up itself.
        /// </summary>
        private Transform Find(string upobjtag, string objtag)
        {
            var upobj = GetUpObj(upobjtag);
            if (upobj == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(objtag))
            {
                return upobj.transform;
            }
            foreach (var t in upobj.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == objtag)
                {
                    return t;
                }
            }
            Debug.LogWarning("no " + objtag + " in close-up " + upobjtag);
            return null;
        }

        public UpObjEvent GetUpObjEvent(string upobjtag, string objtag)
        {
            var t = Find(upobjtag, objtag);
            return t != null ? t.GetComponent<UpObjEvent>() : null;
        }

        public T GetUpObjComponent<T>(string upobjtag, string objtag = "")
        {
            var t = Find(upobjtag, objtag);
            return t != null ? t.GetComponent<T>() : default(T);
        }

        /// <summary>
        /// Opens the close-up and runs its show events (its flavour text).
        /// </summary>
        public void Show(string upobjtag)
        {
            var upobj = Open(upobjtag);
            if (upobj != null)
            {
                upobj.ShowEvent();
            }
        }

        /// <summary>
        /// Opens the close-up without its own show events (scripted text follows instead); the
        /// manager still hears that a close-up opened.
        /// </summary>
        public void NoEventShow(string upobjtag)
        {
            Open(upobjtag);
        }

        /// <summary>
        /// With isclose, the close-ups open are closed first; otherwise it opens over them.
        /// </summary>
        public void NoEventShow(bool isclose, string upobjtag)
        {
            if (isclose && IsUp)
            {
                AllClose(false);
            }
            Open(upobjtag);
        }

        public void NoEventShow(string upobjtag, Action a)
        {
            Open(upobjtag);
            if (a != null)
            {
                a();
            }
        }

        /// <summary>
        /// Opens an item's close-up that was just got, and selects the item.
        /// </summary>
        public void SelectShow(string upobjtag)
        {
            if (manager != null && manager.GetItem != null)
            {
                manager.GetItem.Select(upobjtag);
            }
            Open(upobjtag);
        }

        private UpObj Open(string upobjtag)
        {
            var upobj = GetUpObj(upobjtag);
            if (upobj == null)
            {
                return null;
            }
            if (opened.Count > 0)
            {
                opened[opened.Count - 1].IsActive = false;
            }
            opened.Remove(upobj);
            opened.Add(upobj);
            upobj.IsActive = true;
            if (OnShow != null)
            {
                OnShow();
            }
            if (OnUpShowEvent != null)
            {
                OnUpShowEvent(upobjtag);
            }
            return upobj;
        }

        /// <summary>
        /// Closes the close-up shown; the one under it shows again.
        /// </summary>
        public void Close()
        {
            if (opened.Count == 0)
            {
                return;
            }
            var upobj = opened[opened.Count - 1];
            opened.RemoveAt(opened.Count - 1);
            upobj.IsActive = false;
            upobj.CloseEvent();
            if (opened.Count > 0)
            {
                opened[opened.Count - 1].IsActive = true;
            }
            else if (OnAllClose != null)
            {
                OnAllClose();
            }
        }

        public void AllClose(bool b)
        {
            while (opened.Count > 1)
            {
                var upobj = opened[opened.Count - 1];
                opened.RemoveAt(opened.Count - 1);
                upobj.IsActive = false;
                upobj.CloseEvent();
            }
            Close();
        }

        /// <summary>
        /// Takes the close-ups out of the ones opened, without their close events: closing then
        /// goes past them.
        /// </summary>
        public void RemoveUpObj(params string[] upobjtags)
        {
            foreach (var upobjtag in upobjtags)
            {
                UpObj upobj;
                if (upobjs.TryGetValue(upobjtag, out upobj) && opened.Remove(upobj))
                {
                    upobj.IsActive = false;
                }
            }
            if (opened.Count > 0)
            {
                opened[opened.Count - 1].IsActive = true;
            }
        }

        public IEnumerator IDestroy()
        {
            opened.Clear();
            foreach (var upobj in upobjs.Values)
            {
                Destroy(upobj.gameObject);
            }
            upobjs.Clear();
            yield return null;
        }
    }
}
