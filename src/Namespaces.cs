// Namespaces that files import while nothing in them is used yet: each needs one type to exist.

namespace MyExtentionMethod
{
    /// <summary>
    /// Marks the namespace; the extensions themselves are in the global MyExtention.
    /// </summary>
    internal static class NamespaceMark
    {
    }
}

namespace MyEnum
{
    internal static class NamespaceMark
    {
    }
}

namespace EscapeSystem.ObjReference
{
    internal static class NamespaceMark
    {
    }
}
