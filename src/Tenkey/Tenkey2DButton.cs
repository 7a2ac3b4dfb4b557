using UnityEngine;

namespace Tenkey
{
    /// <summary>
    /// A key of the keypad: its number, and whether it takes taps.
    /// </summary>
    public class Tenkey2DButton : MonoBehaviour
    {
        [SerializeField]
        private int number;

        public int Number
        {
            get { return number; }
        }

        public bool IsColl
        {
            get { var c = GetComponent<Collider2D>(); return c == null || c.enabled; }
            set { var c = GetComponent<Collider2D>(); if (c != null) c.enabled = value; }
        }
    }
}
