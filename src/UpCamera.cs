/*
 * Camera subclass with a read-only blur check and a camera type marker; Init makes sure the camera
 * starts inactive.
 */
using UnityEngine;

/// <summary>
/// 使われなくなったクラス
/// </summary>
public class UpCamera : BaseCamera
{
    [SerializeField]
    private Gauss gauss;
    public bool IsGaussBlur
    {
        get
        {
            // Reports blur only when a Gauss component is assigned and enabled.
            return gauss != null && gauss.enabled;
        }
        set
        {
            // ガウスぶら非推奨
        }
    }

    public enum CameraType
    {
        Camera2D,
        Camera3D
    }

    [HideInInspector]
    public CameraType cameratype;

    public void Init()
    {
        if (IsActive)
        {
            IsActive = false;
        }
    }
}
