using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// A behaviour with its object and transform at hand, shown or hidden as a whole.
    /// </summary>
    public class BaseObject : MonoBehaviour
    {
        public GameObject CacheGameObject
        {
            get { return gameObject; }
        }

        public Transform CacheTransform
        {
            get { return transform; }
        }

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }
}
