using UnityEngine;

/// <summary>
/// 牢屋専用のカメラフェード関数
/// </summary>
public class PrisonCameraFade : CameraFade
{
    /// <summary>
    /// Set in the inspector; nothing in this class reads it.
    /// </summary>
    [SerializeField]
    private Animation chains;
}
