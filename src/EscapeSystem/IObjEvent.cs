using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// How a touchable object takes several touches: MAX fires down and up once per frame.
    /// </summary>
    public enum ObjType
    {
        Normal,
        MAX
    }

    /// <summary>
    /// A touchable object of the background or of a close-up.
    /// </summary>
    public interface IObjEvent
    {
        Transform GetTransform { get; }
        bool IsActive { get; set; }
        bool IsButtonDown { get; }
        bool IsButtonUp { get; }
        bool IsColl { set; }
        bool IsRender { set; }
        ObjType type { get; }
        T GetObjComponent<T>();
        void ButtonDown();
        void ButtonMove();
        void ButtonMoved();
        void ButtonStay();
        void ButtonUp();
    }
}
