namespace EscapeSystem.ObjReferenceInterface
{
    /// <summary>
    /// An object an ObjReferenceGroup refers to.
    /// </summary>
    public interface IReference
    {
    }
}

namespace EscapeSystem.ObjReferenceInterface.Event
{
    public delegate void Show();

    public delegate void Close();
}
