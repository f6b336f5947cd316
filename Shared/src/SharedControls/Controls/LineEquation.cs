using System;
using System.Drawing;

namespace SharedControls.Controls
{
    /// <summary>
    /// Straight line through two points, written as A x + B y = C.
    /// </summary>
    internal class LineEquation
    {
        private readonly float _a;
        private readonly float _b;
        private readonly float _c;

        public LineEquation(PointF p1, PointF p2)
        {
            _a = p2.Y - p1.Y;
            _b = p1.X - p2.X;
            _c = _a * p1.X + _b * p1.Y;
        }

        /// <summary>
        /// Point where lines a and b cross; false when they are parallel.
        /// </summary>
        public bool GetIntersectionWithLine(LineEquation a, LineEquation b, ref PointF intersection)
        {
            float determinant = a._a * b._b - b._a * a._b;
            if (Math.Abs(determinant) < float.Epsilon)
            {
                return false;
            }

            intersection.X = (b._b * a._c - a._b * b._c) / determinant;
            intersection.Y = (a._a * b._c - b._a * a._c) / determinant;
            return true;
        }
    }
}
