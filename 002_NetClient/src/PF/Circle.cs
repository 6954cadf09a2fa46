/*
 * A circle with a public centre and radius, plus overlap and containment tests. Every test
 * compares squared distances against squared radii, so no square root is taken.
 */
namespace PF
{
    public class Circle
    {
        public Vector _center;
        public float _r;
        public Circle(Vector center, float r)
        {
            _center = center;
            _r = r;
        }

        public bool Intersect(Circle _circle)
        {
            Vector vtoCenter = Vector.MakeVector(_circle._center, _center);
            // Strict comparison: circles that only touch, centres exactly r1+r2 apart, do not
            // count as intersecting.
            return vtoCenter.LengthSquare() < (_r + _circle._r) * (_r + _circle._r);
        }

        public bool IncludePoint(Vector _pt)
        {
            Vector vtoPoint = Vector.MakeVector(_center, _pt);
            // Boundary points count as inside here, unlike IncludePointLess.
            return vtoPoint.LengthSquare() <= _r * _r;
        }

        public bool IncludePointLess(Vector _pt)
        {
            Vector vtoPoint = Vector.MakeVector(_center, _pt);
            // Strict version: a point exactly at distance _r is outside.
            return vtoPoint.LengthSquare() < _r * _r;
        }
    }
}
