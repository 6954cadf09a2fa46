/*
 * Plans 2D routes over a navigation mesh of polygons lying in the x–z plane. Polygons come in
 * through Load or Load_ScriptableObject, which pass each one through AddPolygon and then call
 * Build to link polygons that share an edge. FindPath runs a best-first search over those links,
 * turns the crossed edges into portals narrowed by the agent radius, and pulls a corner path
 * through them with a funnel pass. Optimize rewrites the polygon set by fusing and re-splitting
 * neighbours, and it ends with empty adjacency lists, so Build has to run again before FindPath.
 * All search state lives in the single PathFinder instance and its reused lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
namespace PF
{
    /// <summary>
    /// Mutable two-value holder; IsConvexEx returns one, and Optimize uses it as an (adjacency
    /// index, node) record.
    /// </summary>
    public class Pair<T, U>
    {

        public Pair()
        {
        }

        public Pair(T first, U second)
        {
            this.First = first;
            this.Second = second;
        }

        T _first;
        public T First
        {
            get { return this._first; }
            set { this._first = value; }
        }


        U _second;
        public U Second
        {
            get { return this._second; }
            set { this._second = value; }
        }
    };



    public class PathFinder
    {
        private static PathFinder _instance;
        /// <summary>
        /// Created on first read; the setter lets callers swap in another instance, and NavMeshData
        /// loads through whichever instance is current.
        /// </summary>
        public static PathFinder Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PathFinder();
                }
                return _instance;
            }
            set { _instance = value; }
        }

        /// <summary>
        /// The navigation mesh itself; loads, rebuilds and searches all read or replace its
        /// contents, and its order decides which polygon wins when a point lies in several.
        /// </summary>
        public List<PolygonNode> _nodes = new List<PolygonNode>();
        /// <summary>
        /// Open list of the search: a plain list re-sorted each iteration so that the lowest-cost
        /// node sits last.
        /// </summary>
        List<PolygonNode> _bheap = new List<PolygonNode>();
        /// <summary>
        /// Used only to reverse the parent chain; it must be empty between calls, which FindPath
        /// checks before it starts.
        /// </summary>
        Stack<PolygonNode> _stack = new Stack<PolygonNode>();
        /// <summary>
        /// Polygons crossed by the last path, from the start polygon up to the one just before the
        /// destination polygon.
        /// </summary>
        public List<PolygonNode> _result_nodes = new List<PolygonNode>();
        /// <summary>
        /// Output of the last FindPath: the turning points followed by the target; the start point
        /// is not included.
        /// </summary>
        public List<Vector> _result = new List<Vector>();
        /// <summary>
        /// Portals built from the crossed edges, one for each entry in _result_nodes.
        /// </summary>
        List<Line> lines = new List<Line>();

        /// <summary>
        /// Projects both 3D points onto the x–z plane and drops y.
        /// </summary>
        public bool FindPath(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float r)
        {
            return FindPath(new Vector(from.x, from.z), new Vector(to.x, to.z), r);
        }

        /// <summary>
        /// Sorts by descending cost: it returns 1 when n1 is cheaper, so after sorting the cheapest
        /// node is last. Costs 3, 1, 2 sort to 3, 2, 1, and the search takes 1.
        /// </summary>
        static int Cmp(PolygonNode n1, PolygonNode n2)
        {
            return (n1._cost < n2._cost) ? 1 : (n1._cost == n2._cost) ? 0 : -1;
        }

        /// <summary>
        /// Returns false when either point lies outside every polygon, or when no chain of edges at
        /// least 2r long connects them; on success _result holds the path.
        /// </summary>
        public bool FindPath(Vector from, Vector to, float r)
        {
            // _parent doubles as the visited mark, so it is cleared on every node before each
            // search.
            for (int i = 0; i < _nodes.Count; ++i)
            {
                _nodes[i]._parent = null;
            }

            _result.Clear();
            _bheap.Clear();
            if (this._stack.Count != 0)
            {
                throw new Exception("PathFinder / FindPath / => stack is not empty!");
            }

            _result_nodes.Clear();
            PolygonNode source_node = null;
            // The first polygon in _nodes order that contains the point is taken.
            for (int i = 0; i < _nodes.Count; ++i)
            {
                if (_nodes[i]._polygon.IncludePoint(from))
                {
                    source_node = _nodes[i];
                    break;
                }
            }
            if (source_node == null)
            {
                return false;
            }



            PolygonNode dst_node = null;
            for (int i = 0; i < _nodes.Count; ++i)
            {
                if (_nodes[i]._polygon.IncludePoint(to))
                {
                    dst_node = _nodes[i];
                    break;
                }
            }
            if (dst_node == null)
            {
                return false;
            }
            // When both points are in the same polygon the move is straight, so the target alone
            // is the path.
            if (object.ReferenceEquals(source_node, dst_node))
            {
                _result.Add(to);
                return true;
            }
            // The source keeps a null parent, so the separate ReferenceEquals check below is what
            // stops it from being entered again.
            source_node._cost = 0;
            _bheap.Add(source_node);
            bool found = false;
            while (_bheap.Count != 0 && !found)
            {
                // Sorting puts the cheapest node last, and taking it from the end keeps RemoveAt
                // cheap.
                _bheap.Sort(Cmp);
                int indexOfTheLargest = _bheap.Count - 1;
                PolygonNode node = _bheap[indexOfTheLargest];
                _bheap.RemoveAt(indexOfTheLargest);
                for (int i = 0; i < node._adjs.Count; ++i)
                {
                    PolygonNode.Adjacency adj = node._adjs[i];
                    PolygonNode to_node = adj._node;
                    // A node that already has a parent has been reached, so each node is entered
                    // at most once and keeps its first cost.
                    if (to_node._parent != null)
                    {
                        continue;
                    }
                    if (object.ReferenceEquals(to_node, source_node))
                    {
                        continue;
                    }
                    PolygonNode.Adjacency polygon_adjacency = node._adjs[i];


                    // An edge shorter than the agent's diameter is skipped: with r = 0.5, an edge
                    // of length 0.8 cannot be crossed.
                    if (polygon_adjacency._edge_length < r + r)
                    {
                        continue;
                    }
                    // The parent and the index of the adjacency used to get here are stored before
                    // the destination test, so the chain back from dst_node is complete.
                    to_node._parent = node;
                    to_node._parent_adj_idx = i;

                    // The search stops when the destination is first reached, not when it is
                    // popped from the open list.
                    if (object.ReferenceEquals(to_node, dst_node))
                    {
                        found = true;
                        break;
                    }
                    // The path cost adds the center-to-center value that Build stored on the
                    // adjacency.
                    to_node._cost = node._cost + node._adjs[i]._cost;
                    _bheap.Add(to_node);
                }

            }

            if (!found)
            {
                return false;
            }

            // Walks from the destination back through the parents. Each parent records in _adj_idx
            // which of its adjacencies leads to the next node on the path; dst_node itself is
            // never pushed.
            PolygonNode node1 = dst_node;
            PolygonNode node2 = node1._parent;
            while (node2 != null)
            {
                node2._adj_idx = node1._parent_adj_idx;
                _stack.Push(node2);
                node1 = node2;
                node2 = node1._parent;
            }
            // Popping reverses the chain, so _result_nodes runs forward from the source.
            while (_stack.Count != 0)
            {
                _result_nodes.Add(_stack.Pop());
            }






            lines.Clear();
            // Each crossed edge becomes a portal. v is the edge vector divided by its length, and
            // both ends are pulled inward by r along it: an edge of length 10 with r = 1 gives a
            // portal of length 8. The 2r filter in the search keeps that length from going
            // negative.
            for (int i = 0; i < _result_nodes.Count; ++i)
            {
                PolygonNode node = _result_nodes[i];
                PolygonNode.Adjacency adj = node._adjs[node._adj_idx];
                Vector v = node._polygon.GetEdge(adj._edge_idx).GetVector();
                v._x = v._x / adj._edge_length;
                v._z = v._z / adj._edge_length;
                Vector from_point = node._polygon.GetVertex(adj._edge_idx);
                from_point._x = from_point._x + v._x * r;
                from_point._z = from_point._z + v._z * r;
                Vector to_point = node._polygon.GetVertex(adj._edge_idx + 1);
                to_point._x = to_point._x + (-v._x) * r;
                to_point._z = to_point._z + (-v._z) * r;
                lines.Add(new Line(from_point, to_point));
            }
            // At least one portal exists whenever this point is reached, because the source and
            // destination polygons differ.
            if (lines.Count == 0)
            {
                throw new Exception("PathFinder / FindPath / => lines it is empty!");
            }

            Vector a;
            Vector b;
            // a becomes the end of the first portal on the PointInLineLeft side as seen from the
            // start, and b the other end; l1 and l2 are the two funnel sides from the apex through
            // them.
            if (Line.PointInLineLeft(lines[0]._from, new Line(from, lines[0]._to)))
            {
                a = lines[0]._from;
                b = lines[0]._to;
            }
            else
            {
                a = lines[0]._to;
                b = lines[0]._from;
            }
            Line l1 = new Line(from, a);
            Line l2 = new Line(from, b);
            // count1 and count2 hold the index of the portal that last moved l1 or l2, and after a
            // corner the scan restarts just past it. Both stay below i1 inside the inner loop, so
            // lines[count + 1] exists there.
            int count1 = 0;
            int count2 = 0;
            int i1 = 1;
            while (true)
            {
                // Inner pass: narrows the funnel with each portal from i1 on, until the portals
                // run out.
                while (true)
                {
                    if (i1 >= lines.Count)
                    {

                        break;
                    }

                    Line l = lines[i1];
                    if (Line.PointInLineLeft(l._from, l1))
                    {
                        // The whole portal lies beyond l1, so the tip of l1 becomes a turning
                        // point and the new apex, and the funnel is rebuilt from the portal after
                        // the one that set l1.
                        if (Line.PointInLineLeft(l._to, l1))
                        {
                            _result.Add(l1._to);
                            i1 = count1 + 1;
                            if (Line.PointInLineLeft(lines[i1]._from, new Line(l1._to, lines[i1]._to)))
                            {
                                a = lines[i1]._from;
                                b = lines[i1]._to;
                            }
                            else
                            {
                                a = lines[i1]._to;
                                b = lines[i1]._from;
                            }
                            l1._from = l2._from = l1._to;
                            l1._to = a;
                            l2._to = b;
                        }
                        else if (Line.PointInLineOrInLineLeft(l._to, l2))
                        {
                            // The from end lies beyond l1 but the to end is inside l2, so the to
                            // end is this portal's other side and only l2 narrows to it.
                            l2._to = l._to;
                            count2 = i1;
                        }
                    }
                    else if (Line.PointInLineRight(l._from, l2))
                    {
                        // Mirror of the l1 case: a portal wholly beyond l2 makes the tip of l2 a
                        // corner and restarts after count2.
                        if (Line.PointInLineRight(l._to, l2))
                        {
                            _result.Add(l2._to);
                            i1 = count2 + 1;
                            if (Line.PointInLineLeft(lines[i1]._from, new Line(l2._to, lines[i1]._to)))
                            {
                                a = lines[i1]._from;
                                b = lines[i1]._to;
                            }
                            else
                            {
                                a = lines[i1]._to;
                                b = lines[i1]._from;
                            }
                            l2._from = l1._from = l2._to;
                            l1._to = a;
                            l2._to = b;
                        }
                        else if (Line.PointInLineOrInLineRight(l._to, l1))
                        {
                            l1._to = l._to;
                            count1 = i1;
                        }
                    }
                    else if (Line.PointInLineLeft(l._to, l1))
                    {
                        // The from end is inside the funnel and the to end lies beyond l1, so from
                        // is the end on the l2 side and l2 narrows to it.
                        l2._to = l._from;
                        count2 = i1;
                    }
                    else if (Line.PointInLineRight(l._to, l2))
                    {
                        // Mirror case: the to end lies beyond l2, so from narrows l1.
                        l1._to = l._from;
                        count1 = i1;
                    }
                    else
                    {
                        // Both ends are inside the funnel. The portal is oriented against the
                        // apex, as was done for the first portal, both sides narrow, and both
                        // counters point at this portal.
                        if (Line.PointInLineLeft(l._from, new Line(l1._from, l._to)))
                        {
                            l1._to = l._from;
                            l2._to = l._to;
                        }
                        else
                        {
                            l1._to = l._to;
                            l2._to = l._from;
                        }
                        count1 = count2 = i1;
                    }

                    ++i1;
                }

                // After the last portal the target is tested. If it lies beyond one side, that
                // side's tip becomes a corner, and scanning resumes after the portal that set it.
                if (Line.PointInLineLeft(to, l1))
                {
                    _result.Add(l1._to);
                    i1 = count1 + 1;
                    // i1 can equal lines.Count here when count1 is the last portal; then no portal
                    // remains and the target is reached straight from the new corner.
                    if (i1 >= lines.Count)
                    {
                        break;
                    }
                    if (Line.PointInLineLeft(lines[i1]._from, new Line(l1._to, lines[i1]._to)))
                    {
                        a = lines[i1]._from;
                        b = lines[i1]._to;
                    }
                    else
                    {
                        a = lines[i1]._to;
                        b = lines[i1]._from;
                    }
                    l1._from = l2._from = l1._to;
                    l1._to = a;
                    l2._to = b;
                }
                else if (Line.PointInLineRight(to, l2))
                {
                    _result.Add(l2._to);
                    i1 = count2 + 1;
                    if (i1 >= lines.Count)
                    {
                        break;
                    }
                    if (Line.PointInLineLeft(lines[i1]._from, new Line(l2._to, lines[i1]._to)))
                    {
                        a = lines[i1]._from;
                        b = lines[i1]._to;
                    }
                    else
                    {
                        a = lines[i1]._to;
                        b = lines[i1]._from;
                    }
                    l2._from = l1._from = l2._to;
                    l1._to = a;
                    l2._to = b;
                }
                else
                {
                    // The target lies inside the funnel and is visible from the apex, so the path
                    // ends.
                    break;
                }
            }


            _result.Add(to);
            return true;

        }

        public int GetNumPolygons()
        {
            return _nodes.Count;
        }

        /// <summary>
        /// Rejects fewer than 3 points, or a polygon for which IsConvexEx reports false in Second.
        /// When First is false, a new node is built from the vertices in reverse order and the
        /// first node is dropped.
        /// </summary>
        public bool AddPolygon(List<Vector> pts)
        {
            if (pts.Count < 3)
            {
                return false;
            }

            PolygonNode node = new PolygonNode(pts);
            Pair<bool, bool> is_convex_ex = node._polygon.IsConvexEx();
            if (!is_convex_ex.Second)
            {
                return false;

            }

            if (is_convex_ex.First)
            {
                _nodes.Add(node);
            }
            else
            {
                List<Vector> temp_pts = new List<Vector>(node._polygon.GetNumVertices());
                for (int i = node._polygon.GetNumVertices() - 1; i >= 0; --i)
                {
                    temp_pts.Add(node._polygon.GetVertex(i));
                }
                PolygonNode node1 = new PolygonNode(temp_pts);
                _nodes.Add(node1);
            }
            return true;
        }

        /// <summary>
        /// Empties the adjacency lists only; the polygons stay. Until Build runs again, FindPath
        /// can succeed only when both points are in the same polygon.
        /// </summary>
        public void ClearBuild()
        {
            for (int i = 0; i < _nodes.Count; ++i)
            {
                _nodes[i]._adjs.Clear();
            }
        }

        /// <summary>
        /// verticesCount gives each polygon's vertex count, and vertices holds the x,z pairs of all
        /// polygons back to back. The stored integers are divided by 100000, so 250000 becomes 2.5.
        /// If a polygon is rejected, it returns null without running Build and leaves the polygons
        /// added so far in _nodes.
        /// </summary>
        public List<PolygonNode> Load_ScriptableObject(PathFinderData data)
        {
            _nodes.Clear();

            int index = 0;
            int len = 0;
            float tempx;
            float tempz;

            for (int i = 0; i < data.verticesCount.Length; i++)
            {
                List<Vector> pts = new List<Vector>();
                // verticesCount is a byte array, so one polygon holds at most 255 vertices; index
                // advances by two entries per vertex.
                len = data.verticesCount[i] * 2;
                for (int j = 0; j < len; j += 2)
                {

                    tempx = data.vertices[index + j];
                    tempz = data.vertices[index + j + 1];

                    Vector vector;
                    vector._x = tempx / 100000.0f;
                    vector._z = tempz / 100000.0f;
                    pts.Add(vector);
                }

                if (!AddPolygon(pts))
                {
                    AddPolygon(pts);
                    CatDebugger.Log("PathFinder / Load_ScriptableObject / = > Add Polygon Fail!");
                    return null;
                }
                index += len;
            }

            Build();

            // Returns the live _nodes list rather than a copy, so later loads change what callers
            // hold.
            return _nodes;
        }




        /// <summary>
        /// Expects a JSON array of polygons, each an array of objects with x and z fields. A root
        /// that is not an array adds nothing but still runs Build. A JsonException is logged and
        /// stops loading, and Build still runs on the polygons added so far.
        /// </summary>
        public List<PolygonNode> Load(string _navData)
        {
            _nodes.Clear();
            JsonData jd = JsonMapper.ToObject(_navData);
            if (jd.IsArray == true)
            {
                try
                {
                    JsonData j = null;
                    for (int i = 0; i < jd.Count; ++i)
                    {
                        j = jd[i];
                        List<Vector> pts = null;
                        if (j.IsArray == true)
                        {
                            pts = new List<Vector>();
                            for (int k = 0; k < j.Count; ++k)
                            {
                                Vector vector;
                                vector._x = float.Parse(j[k]["x"].ToString());
                                vector._z = float.Parse(j[k]["z"].ToString());
                                pts.Add(vector);
                            }
                        }
                        if (!AddPolygon(pts))
                        {
                            CatDebugger.Log("PathFinder / Load / = > Add Polygon Fail!");
                            return null;
                        }
                    }
                }
                catch (JsonException e)
                {
                    CatDebugger.Log(e.ToString());
                }
            }

            Build();

            return _nodes;
        }

        /// <summary>
        /// Links every pair of polygons that share an edge, walked in opposite directions, with
        /// exact vertex equality. Each match adds an Adjacency to the scanning polygon only;
        /// because the other polygon is scanned as well, the link appears on both sides. The work
        /// grows with polygons squared times vertices squared.
        /// </summary>
        public void Build()
        {
            ClearBuild();
            for (int i = 0; i < _nodes.Count; ++i)
            {
                PolygonNode node = _nodes[i];
                for (int j = 0; j < node._polygon.GetNumVertices(); ++j)
                {
                    Vector from = node._polygon.GetVertex(j);
                    // On the last edge, j + 1 equals the vertex count, so closing the polygon
                    // relies on GetVertex wrapping the index.
                    Vector to = node._polygon.GetVertex(j + 1);
                    int edge_idx = j;
                    for (int k = 0; k < _nodes.Count; ++k)
                    {
                        PolygonNode adj_node = _nodes[k];

                        if (object.ReferenceEquals(adj_node, node))
                        {
                            continue;
                        }
                        for (int t = 0; t < adj_node._polygon.GetNumVertices(); ++t)
                        {
                            Vector adj_node_from = adj_node._polygon.GetVertex(t);
                            if (adj_node_from != from)
                            {
                                continue;
                            }
                            // The previous vertex, wrapped explicitly: t = 0 looks at the last
                            // vertex.
                            int adj_node_to_pt_idx = t == 0 ? adj_node._polygon.GetNumVertices() - 1 : t - 1;
                            Vector adj_node_to_pt = adj_node._polygon.GetVertex(adj_node_to_pt_idx);
                            if (adj_node_to_pt != to)
                            {
                                continue;
                            }
                            PolygonNode.Adjacency adj;
                            adj._edge_idx = edge_idx;
                            // adj_edge_idx is the neighbour's edge from vertex t − 1 to t, which
                            // is the shared edge in the neighbour's own numbering.
                            adj._adj_edge_idx = adj_node_to_pt_idx;
                            adj._node = adj_node;
                            adj._edge_length = node._polygon.GetEdge(edge_idx).GetLength();
                            // The cost is the value Normalize returns for the vector between the
                            // two centers; FindPath adds these up as the path cost.
                            adj._cost = Vector.MakeVector(node._polygon.GetCenter(), adj_node._polygon.GetCenter()).Normalize();
                            node._adjs.Add(adj);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Recursively splits a polygon at the first vertex where consecutive edges turn with a
        /// negative cross product, appending the pieces to polys. Triangles and polygons with no
        /// such turn are appended whole; fewer than three vertices throws.
        /// </summary>
        public void Decompose(Polygon poly, List<Polygon> polys)
        {
            if (poly.GetNumVertices() < 3)
            {
                throw new Exception("PathFinder / Decompose / => poly.GetNumVertices() < 3");
            }
            if (poly.GetNumVertices() == 3)
            {
                polys.Add(poly);
                return;
            }
            // i runs up to the vertex count, so i + 1 and later indexes pass the end and rely on
            // GetVertex wrapping.
            for (int i = 1; i <= poly.GetNumVertices(); ++i)
            {
                Vector v0 = poly.GetVertex(i - 1);
                Vector v1 = poly.GetVertex(i);
                Vector v2 = poly.GetVertex(i + 1);
                if (Vector.CrossProduct(Vector.MakeVector(v0, v1), Vector.MakeVector(v1, v2)) < 0)
                {
                    // Moves j forward until the turn from v0 and v1 to vertex j is no longer
                    // negative; vertices i through j then form one piece, cut along the chord from
                    // v1 to vertex j.
                    int j = i + 1;
                    do
                    {
                        v2 = poly.GetVertex(++j);
                    }
                    while (Vector.CrossProduct(Vector.MakeVector(v0, v1), Vector.MakeVector(v1, v2)) < 0);

                    List<Vector> pts = new List<Vector>();
                    for (int k = i; k <= j; ++k)
                    {
                        pts.Add(poly.GetVertex(k));
                    }

                    Polygon poly_1 = new Polygon(pts);
                    List<Polygon> polys_1 = new List<Polygon>();
                    Decompose(poly_1, polys_1);
                    for (int k = 0; k < polys_1.Count; ++k)
                    {
                        polys.Add(polys_1[k]);
                    }
                    polys_1.Clear();

                    pts = new List<Vector>();
                    // The remainder keeps indexes up to i and from j on; when j has run past the
                    // vertex count, the wrapped range is used instead.
                    for (int t = 1; t < poly.GetNumVertices(); ++t)
                    {
                        if (j <= poly.GetNumVertices() ? (t <= i || t >= j) : (t <= i && t >= j - poly.GetNumVertices()))
                        {
                            pts.Add(poly.GetVertex(t));
                        }
                    }

                    Polygon poly_2 = new Polygon(pts);
                    Decompose(poly_2, polys_1);
                    for (int k = 0; k < polys_1.Count; ++k)
                    {
                        polys.Add(polys_1[k]);
                    }
                    return;
                }
            }
            polys.Add(poly);
        }

        /// <summary>
        /// Rewrites _nodes in two phases and ends with ClearBuild. Phase one follows
        /// NextCircularAdjacencyNode chains that close back on a node, fuses the ring into one
        /// outline, splits it with Decompose and replaces the ring. Phase two repeatedly fuses
        /// adjacent pairs whose two joints have no negative turn.
        /// </summary>
        public void Optimize()
        {
            bool reset = true;
            // Each change restarts from a fresh Build, because the adjacency indexes of the old
            // set no longer match _nodes.
            while (reset)
            {
                reset = false;
                Build();
                foreach (PolygonNode node_1 in _nodes)
                {
                    // A node with at most one neighbour cannot close a ring.
                    if (node_1._adjs.Count <= 1)
                    {
                        continue;
                    }
                    for (int k = 0; k < node_1._adjs.Count; ++k)
                    {
                        Stack<Pair<int, PolygonNode>> record_stack = new Stack<Pair<int, PolygonNode>>();
                        record_stack.Push(new Pair<int, PolygonNode>(k, node_1));
                        bool complete = false;
                        // Follows the chain from adjacency k. A null node ends the chain without
                        // closing it, and reaching node_1 again closes it. Each node visited is
                        // pushed with the index the chain returned for it.
                        for (Pair<int, PolygonNode> record = node_1.NextCircularAdjacencyNode(k);
                            record.Second != null;
                            record = record.Second.NextCircularAdjacencyNode(record.First))
                        {
                            if (object.ReferenceEquals(record.Second, node_1))
                            {
                                complete = true;
                                break;
                            }
                            record_stack.Push(record);
                        }

                        if (!complete)
                        {
                            continue;
                        }

                        // Popping walks the ring in reverse. Each node contributes n − 1 vertices
                        // starting just after its recorded adjacency's edge, so that edge's start
                        // vertex is left out.
                        List<PolySegmentInfo> v = new List<PolySegmentInfo>();
                        while (record_stack.Count != 0)
                        {
                            Pair<int, PolygonNode> record = record_stack.Peek();
                            PolygonNode node = record.Second;
                            if (record.First >= node._adjs.Count)
                            {
                                throw new Exception("PathFinder / Optimize / => record.First > node1._adjs.Count");
                            }
                            PolygonNode.Adjacency adj = node._adjs[record.First];
                            PolySegmentInfo s;
                            s._node = node;
                            s._pts = new List<Vector>();
                            int start = adj._edge_idx + 1;
                            int end = start + node._polygon.GetNumVertices() - 2;
                            for (int j = start; j <= end; ++j)
                            {
                                s._pts.Add(node._polygon.GetVertex(j));
                            }


                            v.Add(s);
                            record_stack.Pop();

                        }


                        List<Vector> pts = new List<Vector>();
                        foreach (PolySegmentInfo s in v)
                        {
                            // Dropping each segment's last point leaves n − 2 vertices per node; a
                            // quadrilateral in the ring contributes two.
                            for (int j = 0; j < s._pts.Count - 1; ++j)
                            {
                                pts.Add(s._pts[j]);
                            }
                        }

                        Polygon poly = new Polygon(pts);
                        List<Polygon> polys = new List<Polygon>();
                        Decompose(poly, polys);

                        List<PolygonNode> nodes = new List<PolygonNode>();
                        foreach (Polygon p in polys)
                        {
                            nodes.Add(new PolygonNode(p));
                        }
                        ClearBuild();
                        List<int> remove_indexs = new List<int>();

                        for (int index = 0; index < _nodes.Count; ++index)
                        {
                            PolygonNode node_2 = _nodes[index];
                            for (int j = 0; j < v.Count; ++j)
                            {
                                if (object.ReferenceEquals(v[j]._node, node_2))
                                {
                                    remove_indexs.Add(index);
                                    break;
                                }
                            }
                        }
                        // Indexes are removed from highest to lowest so that each RemoveAt leaves
                        // the remaining ones valid: [1, 4] removes 4 and then 1.
                        remove_indexs.Sort((int l, int r) =>
                        {
                            return l < r ? 1 : l == r ? 0 : -1;
                        });
                        for (int index = 0; index < remove_indexs.Count; ++index)
                        {
                            _nodes.RemoveAt(remove_indexs[index]);
                        }
                        foreach (PolygonNode n in nodes)
                        {
                            _nodes.Add(n);
                        }

                        // _nodes was changed inside the foreach over it, so both loops must exit
                        // now; continuing would make the enumerator throw.
                        reset = true;
                        break;
                    }
                    if (reset)
                    {
                        break;
                    }
                }
            }

            // Phase two relies on the adjacencies from phase one's last Build, which ran on the
            // final node set.
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = 0; i < _nodes.Count && !merged; ++i)
                {
                    PolygonNode node_1 = _nodes[i];
                    foreach (PolygonNode.Adjacency adj in node_1._adjs)
                    {
                        // l1 and l2 form the joint at the shared edge's start, going from node_1's
                        // previous vertex into the neighbour's next vertex. A negative cross
                        // product there would leave a negative turn after fusing, so the pair is
                        // skipped; l3 and l4 test the other end of the shared edge.
                        Line l1 = new Line(node_1._polygon.GetVertex(adj._edge_idx + node_1._polygon.GetNumVertices() - 1),
                             adj._node._polygon.GetVertex(adj._adj_edge_idx + 1));
                        Line l2 = new Line(adj._node._polygon.GetVertex(adj._adj_edge_idx + 1), adj._node._polygon.GetVertex(adj._adj_edge_idx + 2));
                        if (Vector.CrossProduct(l1.GetVector(), l2.GetVector()) < 0)
                        {
                            continue;
                        }

                        Line l3 = new Line(adj._node._polygon.GetVertex(adj._adj_edge_idx + adj._node._polygon.GetNumVertices() - 1),
                            node_1._polygon.GetVertex(adj._edge_idx + 1));
                        Line l4 = new Line(node_1._polygon.GetVertex(adj._edge_idx + 1), node_1._polygon.GetVertex(adj._edge_idx + 2));
                        if (Vector.CrossProduct(l3.GetVector(), l4.GetVector()) < 0)
                        {
                            continue;
                        }
                        // The fused outline takes node_1's vertices after the shared edge's start
                        // and the neighbour's vertices in the same way, n1 − 1 plus n2 − 1 points,
                        // so two triangles become a quadrilateral.
                        List<Vector> pts = new List<Vector>();
                        int start = adj._edge_idx + 1;
                        int end = start + node_1._polygon.GetNumVertices() - 2;
                        for (int j = start; j <= end; ++j)
                        {
                            pts.Add(node_1._polygon.GetVertex(j));
                        }
                        start = adj._adj_edge_idx + 1;
                        end = start + adj._node._polygon.GetNumVertices() - 2;
                        for (int j = start; j <= end; ++j)
                        {
                            pts.Add(adj._node._polygon.GetVertex(j));
                        }
                        ClearBuild();
                        // adj_node_idx starts at i as a not-found mark, because the neighbour is
                        // never node i itself.
                        int adj_node_idx = i;
                        for (int t = 0; t < _nodes.Count; ++t)
                        {
                            PolygonNode node_3 = _nodes[t];
                            if (object.ReferenceEquals(node_3, adj._node))
                            {
                                adj_node_idx = t;
                                break;
                            }
                        }
                        if (adj_node_idx == i)
                        {
                            throw new Exception("PathFinder / Optimize / => adj_node_idx == i");
                        }
                        // The higher index is removed first so that the lower one stays valid.
                        if (adj_node_idx < i)
                        {
                            _nodes.RemoveAt(i);
                            _nodes.RemoveAt(adj_node_idx);
                        }
                        else
                        {
                            _nodes.RemoveAt(adj_node_idx);
                            _nodes.RemoveAt(i);
                        }
                        _nodes.Add(new PolygonNode(pts));
                        Build();

                        // Build changed node_1._adjs while the foreach is enumerating it, so the
                        // loop ends here and the scan restarts from the first node.
                        merged = true;
                        break;
                    }
                }
            }

            ClearBuild();
        }


        /// <summary>
        /// Polygon is a value type here, so no match comes back as null; the first containing
        /// polygon in _nodes order wins.
        /// </summary>
        public Polygon? GetPolygonIncludePoint(Vector pt)
        {
            for (int i = 0; i < _nodes.Count; ++i)
            {
                PolygonNode node = _nodes[i];
                if (node._polygon.IncludePoint(pt))
                {
                    return node._polygon;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the same search but returns the node, or null when no polygon contains the point.
        /// </summary>
        public PolygonNode GetPolygonNodeIncludePoint(Vector pt)
        {
            for (int i = 0; i < _nodes.Count; ++i)
            {
                PolygonNode node = _nodes[i];
                if (node._polygon.IncludePoint(pt))
                {
                    return node;
                }
            }
            return null;
        }
    }

}
