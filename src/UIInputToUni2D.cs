/*
 * Forwards a UIInput submit to the OnInputSubmit delegate and does nothing when none is set.
 */
using UnityEngine;

public class UIInputToUni2D : MonoBehaviour
{

    public delegate void InputSubmit(UIInput uiinput);
    public InputSubmit OnInputSubmit;

    public void OnSubmit(UIInput uiinput)
    {
        if (OnInputSubmit != null)
            OnInputSubmit(uiinput);
    }

}
