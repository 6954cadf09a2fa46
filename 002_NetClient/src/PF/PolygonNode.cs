using System.Collections.Generic;

namespace PF
{
	/// <summary>
	/// A node of polygon
	/// </summary>
	public class PolygonNode
	{
		/// <summary>
		/// Adjacency
		/// </summary>
		public struct Adjacency
		{
			/// <summary>
			/// Target node
			/// </summary>
			public PolygonNode _node;

			/// <summary>
			/// Edge index of adjacency
			/// </summary>
			public int _edge_idx;

			/// <summary>
			/// Edge index of the adjacent polygon
			/// </summary>
			public int _adj_edge_idx;

			/// <summary>
			/// Edge length
			/// </summary>
			public float _edge_length;

			/// <summary>
			/// Edge cost
			/// </summary>
			public float _cost;
		}

		/// <summary>
		/// Polygon
		/// </summary>
		public Polygon _polygon;

		/// <summary>
		/// Adjacency nodes
		/// </summary>
		public List<Adjacency> _adjs = new List<Adjacency>();

		/// <summary>
		/// Cost using A* or Dijkstra method
		/// </summary>
		public float _cost;

		/// <summary>
		/// Parent of this
		/// </summary>
		public PolygonNode _parent;

		/// <summary>
		/// Parent's adjacency index
		/// </summary>
		public int _parent_adj_idx;

		/// <summary>
		/// Used only for funnel algorithm
		/// </summary>
		public int _adj_idx;


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pts">points</param>
		public PolygonNode(List<Vector> pts)
		{
			_polygon = new Polygon(pts);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="polygon">polygon</param>
		public PolygonNode(Polygon polygon)
		{
			// Copies the point list so this node does not share it with the source polygon.
			_polygon = new Polygon(polygon);
		}

		/// <summary>
		/// Get the circular next adjacency node with "adj_idx"
		/// </summary>
		/// <param name="adj_idx">adjacency index</param>
		/// <returns>the node and its adjacency index</returns>
		public Pair<int, PolygonNode> NextCircularAdjacencyNode(int adj_idx)
		{
			// Out-of-range indices give a null node, so callers must test the node rather than the
			// index.
			if (adj_idx >= _adjs.Count)
				return new Pair<int, PolygonNode>(0, null);

			// _edge_idx is this polygon's side of the shared edge, _adj_edge_idx the same edge's
			// index in the neighbour.
			Adjacency adj = _adjs[adj_idx];
			PolygonNode adj_poly = adj._node;
			// Moves to the neighbour's next edge, wrapping to 0, e.g. edge 3 of 4 becomes edge 0.
			int adj_edge_idx = adj._adj_edge_idx + 1; //increment
			if (adj_edge_idx >= adj_poly._polygon.GetNumEdges())
				adj_edge_idx = 0;

			// Returns the neighbour's adjacency index on that next edge; null if that edge has no
			// neighbour.
			for (int i = 0; i < adj_poly._adjs.Count; ++i)
			{
				if (adj_poly._adjs[i]._edge_idx == adj_edge_idx)
					return new Pair<int, PolygonNode>(i, adj_poly);
			}

			return new Pair<int, PolygonNode>(0, null);
		}

		/// <summary>
		/// Get the adjacent polygon's edge index & node of "edge_idx"
		/// </summary>
		/// <param name="edge_idx">edge id</param>
		/// <returns>adjacent polygon's edge index & node</returns>
		public Pair<int, PolygonNode> GetAdjacencyNodeOfEdge(int edge_idx)
		{
			// The first adjacency on the edge wins; with none, the 0 returned is also a valid edge
			// index, so check the node.
			for (int i = 0; i < _adjs.Count; ++i)
			{
				Adjacency adj = _adjs[i];
				if (adj._edge_idx == edge_idx)
					return new Pair<int, PolygonNode>(adj._adj_edge_idx, adj._node);
			}

			return new Pair<int, PolygonNode>(0, null);
		}
	}
}
