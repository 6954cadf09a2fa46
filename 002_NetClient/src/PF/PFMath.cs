/*
 * Static 2D helpers for segment intersection, using each Vector's _x and _z. Intersect checks
 * where line2's endpoints lie relative to line1 and interpolates the crossing along line2.
 */
using System;

namespace PF
{
    class PFMath
    {
        /// <summary>
        /// 两直线求交
        /// </summary>
        /// <param name="line1">线1</param>
        /// <param name="line2">线2</param>
        /// <param name="pt">交点</param>
        /// <returns>true=相交，false=不相交</returns>
        public static bool Intersect(Line line1, Line line2, ref Vector pt)
        {
            Vector Vector = line1.GetVector();
            // These crosses give the side of line1 on which each endpoint of line2 lies.
            float CrossTo1 = Vector.CrossProduct(Vector, Vector.MakeVector(line1._to, line2._from));
            float CrossTo2 = Vector.CrossProduct(Vector, Vector.MakeVector(line1._to, line2._to));
            // A line2 endpoint exactly on line1's line, with a dot of 0.0001 or less meaning it
            // lies between line1's ends, is returned as the intersection.
            if (CrossTo1 == 0 && Vector.DotProduct(Vector.MakeVector(line2._from, line1._from), Vector.MakeVector(line2._from, line1._to)) <= 0.0001)
            {
                pt = line2._from;
                return true;
            }
            if (CrossTo2 == 0 && Vector.DotProduct(Vector.MakeVector(line2._to, line1._from), Vector.MakeVector(line2._to, line1._to)) <= 0.0001)
            {
                pt = line2._to;
                return true;
            }
            if ((CrossTo1 < 0 && CrossTo2 > 0)||(CrossTo1 > 0 && CrossTo2 < 0))
            {
                // Endpoints on opposite sides: the crossing divides line2 by ratio
                // |c1|/(|c1|+|c2|), so c1=-1 and c2=3 give 0.25.
                float fRatio = Math.Abs(CrossTo1);
                float fSum = fRatio + Math.Abs(CrossTo2);
                pt = LinearInterpolation(line2._from, line2._to, fRatio / fSum);
                Func<Vector, Line, bool> recheck_intersect = delegate(Vector pt1, Line line)
                {
                    //相交点在延长线上的返回false 有两条垂线重叠的可能性
                    float DotVal = Vector.DotProduct(Vector.MakeVector(pt1, line._from), Vector.MakeVector(pt1, line._to));
                    if (DotVal <= 0.0001) return true;
                    else return false;
                };

                // The point must lie within both segments, not on an extension of either.
                if(recheck_intersect(pt, line1) && recheck_intersect(pt, line2))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Ratio 0 returns from_pt, 1 returns to_pt, and 0.5 the midpoint.
        /// </summary>
        public static Vector LinearInterpolation(Vector from_pt, Vector to_pt, float ratio)
        {
            return new Vector(from_pt._x * (1 - ratio) + to_pt._x * ratio, from_pt._z * (1 - ratio) + to_pt._z * ratio);
        }
    }

}
