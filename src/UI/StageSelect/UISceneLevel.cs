using UnityEngine;

namespace UI.StageSelect
{
    /// <summary>
    /// A level button of the stage select; untouchable once a stage is being loaded.
    /// </summary>
    public class UISceneLevel : MonoBehaviour
    {
        public bool IsColl2D
        {
            set { var c = GetComponent<Collider2D>(); if (c != null) c.enabled = value; }
        }
    }
}
