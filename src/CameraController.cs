/*
 * Holds the background and close-up cameras, which are either set in the inspector or found by
 * Init.
 */
using UnityEngine;

/// <summary>
/// Owns the background and close-up cameras.
/// </summary>
public class CameraController : MonoBehaviour
{
    [SerializeField]
    private BgCamera bgcamera;

    [SerializeField]
    private UpCamera upcamera;

    public BgCamera GetBgCamera
    {
        get { return bgcamera; }
    }

    public UpCamera GetUpCamera
    {
        get { return upcamera; }
    }

    /// <summary>
    /// Only an empty field is searched for, among children including inactive ones, so values set
    /// in the inspector are kept.
    /// </summary>
    public void Init()
    {
        if (bgcamera == null)
        {
            bgcamera = GetComponentInChildren<BgCamera>(true);
        }
        if (upcamera == null)
        {
            upcamera = GetComponentInChildren<UpCamera>(true);
        }
    }
}
