/*
 * Turns touches into button events on scene objects each time InputUpdate is called, after Init
 * has taken the cameras from the manager. A touch over a UI collider stops all further handling.
 * Otherwise each touch is tested against the background camera and then the upper camera, by 2D
 * overlap and ray or, for a 3D upper camera, a physics raycast. The touch phase then picks
 * ButtonDown, ButtonMove, ButtonUp or ButtonStay. These share the pressed and dragged objects and
 * the drag flag, so a drag can hand off between objects and end cleanly.
 */
using System.Collections;
using UnityEngine;
using EscapeSystem;

public class InputEventTrigger : MonoBehaviour
{
    public enum TapEffectActive
    {
        OFF,
        ON
    }
    public enum TapEffectTiming
    {
        Down,
        Release
    }

    /// <summary>
    /// Layers whose objects may receive events from background touches; upobjlayers does the same
    /// for the upper camera in both 2D and 3D.
    /// </summary>
    [SerializeField] private LayerMask bgobjlayers;
    [SerializeField] private LayerMask upobjlayers;
    [SerializeField] private TapEffectActive tapeffectactive;
    [SerializeField] private TapEffectTiming tapeffecttiming;
    [SerializeField] private GameObject tapprefab;

    private BaseGameManager manager;
    /// <summary>
    /// Object the current drag is over; when the drag crosses onto another object, this one gets
    /// ButtonMoved first.
    /// </summary>
    private IObjEvent pre_dragevent;
    private BgCamera bgcamera;
    private UpCamera upcamera;
    private Camera ui_camera;

    /// <summary>
    /// Set for one frame when an object of type ObjType.MAX is pressed, so no further ButtonDown
    /// runs until the next frame; istapup does the same for releases.
    /// </summary>
    private bool istapdown = false;
    private bool istapup = false;
    private bool isdrag = false;

    /// <summary>
    /// Last object pressed, even if it refused the press; it receives ButtonStay while no drag is
    /// going on.
    /// </summary>
    private IObjEvent pre_downevent;

    public static Vector3 BgTapPoint { get; private set; }
    public static Vector3 UpTapPoint { get; private set; }
    public static Vector3 UITapPoint { get; private set; }

    public void Init(BaseGameManager _manager)
    {
        manager = _manager;
        istapdown = false;
        istapup = false;
        bgcamera = manager.GetCameraCon.GetBgCamera;
        upcamera = manager.GetCameraCon.GetUpCamera;
        ui_camera = manager.GetUIManager.GetUICamera.cachedCamera;
        // The object pool is only added when tap effects are on, since only TapEffect draws from
        // it.
        if (tapeffectactive == TapEffectActive.ON)
        {
            if (gameObject.GetComponent<ObjectPool>() == null)
            {
                gameObject.AddComponent<ObjectPool>();
            }
            ObjectPool.PoolCheck();
        }
    }

    public void InputUpdate()
    {
        UpdateButton();
    }

    public void TapEffect(TapEffectTiming timing, Vector3 tappoint)
    {
        // An effect appears only when effects are on, a prefab is set and the timing matches the
        // configured one.
        if (tapeffectactive == TapEffectActive.ON && tapeffecttiming == timing && tapprefab != null)
        {
            var effect = ObjectPool.GetGameObject(tapprefab).transform;
            // Keeps the pooled object's own depth and moves only its x and y to the tap point.
            tappoint.z = effect.position.z;
            effect.position = tappoint;
        }
    }

    #region 一般用
    /// <summary>
    /// UIをタッチしたか
    /// </summary>
    /// <returns>UIの上におけばtrue、そうでなければfalse</returns>
    public bool IsUIObject()
    {
        var count = Input.touches.Length;
        if (count == 0)
        {
            return false;
        }
        // Only the first touch is checked, as the loop breaks after one pass.
        for (int i = 0; i < count; i++)
        {
            var touch = Input.GetTouch(i);
            UITapPoint = ui_camera.ScreenToWorldPoint(touch.position);
            break;
        }
        var collider = Physics2D.OverlapPoint(UITapPoint);
        // Counts as UI only when the collider's layer is named UI; any other collider lets the
        // touch reach the scene.
        return (collider != null && LayerMask.LayerToName(collider.gameObject.layer) == "UI");
    }

    void UpdateButton()
    {
        bool isui = IsUIObject();
        if (isui) return;

        DeviceTapBg();
        DeviceTapUp();
    }

    void DeviceTapBg()
    {
        // Background taps are skipped while the background object's IsColl is true.
        if (manager.GetBgObj.IsColl) return;
        var count = Input.touches.Length;
        if (Input.touches.Length == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            var touch = Input.GetTouch(i);
            BgTapPoint = bgcamera.ScreenToWorldPoint(touch.position);
            DeviceTap2D(BgTapPoint, touch, bgobjlayers);
        }
    }
    void DeviceTapUp()
    {
        // Upper taps need an active upper camera and a false IsColl on the upper screen.
        if (!upcamera.IsActive || manager.GetUpScreen.IsColl) return;
        var count = Input.touches.Length;
        if (Input.touches.Length == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            var touch = Input.GetTouch(i);
            UpTapPoint = upcamera.ScreenToWorldPoint(touch.position);
            // A 3D upper camera casts a ray from the screen position; otherwise the world point
            // goes through the same 2D path as the background.
            if (upcamera.cameratype == UpCamera.CameraType.Camera3D)
            {
                DeviceTap3D(touch);
            }
            else
            {
                DeviceTap2D(UpTapPoint, touch, upobjlayers);
            }
        }
    }
    #endregion
    #region エディタ用

    /// <summary>
    /// Mouse counterpart of DeviceTap2D: a button pressed this frame gives ButtonDown, a held
    /// button gives ButtonStay then ButtonMove, and a released button gives ButtonUp.
    /// </summary>
    void MouseTap2D(Vector2 point, LayerMask hitlayers)
    {
        var collider = Physics2D.OverlapPoint(point);
        if (collider != null)
        {
            RaycastHit2D hit;
            // The overlap only tells whether anything lies under the point; the object acted on
            // comes from a downward ray starting at the point.
            hit = Physics2D.Raycast(point, -Vector2.up);
            var obj = hit.collider.gameObject;
            var val = 1 << obj.layer;
            // The layer is turned into one bit, e.g. layer 8 becomes 256, and checked against the
            // mask.
            if (hitlayers.value.HasFlag(val))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0))
                {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ButtonUp(hit.transform, point);
                }
            }
            else
            {
                // A hit outside the mask, like no hit at all, ends any drag in progress.
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    /// <summary>
    /// Same mapping as MouseTap2D, but the hit comes from a 3D raycast through the upper camera at
    /// the given screen point.
    /// </summary>
    void MouseTap3D(Vector3 point)
    {
        RaycastHit hit;
        Ray ray = upcamera.ScreenPointToRay(point);
        bool isCollider = Physics.Raycast(ray, out hit);

        if (isCollider)
        {
            var obj = hit.transform.gameObject;
            var val = 1 << obj.layer;
            if (upobjlayers.value.HasFlag(val))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0))
                {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ButtonUp(hit.transform, point);
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }
    #endregion
    #region 端末用

    /// <summary>
    /// Maps touch phases to events: Began to ButtonDown, Moved to ButtonMove, Ended to ButtonUp,
    /// Stationary to ButtonStay; Canceled does nothing.
    /// </summary>
    void DeviceTap2D(Vector3 point, Touch touch, LayerMask hitlayers)
    {
        //ボタンに触れているか
        var collider = Physics2D.OverlapPoint(point);
        if (collider != null)
        {
            RaycastHit2D hit;
            hit = Physics2D.Raycast(point, -Vector2.up);
            var obj = hit.collider.gameObject;
            var val = 1 << obj.layer;
            if (hitlayers.value.HasFlag(val))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    ButtonDown(hit.transform, point);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    ButtonMove(hit.transform);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    ButtonUp(hit.transform, point);
                }
                else if (touch.phase == TouchPhase.Stationary)
                {
                    ButtonStay();
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    void DeviceTap3D(Touch touch)
    {
        RaycastHit hit;
        Ray ray = upcamera.ScreenPointToRay(touch.position);
        bool isCollider = Physics.Raycast(ray, out hit);

        if (isCollider)
        {
            var obj = hit.transform.gameObject;
            var val = 1 << obj.layer;
            if (upobjlayers.value.HasFlag(val))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    ButtonDown(hit.transform, touch.position);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    ButtonMove(hit.transform);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    ButtonUp(hit.transform, touch.position);
                }
                else if (touch.phase == TouchPhase.Stationary)
                {
                    ButtonStay();
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }
    #endregion

    /// <summary>
    /// The tap effect plays even when the object has no IObjEvent, and the object becomes
    /// pre_downevent even if IsButtonDown is false.
    /// </summary>
    void ButtonDown(Transform other, Vector3 touchpos)
    {
        if (istapdown) return;
        TapEffect(TapEffectTiming.Down, touchpos);
        var _event = other.gameObject.GetComponent<IObjEvent>();
        if (_event != null)
        {
            pre_downevent = _event;
            if (_event.IsButtonDown)
            {
                if (_event.type == ObjType.MAX)
                {
                    istapdown = true;
                }
                _event.ButtonDown();
            }
        }
        if (istapdown)
        {
            StartCoroutine(IDownDetection());
        }
    }
    /// <summary>
    /// Clears the press lock after one frame, so a second down in the same frame, for example from
    /// the other camera, is ignored.
    /// </summary>
    IEnumerator IDownDetection()
    {
        yield return null;
        istapdown = false;
    }
    void ButtonUp(Transform other, Vector3 touchpos)
    {
        // Drag and press state are dropped before the release is sent, so later Stay or Moved
        // calls reach nothing.
        if (istapup) return;

        TapEffect(TapEffectTiming.Release, touchpos);

        isdrag = false;
        pre_dragevent = null;
        pre_downevent = null;
        var _event = other.gameObject.GetComponent<IObjEvent>();
        if (_event != null)
        {
            if (_event.IsButtonUp)
            {
                if (_event.type == ObjType.MAX)
                {
                    istapup = true;
                }
                _event.ButtonUp();
            }
        }
        if (istapup)
        {
            StartCoroutine(IUpDetection());
        }
    }
    IEnumerator IUpDetection()
    {
        yield return null;
        istapup = false;
    }

    void ButtonMove(Transform other)
    {
        var _event = other.gameObject.GetComponent<IObjEvent>();
        if (_event != null)
        {
            if (pre_dragevent == null)
            {
                pre_dragevent = _event;
            }
            else if (pre_dragevent != _event)
            {
                pre_dragevent.ButtonMoved();
                pre_dragevent = _event;
            }
            isdrag = true;
            _event.ButtonMove();
        }
    }
    /// <summary>
    /// Ends a drag only if one is running, then forgets both the dragged and the pressed object.
    /// </summary>
    void ButtonMoved()
    {
        if (isdrag && pre_dragevent != null)
        {
            isdrag = false;
            pre_dragevent.ButtonMoved();
            pre_dragevent = null;
            pre_downevent = null;
        }
    }
    void ButtonStay()
    {
        // Without a drag the pressed object gets ButtonStay; during a drag the object currently
        // dragged over gets it.
        if (isdrag == false)
        {
            if (pre_downevent != null)
            {
                pre_downevent.ButtonStay();
            }
        }
        else
        {
            if (pre_dragevent != null)
            {
                pre_dragevent.ButtonStay();
            }
        }
    }
}
