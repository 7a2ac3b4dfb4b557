namespace EscapeSystem
{
    /// <summary>
    /// A touchable object of a background view.
    /// </summary>
    public class BgObjEvent : ObjEvent
    {
    }
}
