using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tenkey
{
    public static class Extention
    {
        /// <summary>
        /// The keypad hands the digits entered to its check on enter.
        /// </summary>
        public delegate void PushedKeyCheck(List<int> pushedkeys);
    }

    /// <summary>
    /// A numeric keypad: digit keys add to the keys entered, enter hands them to the check.
    /// </summary>
    public class Tenkey2DBase : MonoBehaviour
    {
        /// <summary>
        /// How many digits can be entered.
        /// </summary>
        public int displaycount = 4;

        /// <summary>
        /// The object holding the digit displays.
        /// </summary>
        public GameObject displayobj;

        /// <summary>
        /// The enter key's objects.
        /// </summary>
        public List<GameObject> tenkeysysteminfo = new List<GameObject>();

        public List<int> pushedkeys = new List<int>();

        private Extention.PushedKeyCheck pushedevent;

        /// <summary>
        /// The answer was taken: the keypad takes no more input.
        /// </summary>
        public bool IsAnswer { get; set; }

        public virtual void Init(Extention.PushedKeyCheck pushedevent = null)
        {
            this.pushedevent = pushedevent;
            pushedkeys.Clear();
            IsAnswer = false;
        }

        public virtual void OnTenKey(Tenkey2DButton key)
        {
            pushedkeys.Add(key.Number);
        }

        public virtual void OnEnterKey(Tenkey2DButton key)
        {
            if (pushedevent != null)
            {
                pushedevent(new List<int>(pushedkeys));
            }
        }

        public virtual void OnClearKey(Tenkey2DButton key)
        {
        }

        /// <summary>
        /// The key's press: runs onpressed while it is down, and onfinish once it is up and
        /// touchable again.
        /// </summary>
        public IEnumerator IOnTenKey(Tenkey2DButton key, Action onpressed, Action onfinish)
        {
            if (onpressed != null)
            {
                onpressed();
            }
            yield return new WaitForSeconds(0.1f);
            key.IsColl = true;
            if (onfinish != null)
            {
                onfinish();
            }
        }
    }
}
