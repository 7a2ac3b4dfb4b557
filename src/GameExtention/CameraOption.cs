/*
 * Stores a camera pose and field of view on a transform, so a pose can be recorded from a
 * BaseCamera and read back later.
 */
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// カメラのFOVやカメラの角度を持つクラス
    /// </summary>
    public class CameraOption : MonoBehaviour
    {
        [HideInInspector]
        [SerializeField]
        private Transform points;
        [HideInInspector]
        [SerializeField]
        private float fov;

        public Transform Points
        {
            get
            {
                // With no points assigned, this component's own transform is used.
                if (points == null) points = transform;
                return points;
            }
        }

        public float FOV
        {
            get
            {
                return fov;
            }
        }

        public void SetParams(Transform parent, BaseCamera _camera)
        {
            Points.parent = parent;
            Points.position = _camera.Position;
            Points.localRotation = _camera.LocalRotation;
            fov = _camera.FOV;
            // The name is taken after reparenting, so the first point under an empty parent gets
            // childCount 1 and becomes "01".
            Points.name = parent.childCount.ToString("d2");
        }
    }
}
