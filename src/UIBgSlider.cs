/*
 * Maps a 0-1 slider to the background camera's horizontal position. Setting SliderValue clamps the
 * value, updates the slider and moves the camera. Init stores the manager that ValueChange needs
 * and then resets the slider to 0.
 */
using UI;
using UnityEngine;

public class UIBgSlider : MonoBehaviour, IUIObject
{
    [SerializeField]
    private UISlider slider;
    private BaseGameManager manager;
    public bool IsActive
    {
        get { return slider.gameObject.activeSelf; }
        set { slider.gameObject.SetActive(value); }
    }

    public float SliderValue
    {
        get
        {
            if (slider != null)
            {
                return slider.value;
            }
            return 0;
        }
        set
        {
            if (slider != null)
            {
                slider.value = Mathf.Clamp(value, 0, 1);
                ValueChange();
            }
        }
    }

    public void Init(BaseGameManager _manager)
    {
        manager = _manager;
        SliderValue = 0;
    }

    /// <summary>
    /// バーが変更される
    /// </summary>
    public void ValueChange()
    {
        if (manager == null)
        {
            return;
        }
        var position = manager.GetCameraCon.GetBgCamera.LocalPosition;
        // Only x changes, spanning 0 to 3.2. Example: a value of 0.5 places the camera at x 1.6.
        position.x = SliderValue * 3.2f;
        manager.GetCameraCon.GetBgCamera.LocalPosition = position;
    }
}
