/*
 * Keeps an editable outline and a list of ground polygons on a Unity object, each polygon tagged
 * with a GroundMaterial and a selection flag, working in the x–z plane. BuildPolygon turns the
 * outline into stored polygons: an outline that turns one way throughout is kept whole, and one
 * with mixed turns is made positive in signed area and split by Decompose. The lists polygons,
 * materials and isSelected are indexed together, and each method that adds or removes entries
 * changes all three. GetMaterialTag finds the tag under a position, LoadSTO, ExportSTO and Export
 * move polygons to and from MaterialData or JSON, and the gizmo methods draw everything.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using PF;

namespace PF
{
    public class MaterialGraph : MonoBehaviour
    {
        public GroundMaterial groundMaterial;
        /// <summary>
        /// The outline being edited, in local space; only x and z feed the geometry tests, and a
        /// null value stops gizmo drawing.
        /// </summary>
        [HideInInspector]
        public Vector3[] points;
        /// <summary>
        /// Index of the singly selected polygon: BuildPolygon's convex branch points it at the new
        /// polygon, ClearSelections sets it to -1, and SetSingleSelectedIndex stores whatever index
        /// it gets, even out of range.
        /// </summary>
        [HideInInspector]
        public int currentSelectedIndex = 0;
       
        /// <summary>
        /// Polygon i pairs with materials[i] and isSelected[i], so the three lists must stay the
        /// same length.
        /// </summary>
        [HideInInspector]
        public List<Vector3[]> polygons = new List<Vector3[]>();
        [HideInInspector]
        public List<GroundMaterial> materials = new List<GroundMaterial>();
        [HideInInspector]
        public List<bool> isSelected = new List<bool>();

        /// <summary>
        /// GetBounds raises a box's height to at least this, so a flat outline still gives a box
        /// one unit tall.
        /// </summary>
        private float minBoundsHeight = 1f;
        /// <summary>
        /// 根据着色图多边形 建立 真正寻路用的区格多边形
        /// </summary>
        public void BuildPolygon()
        {
            // Fewer than three points cannot form a polygon, so nothing is built.
            if(points.Length > 2)
            {
                //建立寻路网时仅可使用凸多边形
                Pair<bool, bool> res = IsConvexEx();

                // Mixed turn signs: the outline is split into convex pieces instead of being
                // stored whole.
                if (res.Second == false)
                {
                    //copy an array
                    Vector3[] _points = new Vector3[points.Length];
                    for(int i = 0; i < points.Length; ++i)
                    {
                        _points[i] = points[i];
                    }
                    // The sum of cross products of consecutive vertices is twice the signed area;
                    // for (0,0),(1,0),(1,1),(0,1) the terms are 0,1,1,0, giving 2, and the reverse
                    // order gives -2.
                    float area = 0;
                    for(int i = 0; i < _points.Length; ++i)
                    {
                        area += Vector.CrossProduct(new Vector(_points[i].x, _points[i].z), new Vector(_points[(i + 1) % _points.Length].x, _points[(i + 1) % _points.Length].z));
                    }
                    // Decompose treats a negative turn as a reflex vertex, which only holds when
                    // the area is positive, so a negative-area outline is flipped first.
                    if (area < 0) Array.Reverse(_points);
                    List<Vector3[]> polys = new List<Vector3[]>();
                    Decompose(_points, polys);
                    //非凸多边形，分割建立各区格顶点
                    for(int i = 0; i < polys.Count; ++i)
                    {
                        // Pieces added here start unselected and currentSelectedIndex is
                        // not moved, unlike the convex branch below.
                        polygons.Add(polys[i]);
                        materials.Add(GroundMaterial.Default);
                        isSelected.Add(false);
                    }
                }
                else
                {
                    //建立区格顶点
                    List<Vector3> pts = new List<Vector3>();
                    // A non-negative outline is kept in order; otherwise it is reversed, so stored
                    // polygons share the turn direction IncludePoint tests for.
                    if (res.First == true)
                    {
                        for (int i = 0; i < points.Length; ++i)
                        {
                            pts.Add(points[i]);
                        }
                    }
                    else
                    {
                        //顺时针构建
                        for (int i = points.Length - 1; i >= 0; --i)
                        {
                            pts.Add(points[i]);
                        }
                    }

                    polygons.Add(pts.ToArray());
                    materials.Add(GroundMaterial.Default);
                    // The new polygon becomes the only selected one.
                    currentSelectedIndex = polygons.Count - 1;
                    for(int i = 0; i < isSelected.Count; ++i)
                    {
                        isSelected[i] = false;
                    }
                    isSelected.Add(true);
                    
                    CatDebugger.Log(string.Format("建立多边形共{0}边:", pts.Count));
                    for(int i = 0; i < pts.Count; ++i)
                    {
                        CatDebugger.Log(string.Format("第{0}个：{1}", i, pts[i]));
                    }
                    
                    pts = null;
                }
            }
        }
        
        /// <summary>
        /// Leaves at most one polygon flagged; an out-of-range idx such as -1 flags none but is
        /// still stored as the current index.
        /// </summary>
        public void SetSingleSelectedIndex(int idx)
        {
            ClearSelections();
            if(idx >= 0 && idx < isSelected.Count)
            {
                isSelected[idx] = true;
            }
            currentSelectedIndex = idx;
        }

        public void ClearSelections()
        {
            for(int i = 0; i < isSelected.Count; ++i)
            {
                isSelected[i] = false;
            }
            currentSelectedIndex = -1;
        }

        void OnEnable()
        {
        }
        /// <summary>
        /// 从配置文件加载配置的区格信息
        /// </summary>
        public void LoadSTO(MaterialData material_data)
        {
            isSelected.Clear();
            polygons.Clear();
            materials.Clear();

            int nValueCount = 0;
            int nVerticsIndex = 0;

            for (int i = 0; i < material_data.verticesCount.Length; ++i)
            {
                // Local list that shadows the points field; the edited outline is not changed
                // here.
                List<Vector3> points = new List<Vector3>();
                nValueCount = material_data.verticesCount[i] * 3;
                float nx = 0;
                float ny = 0;
                float nz = 0;
                for (int j = 0; j < nValueCount; j = j + 3)
                {
                    nx = material_data.vertices[nVerticsIndex + j];
                    ny = material_data.vertices[nVerticsIndex + j + 1];
                    nz = material_data.vertices[nVerticsIndex + j + 2];
                    Vector3 point;
                    point.x = nx/100000;
                    point.y = ny/100000;
                    point.z = nz/100000;
                    points.Add(point);
                }
                polygons.Add(points.ToArray());
                isSelected.Add(false);
                materials.Add((GroundMaterial)material_data.materials[i]);
                // Advances past this polygon's values so the next polygon starts where this one
                // ended.
                nVerticsIndex = nVerticsIndex + nValueCount;
            }


        }

        /// <summary>
        /// Reverse of LoadSTO: coordinates are scaled by 100000 and truncated toward zero, so
        /// 1.234567 is stored as 123456, and a round trip keeps five decimals. Vertex counts and
        /// tags are cast to byte and must fit 0–255. Scaled coordinates must fit in an int, about
        /// ±21474 units.
        /// </summary>
        public MaterialData ExportSTO()
        {
            MaterialData material_data = ScriptableObject.CreateInstance<MaterialData>();
            material_data.verticesCount = new byte[polygons.Count];
            material_data.materials = new byte[materials.Count];
            List<int> verts_temp = new List<int>();
            for (int i = 0; i < polygons.Count; ++i)
            {
                Vector3[] polygon = polygons[i];
                material_data.verticesCount[i] = (byte)polygon.Length;
                material_data.materials[i] = (byte)materials[i];
                for (int j = 0; j < polygon.Length; ++j)
                {
                    verts_temp.Add((int)(polygon[j].x * 100000));
                    verts_temp.Add((int)(polygon[j].y * 100000));
                    verts_temp.Add((int)(polygon[j].z * 100000));
                }
            }
            material_data.vertices = verts_temp.ToArray();

            return material_data;
        }

        /// <summary>
        /// Writes a JSON array with one object per polygon, holding its "pts" as x, y, z objects
        /// and its "tag" as the enum's integer value; the file is overwritten.
        /// </summary>
        public void Export(string fileName)
        {
            StringBuilder json = new StringBuilder();

            json.Append("[\n");
            for (int i = 0; i < polygons.Count; ++i)
            {
                Vector3[] polygon = polygons[i];

                json.Append("  {\n");
                json.Append("    \"pts\":\n");
                json.Append("     [\n");

                for (int j = 0; j < polygon.Length; ++j)
                {
                    json.Append("        {\n");
                    json.Append("          \"x\":" + polygon[j].x + ",\n");
                    json.Append("          \"y\":" + polygon[j].y + ",\n");
                    json.Append("          \"z\":" + polygon[j].z + "\n");
                    json.Append("        }");
                    // Commas go between items only, never after the last one.
                    if (j != polygon.Length - 1) json.Append(",");
                    json.Append("\n");
                }

                json.Append("     ],\n");
                json.Append("    \"tag\":" + (int)materials[i] + "\n");
                json.Append("  }");
                if (i != polygons.Count - 1) json.Append(",");
                json.Append("\n");
            }
            json.Append("]");

            using (StreamWriter sw = new StreamWriter(fileName))
            {
                sw.Write(json.ToString());
            }
        }

        /// <summary>
        /// Unity calls this every frame the scene view draws; the selected variant adds the bounds
        /// box.
        /// </summary>
        public void OnDrawGizmos()
        {
            OnDrawGizmos(false);
        }

        public void OnDrawGizmosSelected()
        {
            OnDrawGizmos(true);
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited. The outline is
        /// then set to null, which also stops OnDrawGizmos from drawing any polygons.
        /// </summary>
        public void DeleteSelectedPolygon()
        {
            for (int i = isSelected.Count - 1; i >= 0; --i)
            {
                if(isSelected[i])
                {
                    polygons.RemoveAt(i);
                    materials.RemoveAt(i);
                    isSelected.RemoveAt(i);
                }
            }
            points = null;
        }

        /// <summary>
        /// Retags every selected polygon, so a multi-selection changes together.
        /// </summary>
        public void SetMaterialTag(GroundMaterial tag)
        {
            for (int i = 0; i < isSelected.Count; ++i)
            {
                if (isSelected[i])
                {
                    materials[i] = tag;
                }
            }
        }

        public void Clear()
        {
            // An empty array rather than null keeps gizmo drawing running.
            points = new Vector3[0];
            isSelected.Clear();
            polygons.Clear();
            materials.Clear();
        }

        /// <summary>
        /// Draws in world space through the object's transform. When selected, a mostly white
        /// translucent box from GetBounds comes first: the lerp moves alpha from 1 to 0.28. The box
        /// uses GetBounds as returned, without the transform.
        /// </summary>
        public void OnDrawGizmos(bool selected)
        {
            Color mainColor = !selected ? new Color(0.8901961f, 0.23921569f, 0.08627451f, 0.9f) : new Color(0.8901961f, 0.23921569f, 0.08627451f, 1);

            if (selected)
            {
                Gizmos.color = Color.Lerp(mainColor, new Color(1, 1, 1, 0.2f), 0.9f);
                Bounds bounds = GetBounds();

                Gizmos.DrawCube(bounds.center, bounds.size);
                Gizmos.DrawWireCube(bounds.center, bounds.size);
            }


            var matrix = transform.localToWorldMatrix;

            if (points == null)
            {
                return;
            }

            Gizmos.color = mainColor;

            // The modulo closes the loop by joining the last point back to the first.
            for (int i = 0; i < points.Length; i++)
            {
                Gizmos.DrawLine(matrix.MultiplyPoint3x4(points[i]), matrix.MultiplyPoint3x4(points[(i + 1) % points.Length]));
            }

            // Selected polygons draw green, the others blue.
            for (int i = 0; i < polygons.Count; ++i)
            {
                for (int j = 0; j < polygons[i].Length; j++)
                {
                    // isSelected needs an entry for each piece here.
                    if (isSelected[i])
                    {
                        Gizmos.color = Color.green;
                    }
                    else
                    {
                        Gizmos.color = Color.blue;
                    }
                    var a = polygons[i][j];
                    var b = polygons[i][(j + 1) % polygons[i].Length];

                    Gizmos.DrawLine(matrix.MultiplyPoint3x4(a), matrix.MultiplyPoint3x4(b));
                }
            }

        }

        /// <summary>
        /// Returns the first polygon containing the point, or -1 for none; where polygons overlap,
        /// the lower index wins.
        /// </summary>
        public int GetPolygon(Vector pt)
        {
            for (int i = 0; i < polygons.Count; ++i)
            {
                if (IncludePoint(polygons[i], pt)) return i;
            }

            return -1;
        }

        /// <summary>
        /// Only x and z of the position are used; a point outside every polygon yields
        /// GroundMaterial.Default.
        /// </summary>
        public GroundMaterial GetMaterialTag(Vector3 position)
        {
            int poly = GetPolygon(new Vector(position.x, position.z));

            if (poly != -1)
            { 
                return materials[poly];
            }

            return GroundMaterial.Default;
        }

        //编辑器中静态功能设置
        public bool HasMaterial(GroundMaterial _material)
        {
            // True if any polygon carries this tag.
            return materials.Contains(_material);
        }
        //判断点是否落在某个凸多边形内
        //默认点按顺时针顺序绘制
        private bool IncludePoint(Vector3[] polygon, Vector pt)
        {
            for (int i = 0; i < polygon.Length; ++i)
            {
                Line edge = GetEdge(polygon, i);
                float rel = edge.PointRelation(pt);//点在有向线段左侧为1 右侧为-1， 线上为0
                if (rel < 0) return false;
            }

            return true;
        }
        //取编辑器中存储的所有点bounds
        public Bounds GetBounds()
        {
            // Uses the outline when there is one; otherwise it falls back to the collider, then
            // the renderer, then a zero box.
            Bounds bounds;

            if (points == null || points.Length == 0)
            {
                var collider = this.GetComponent<Collider>();
                var renderer = this.GetComponent<Renderer>();

                if (collider != null)
                {
                    bounds = collider.bounds;
                }
                else if (renderer != null)
                {
                    bounds = renderer.bounds;
                }
                else
                {
                    // Returned before the height floor, so this box stays zero-sized.
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
            }
            else
            {
                // The identity matrix leaves points unchanged, so the box stays in local space
                // while the collider and renderer bounds are in world space.
                var matrix = Matrix4x4.identity;

                var min = matrix.MultiplyPoint3x4(points[0]);
                var max = matrix.MultiplyPoint3x4(points[0]);

                for (int i = 0; i < points.Length; i++)
                {
                    var p = matrix.MultiplyPoint3x4(points[i]);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }

                bounds = new Bounds((min + max) * 0.5f, max - min);
            }

            {
                Vector3 size = bounds.size;
                // A zero-height box from a flat outline of size (4,0,2) becomes (4,1,2).
                if (size.y < minBoundsHeight)
                {
                    bounds.size = new Vector3(size.x, minBoundsHeight, bounds.size.z);
                }
            }
            return bounds;
        }

        /// <summary>
        /// Recursively splits a positive-area polygon into convex pieces. For each vertex b between
        /// a and c, a negative cross of a→b and b→c marks b as reflex. The scan then moves forward
        /// to the first vertex, from i+2 on, that turns non-negatively from a→b, and cuts there.
        /// Triangles are added as they are, and fewer than three vertices add nothing.
        /// </summary>
        public void Decompose(Vector3[] poly, List<Vector3[]> polys)
        {
            if (poly.Length < 3)
                return;
            if (poly.Length == 3)
            {
                polys.Add(poly);
                return;
            }

            for (int i = 1; i <= poly.Length; i++)
            {
                Vector a = new Vector(poly[i - 1].x, poly[i - 1].z);
                Vector b = new Vector(poly[i % poly.Length].x, poly[i % poly.Length].z);
                Vector c = new Vector(poly[(i + 1) % poly.Length].x, poly[(i + 1) % poly.Length].z);

                float crossval = Vector.CrossProduct(Vector.MakeVector(a, b), Vector.MakeVector(b, c));
                if (crossval < 0)
                {
                    int j = i + 1;
                    do
                    {
                        ++j;
                        c = new Vector(poly[j % poly.Length].x, poly[j % poly.Length].z);
                        crossval = Vector.CrossProduct(Vector.MakeVector(a, b), Vector.MakeVector(b, c));
                    } while (crossval < 0);
                    List<Vector3> list = new List<Vector3>();
                    // The inner piece runs from b to poly[j], wrapping; with five vertices, i=2
                    // and j=4 give indices 2,3,4.
                    for (int s = i; s <= j; s++)
                    {
                        list.Add(poly[s % poly.Length]);
                    }
                    Vector3[] inner = list.ToArray();
                    list.Clear();
                    List<Vector3[]> inner_polys = new List<Vector3[]>();
                    this.Decompose(inner, inner_polys);
                    for (int s = 0; s < inner_polys.Count; ++s)
                    {
                        polys.Add(inner_polys[s]);
                    }

                    inner_polys.Clear();
                    // The outer piece keeps the remaining vertices plus both cut ends: with five
                    // vertices, i=2 and j=4 give 1,2,4,0. When j passes the end, for example i=4
                    // and j=6, the pieces are 4,0,1 and 1,2,3,4.
                    for (int s = 1; s <= poly.Length; ++s)
                    {
                        if(j <= poly.Length ? (s <= i || s >= j) : (s <= i && s >= j - poly.Length))
                        list.Add(poly[s % poly.Length]);
                    }
                    Vector3[] outer = list.ToArray();

                    Decompose(outer, inner_polys);
                    for (int s = 0; s < inner_polys.Count; ++s)
                    {
                        polys.Add(inner_polys[s]);
                    }
                    return;
                }
            }
            // No reflex vertex was found, so the polygon is already convex and is added whole.
            polys.Add(poly);
        }

        /// <summary>
        /// 是否是凸 first = IsConvex, second == IsOK
        /// </summary>
        /// <returns></returns>
        private Pair<bool, bool> IsConvexEx()
        {
            bool isConvex = false;
            for (int i = 0; i < points.Length; ++i)
            {
                double res = 0;
                // GetEdge returns a zero line past the end, so the last vertex pairs its edge with
                // edge 0 explicitly.
                if (i == points.Length - 1)
                {
                    Line last_edge = GetEdge(points, i);
                    Line first_edge = GetEdge(points, 0);
                    res = Vector.CrossProduct(last_edge.GetVector(), first_edge.GetVector());
                }
                else
                {
                    Line edge = GetEdge(points, i);
                    Line next_edge = GetEdge(points, i + 1);
                    res = Vector.CrossProduct(edge.GetVector(), next_edge.GetVector());
                }
                if (i == 0)
                {
                    isConvex = res >= 0;
                }
                else
                {
                    if (isConvex != res >= 0)
                    {
                        return new Pair<bool, bool>(false, false);
                    }
                }
            }

            return new Pair<bool, bool>(isConvex, true);
        }


        /// <summary>
        /// Edge idx runs from pts[idx] to the next vertex, projected to x–z, and the last edge
        /// wraps back to the first vertex. An out-of-range idx gives a zero-length line.
        /// </summary>
        private Line GetEdge(Vector3[] pts, int idx)
        {
            if(idx >= pts.Length || idx < 0)
            {
                return new Line(0f, 0f, 0f, 0f);
            }
            else
            {
                if (idx == pts.Length - 1)
                {
                    return new Line(new Vector(pts[idx].x, pts[idx].z), new Vector(pts[0].x, pts[0].z));
                }
                else
                {
                    return new Line(new Vector(pts[idx].x, pts[idx].z), new Vector(pts[idx + 1].x, pts[idx + 1].z));

                }
            }
        }

    }
}
