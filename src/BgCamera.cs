using UnityEngine;

/// <summary>
/// The background camera; it holds the phone's spot light as a child.
/// </summary>
public class BgCamera : BaseCamera
{
    /// <summary>
    /// The image effects are on once the stage has faded in.
    /// </summary>
    public bool IsImageEffect { get; private set; }

    public void ImageEffectSwitch()
    {
        IsImageEffect = true;
    }
}
