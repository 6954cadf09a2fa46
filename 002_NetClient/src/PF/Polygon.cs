using System.Collections.Generic;

namespace PF
{
	/// <summary>
	/// A polygon
	/// </summary>
	public struct Polygon
	{
		/// <summary>
		/// Polygon shape - point list
		/// </summary>
		List<Vector> _pts;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pts">points</param>
		public Polygon(List<Vector> pts)
		{
			// Copies the list so later changes to the caller's list do not reshape this polygon.
			_pts = new List<Vector>(pts);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="polygon">polygon</param>
		public Polygon(Polygon polygon)
		{
			// Copying a struct would share one point list between both polygons; a new list keeps
			// them independent.
			_pts = new List<Vector>(polygon._pts);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pts">points</param>
		public Polygon(Vector[] pts)
		{
			_pts = new List<Vector>();
			_pts.AddRange(pts);
		}

		/// <summary>
		/// Get number of vertices
		/// </summary>
		public int GetNumVertices()
		{
			return _pts.Count;
		}

		/// <summary>
		/// Get the idx-th vertex
		/// </summary>
		/// <param name="idx">index</param>
		public Vector GetVertex(int idx)
		{
			// An empty polygon yields a default vector instead of throwing.
			if (_pts.Count == 0)
				return new Vector();

			// Only indices at or past the count wrap, e.g. index 7 on 5 vertices gives vertex 2.
			if (idx >= GetNumVertices())
				idx %= GetNumVertices();

			return _pts[idx];
		}

		/// <summary>
		/// Get number of edges
		/// </summary>
		public int GetNumEdges()
		{
			return GetNumVertices();
		}

		/// <summary>
		/// Get the idx-th edge
		/// </summary>
		/// <param name="idx">edge index</param>
		public Line GetEdge(int idx)
		{
			// Out-of-range indices give a zero-length line instead of throwing.
			if (idx >= GetNumEdges() || idx < 0)
				return new Line(0f, 0f, 0f, 0f);

			// The last edge closes the shape back to vertex 0, e.g. edge 3 of 4 runs from vertex 3
			// to vertex 0.
			if (idx == GetNumEdges() - 1)
				return new Line(_pts[idx], _pts[0]);

			return new Line(_pts[idx], _pts[idx + 1]);
		}

		/// <summary>
		/// Whether the convex polygon includes the point or not
		/// </summary>
		/// <param name="pt">point</param>
		/// <returns>whether</returns>
		public bool IncludePoint(Vector pt)
		{
			for (int i = 0; i < GetNumEdges(); ++i)
			{
				// Only a negative relation rejects, so points lying on an edge count as inside.
				if (GetEdge(i).PointRelation(pt) < 0f)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Whether the polygon is convex or not
		/// </summary>
		/// <returns>whether</returns>
		public Pair<bool, bool> IsConvexEx()
		{
			bool is_pos_cw = false; //positive if clock wise

			for (int i = 0; i < GetNumEdges(); ++i)
			{
				double cross;
				if (i == GetNumEdges() - 1)
				{
					Line now_edge = GetEdge(i);
					cross = Vector.CrossProduct(now_edge.GetVector(), GetEdge(0).GetVector());
				}
				else
				{
					Line now_edge = GetEdge(i);
					cross = Vector.CrossProduct(now_edge.GetVector(), GetEdge(i + 1).GetVector());
				}

				if (i == 0)
				{
					// The first turn sets the orientation, and zero counts as positive, so
					// collinear edges keep a polygon convex.
					is_pos_cw = cross >= 0d;
				}
				else if (is_pos_cw != cross >= 0d)
				{
					return new Pair<bool, bool>(false, false); //not a convex polygon
				}
			}

			// First value is the orientation, second is convexity; with no edges this gives
			// (false, true).
			return new Pair<bool, bool>(is_pos_cw, true);
		}

		/// <summary>
		/// Get center of polygon
		/// </summary>
		/// <returns>center</returns>
		public Vector GetCenter()
		{
			float total_x = 0f;
			float total_z = 0f;

			for (int i = 0; i < _pts.Count; ++i)
			{
				total_x += _pts[i]._x;
				total_z += _pts[i]._z;
			}

			Vector pos = new Vector();
			// Only x and z are averaged, giving the vertex mean rather than the area centroid; no
			// vertices divides by zero.
			pos._x = total_x / _pts.Count;
			pos._z = total_z / _pts.Count;

			return pos;
		}
	}
}
