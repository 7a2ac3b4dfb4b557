// Stand-in for the DOTween asset: its namespace is imported, nothing of it is called.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
