/*
 * Wraps the Camera on the same object, so callers can switch it on and off, move it, and turn
 * screen points into rays or world points. Every camera member goes through GetCamera.
 */
using UnityEngine;

/// <summary>
/// A camera of the stage: switched on and off, moved, and used to turn screen points into world
/// points.
/// </summary>
public class BaseCamera : MonoBehaviour
{
    /// <summary>
    /// A Camera is added when none is found, so even reading FOV can add one. Unity's != null check
    /// also treats a destroyed Camera as missing.
    /// </summary>
    private Camera GetCamera
    {
        get
        {
            var cam = GetComponent<Camera>();
            return cam != null ? cam : gameObject.AddComponent<Camera>();
        }
    }

    public float FOV
    {
        get { return GetCamera.fieldOfView; }
    }

    public bool IsActive
    {
        get { return GetCamera.enabled; }
        set { GetCamera.enabled = value; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector3 LocalPosition
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    public Quaternion LocalRotation
    {
        get { return transform.localRotation; }
    }

    public Ray ScreenPointToRay(Vector3 p)
    {
        return GetCamera.ScreenPointToRay(p);
    }

    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
        return GetCamera.ScreenToWorldPoint(p);
    }
}
