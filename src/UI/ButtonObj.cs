/*
 * Wraps a serialized UIBasicSprite as a clickable button. It shows or hides the sprite, switches
 * the sprite's Collider2D on or off, and stores a callback. Owners such as UITopbar and UIToolBar
 * fire that callback through EventExecute when the button is pressed.
 */
using UnityEngine;
using System;
using GameExtention;

namespace UI
{
    /// <summary>
    /// ボタンのベースクラス
    /// </summary>
    [Serializable]
    public class ButtonObj
    {
        [SerializeField]
        private UIBasicSprite button = null;

        private EventDelegate.Callback callback = null;

        private Collider2D coll2d = null;
        public bool IsActive
        {
            get { return button.cachedGameObject.activeSelf; }
            set { button.SetActive(value); }
        }

        /// <summary>
        /// The collider is switched first, then both flags go to the sprite's own SetActive
        /// overload.
        /// </summary>
        public void SetActive(bool iscolor, bool value)
        {
            IsColl2D = value;
            button.SetActive(iscolor, value);
        }

        public bool IsColl2D
        {
            get 
            {
                // The collider is looked up on first use and cached. If the sprite has no
                // Collider2D, the getter reports false and the setter does nothing.
                if ( coll2d == null )
                {
                    coll2d = button.GetComponent<Collider2D>();
                }
                return coll2d != null && coll2d.enabled; 
            }
            set 
            {
                if ( coll2d == null )
                {
                    coll2d = button.GetComponent<Collider2D>();
                }
                if ( coll2d != null )
                {
                    coll2d.enabled = value;
                }
            }
        }

        /// <summary>
        /// ボタンが押された時処理内容の登録
        /// </summary>
        /// <param name="_callback"></param>
        public void SetEvent(EventDelegate.Callback _callback)
        {
            callback = _callback;
        }

        /// <summary>
        /// ボタンが押された時処理内容の登録
        /// </summary>
        /// <param name="_callback"></param>
        public void AddEvent( EventDelegate.Callback _callback)
        {
            // Unlike SetEvent, this combines delegates, so every registered handler runs in the
            // order it was added.
            callback += _callback;
        }

        /// <summary>
        /// 登録したイベント実行
        /// </summary>
        public void EventExecute()
        {
            if(callback != null)
            {
                callback();
            }
        }
    }
}
