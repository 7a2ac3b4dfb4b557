namespace UI
{
    /// <summary>
    /// A panel of the UI scene: UIManager hands it the stage's manager before wiring the events.
    /// </summary>
    public interface IUIObject
    {
        void Init(BaseGameManager manager);
    }

    /// <summary>
    /// The toolbar's bars, used as flags: All is both.
    /// </summary>
    [System.Flags]
    public enum ToolBarType
    {
        Top = 1,
        Bottom = 2,
        All = Top | Bottom
    }

    /// <summary>
    /// How the arrows behave at the ends of a location's views: wrap round, or hide.
    /// </summary>
    public enum ArrowActionType
    {
        Loop,
        NoLockWall
    }

    /// <summary>
    /// The inspector range of a float field.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class MyRangeAttribute : UnityEngine.PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public MyRangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
