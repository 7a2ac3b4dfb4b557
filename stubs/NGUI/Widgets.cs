// Stand-in for NGUI's widgets (UIRect, UIWidget, sprites, labels, camera, input, grid, scroll view, slider, anchor): they keep their state.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    /// <summary>
    /// Empty here, whereas NGUI recomputes the rect from its anchors, so anchored widgets never
    /// move in this stub.
    /// </summary>
    public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;
    public float alpha
    {
        get { return color.a; }
        set { var c = color; c.a = value; color = c; }
    }
    public int height { get; set; } = 100;
    /// <summary>
    /// Empty here, unlike NGUI, where it snaps the widget to whole pixels.
    /// </summary>
    public void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount { get; set; } = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
}

public class UICamera : MonoBehaviour
{
    public Camera cachedCamera { get { return GetComponent<Camera>(); } }
    public static Camera mainCamera
    {
        get { var c = FindObjectOfType<UICamera>(); return c != null ? c.cachedCamera : null; }
    }
}

/// <summary>A text box: the player types its value, and Submit runs its submit events.</summary>
public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public string value { get; set; } = string.Empty;

    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }
}

/// <summary>Lays its children out in order: by name, or by onCustomSort when one is set.</summary>
public class UIGrid : MonoBehaviour
{
    public Comparison<Transform> onCustomSort;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
        if (onCustomSort != null) list.Sort(onCustomSort);
        else list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    public void AddChild(Transform t) { t.parent = transform; Reposition(); }

    public bool RemoveChild(Transform t)
    {
        if (t.parent != transform) return false;
        t.parent = null;
        Reposition();
        return true;
    }

    public void Reposition()
    {
        var list = GetChildList();
        // Places children in fixed 100-unit steps in one column; NGUI's grid uses its cell size
        // and arrangement settings.
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0f, -100f * i, 0f);
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Empty here, whereas NGUI moves the content back to its start.
    /// </summary>
    public void ResetPosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public OnCenterCallback onCenter;
}

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float sliderValue = 1f;

    /// <summary>Setting the value runs the change events, as the knob being dragged would.</summary>
    public float value
    {
        get { return sliderValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (sliderValue == value) return;
            sliderValue = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIAnchor : MonoBehaviour
{
    public void AnchorUpdate() { }
}

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.SetActive(true);
        return go;
    }
}
