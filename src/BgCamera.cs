using UnityEngine;

/// <summary>
/// The background camera; it holds the phone's spot light as a child.
/// </summary>
public class BgCamera : BaseCamera
{
    /// <summary>
    /// Turns the image effects on once the stage has faded in; none are drawn here.
    /// </summary>
    public void ImageEffectSwitch()
    {
    }
}
