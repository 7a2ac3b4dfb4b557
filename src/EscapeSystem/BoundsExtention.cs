using UnityEngine;

namespace EscapeSystem
{
    public static class BoundsExtention
    {
        /// <summary>
        /// The point lies within the bounds on x and y; z is not looked at.
        /// </summary>
        public static bool Point2DContains(this Bounds b, Vector3 p)
        {
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }
}
