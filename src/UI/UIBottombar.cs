/*
 * Holds the bottom bar's arrow buttons, the two close buttons, the joystick and an anchor height,
 * and hands them out through properties for other code to drive. Each arrow keeps at most one
 * callback, which other code sets and later fires with the tag of the view being left. Init must
 * run first: it sets up the joystick and collects the Collider2D components that GetAllChildren
 * finds under the bar. IsCollActive then switches all of those colliders on or off together, while
 * IsArrowActive shows or hides the arrows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameExtention;

namespace UI
{
    /// <summary>
    /// The bottom bar: the arrows that change the background view, the close-up close button, the
    /// button that leaves a zoomed view, and the joystick.
    /// </summary>
    public class UIBottombar : BaseObject
    {
        /// <summary>
        /// Selects which arrows IsArrowActive switches: Left and Right each pass one of its two
        /// tests, and All passes both.
        /// </summary>
        public enum ArrowType
        {
            Left,
            Right,
            All
        }

        /// <summary>
        /// An arrow button: its event gets the tag of the view being left.
        /// </summary>
        [Serializable]
        public class ArrowButton
        {
            public delegate void ArrowEvent(string bgtag);

            [SerializeField]
            private UIBasicSprite button;

            /// <summary>
            /// Null until SetEvent; a later SetEvent replaces the callback rather than adding
            /// another.
            /// </summary>
            private ArrowEvent callback;

            public Transform CachedTransform
            {
                get { return button.cachedTransform; }
            }

            public bool IsActive
            {
                get { return button.gameObject.activeSelf; }
                set { button.gameObject.SetActive(value); }
            }

            public void SetEvent(ArrowEvent _callback)
            {
                callback = _callback;
            }

            /// <summary>
            /// Without a callback the call does nothing.
            /// </summary>
            public void EventExecute(string bgtag)
            {
                if (callback != null)
                {
                    callback(bgtag);
                }
            }
        }

        [SerializeField]
        private ArrowButton leftarrow;

        [SerializeField]
        private ArrowButton rightarrow;

        [SerializeField]
        private ButtonObj upclose;

        [SerializeField]
        private ButtonObj bgupclose;

        [SerializeField]
        private UIJoyStick joystick;

        [SerializeField]
        private float anchorheight;

        /// <summary>
        /// Stays empty until Init, so IsCollActive called earlier switches nothing.
        /// </summary>
        private List<Collider2D> colls = new List<Collider2D>();

        public ArrowButton LeftArrow
        {
            get { return leftarrow; }
        }

        public ArrowButton RightArrow
        {
            get { return rightarrow; }
        }

        public ButtonObj UpClose
        {
            get { return upclose; }
        }

        public ButtonObj BgUpClose
        {
            get { return bgupclose; }
        }

        public UIJoyStick JoyStick
        {
            get { return joystick; }
        }

        public float AnchorHeight
        {
            get { return anchorheight; }
            set { anchorheight = value; }
        }

        public void Init()
        {
            joystick.Init();
            // The buttons' colliders, switched together as the "power" of the bar.
            colls = CacheTransform.GetAllChildren<Collider2D>(true);
        }

        /// <summary>
        /// Example: Right fails the first test and passes the second, so only the right arrow
        /// changes.
        /// </summary>
        public void IsArrowActive(ArrowType type, bool active)
        {
            if (type != ArrowType.Right)
            {
                leftarrow.IsActive = active;
            }
            if (type != ArrowType.Left)
            {
                rightarrow.IsActive = active;
            }
        }

        public void IsCollActive(bool active)
        {
            colls.ForEach(coll => coll.enabled = active);
        }
    }
}
