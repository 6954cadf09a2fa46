using System.Collections.Generic;
using System.Text;
using PF;
using Xunit;

namespace Tests.Battle
{
    public class PathFindingTests
    {
        // A 10 x 10 floor with a wall block at x 4..6, z 2..8, cut into convex pieces that share
        // whole edges: three on the left, three on the right, one under and one over the wall.
        static readonly float[][] Floor =
        {
            new float[] { 0, 0, 4, 0, 4, 2, 0, 2 },
            new float[] { 0, 2, 4, 2, 4, 8, 0, 8 },
            new float[] { 0, 8, 4, 8, 4, 10, 0, 10 },
            new float[] { 4, 0, 6, 0, 6, 2, 4, 2 },
            new float[] { 4, 8, 6, 8, 6, 10, 4, 10 },
            new float[] { 6, 0, 10, 0, 10, 2, 6, 2 },
            new float[] { 6, 2, 10, 2, 10, 8, 6, 8 },
            new float[] { 6, 8, 10, 8, 10, 10, 6, 10 },
        };

        // The navigation file form PathFinder.Load reads: an array of polygons of {x, z} points.
        static string NavJson()
        {
            StringBuilder json = new StringBuilder("[");
            for (int i = 0; i < Floor.Length; i++)
            {
                json.Append(i == 0 ? "[" : ",[");
                for (int k = 0; k < Floor[i].Length; k += 2)
                {
                    json.Append(k == 0 ? "" : ",").Append("{\"x\":").Append(Floor[i][k]).Append(",\"z\":").Append(Floor[i][k + 1]).Append("}");
                }
                json.Append("]");
            }
            return json.Append("]").ToString();
        }

        static PathFinder LoadFloor()
        {
            PathFinder finder = new PathFinder();
            Assert.Equal(Floor.Length, finder.Load(NavJson()).Count);
            return finder;
        }

        static bool CrossesWall(Vector a, Vector b)
        {
            // Samples the segment; the wall block is open at its border.
            for (int i = 0; i <= 200; i++)
            {
                float t = i / 200f;
                float x = a._x + (b._x - a._x) * t;
                float z = a._z + (b._z - a._z) * t;
                if (x > 4.001f && x < 5.999f && z > 2.001f && z < 7.999f)
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void RouteAcrossTheFloorGoesAroundTheWallKeepingTheRadiusOffItsCorners()
        {
            PathFinder finder = LoadFloor();

            Assert.True(finder.FindPath(new Vector(1, 4), new Vector(9, 4), 0.5f));

            List<Vector> route = finder._result;
            Assert.Equal(new Vector(9, 4), route[route.Count - 1]);
            Assert.True(route.Count >= 3, "a straight walk would cross the wall");
            Vector previous = new Vector(1, 4);
            foreach (Vector point in route)
            {
                Assert.False(CrossesWall(previous, point), "route runs through the wall to " + point._x + "," + point._z);
                previous = point;
            }
            // Each turn is taken half a unit (the radius) off one of the wall's corners.
            Vector[] corners = { new Vector(4, 2), new Vector(6, 2), new Vector(4, 8), new Vector(6, 8) };
            for (int i = 0; i < route.Count - 1; i++)
            {
                float nearest = float.MaxValue;
                foreach (Vector corner in corners)
                {
                    nearest = System.Math.Min(nearest, (float)System.Math.Sqrt(Vector.MakeVector(corner, route[i]).LengthSquare()));
                }
                Assert.Equal(0.5f, nearest, 3);
            }
        }

        [Fact]
        public void InsideOnePieceTheGoalIsTheOnlyWaypoint()
        {
            PathFinder finder = LoadFloor();

            Assert.True(finder.FindPath(new Vector(1, 3), new Vector(3, 7), 0.5f));
            Assert.Equal(new List<Vector> { new Vector(3, 7) }, finder._result);
        }

        // Both ways round the wall are two units wide, too narrow for a radius of 1.5.
        [Fact]
        public void PassagesNarrowerThanTheCharacterAreNotTaken()
        {
            PathFinder finder = LoadFloor();

            Assert.False(finder.FindPath(new Vector(1, 5), new Vector(9, 5), 1.5f));
            Assert.True(finder.FindPath(new Vector(1, 5), new Vector(9, 5), 0.9f));
        }

        [Fact]
        public void PointsOffTheFloorHaveNoRoute()
        {
            PathFinder finder = LoadFloor();

            Assert.False(finder.FindPath(new Vector(5, 5), new Vector(9, 5), 0.5f)); // inside the wall
            Assert.False(finder.FindPath(new Vector(1, 5), new Vector(12, 5), 0.5f));
            Assert.Null(finder.GetPolygonNodeIncludePoint(new Vector(5, 5)));
            Assert.NotNull(finder.GetPolygonNodeIncludePoint(new Vector(5, 1)));
        }
    }
}
