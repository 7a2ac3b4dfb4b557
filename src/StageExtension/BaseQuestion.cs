/*
 * Holds a shared base for question components: Init copies the manager and its background,
 * up-screen and item managers into fields, and subclasses can override the empty stage-change and
 * continue hooks.
 */
using UnityEngine;
using EscapeSystem;

namespace StageExtension
{
    public class BaseQuestion<T> : MonoBehaviour where T : BaseGameManager {
        protected T manager;
        protected BgObjManager GetBgObj;
        protected UpScreenManager GetUpScreen;
        protected ItemManager GetItem;

        public virtual void Init(T _manager) {
            manager = _manager;
            GetBgObj = manager.GetBgObj;
            GetUpScreen = manager.GetUpScreen;
            GetItem = manager.GetItem;
        }

        public virtual void StageActiveChange() { }
        public virtual void Continue() { }
    }
}
