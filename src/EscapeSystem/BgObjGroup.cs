using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// One view of a background location, named by its stage tag.
    /// </summary>
    public class BgObjGroup : MonoBehaviour
    {
        public GameObject CacheGameObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// The location the view belongs to: its parent's name.
        /// </summary>
        public string Location
        {
            get { return transform.parent != null ? transform.parent.name : string.Empty; }
        }
    }
}
