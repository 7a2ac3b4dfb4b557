namespace EscapeSystem
{
    /// <summary>
    /// A touchable object inside a close-up.
    /// </summary>
    public class UpObjEvent : ObjEvent
    {
    }
}
