/*
 * Keeps a set of convex outlines on the x-z plane, edited as a draft point list and stored as
 * polygons with parallel selection flags. BuildPolygon turns the draft points into a polygon, the
 * selection and delete methods act on the flag list, and GetPolygon tests a position against every
 * polygon edge. ExportSTO packs polygons into a FreeFallData asset as fixed-point integers, and
 * the two load methods unpack it. Gizmos draw the draft outline and each polygon, colored by
 * selection.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class FreeFallInfo : MonoBehaviour {

	/// <summary>
	/// Used only by LoadSTOForGame: a stored 150000 becomes 1.5 in LoadSTO and 135 in
	/// LoadSTOForGame.
	/// </summary>
	public const int SCALE_RATE = 90;

	[HideInInspector]
	public Vector3[] points;

	[HideInInspector]
	public List<Vector3[]> polygons = new List<Vector3[]>();

	/// <summary>
	/// Kept the same length as polygons, with index i flagging polygons[i]; every add or remove on
	/// one list is paired with the other.
	/// </summary>
	[HideInInspector]
	public List<bool> isSelected = new List<bool>();

	[HideInInspector]
	public int currentSelectedIndex;

	public void Clear() {
		this.points = new Vector3[]{};
		this.isSelected.Clear();
		this.polygons.Clear();
	}

	/// <summary>
	/// Each coordinate is multiplied by 100000 and truncated, so 1.234567 is stored as 123456.
	/// There is one byte vertex count per polygon, and vertices are written flat as x,y,z triples
	/// in polygon order.
	/// </summary>
	public FreeFallData ExportSTO() {
		FreeFallData stoData = ScriptableObject.CreateInstance<FreeFallData>();
		stoData.verticesCount = new byte[this.polygons.Count];
		List<int> writeData = new List<int>();
		for(var i=0;i<this.polygons.Count;i++) {
			Vector3[] polygon = this.polygons[i];
			stoData.verticesCount[i] = (byte)polygon.Length;
			for(var j=0;j<polygon.Length;j++) {
				writeData.Add((int)(polygon[j].x*100000));
				writeData.Add((int)(polygon[j].y*100000));
				writeData.Add((int)(polygon[j].z*100000));
			}
		}
		stoData.vertices = writeData.ToArray();
		return stoData;
	}

	public void LoadSTOForGame(FreeFallData freefall_data) {
		
		this.Clear();
		int verticesLength = 0;
		int idx = 0;
		float x,y,z;
		for(var i=0;i<freefall_data.verticesCount.Length;i++) {
			List<Vector3> polygonStack = new List<Vector3>();
			// Each vertex takes three ints, so a count of 4 consumes 12 entries, and idx advances
			// by that amount to reach the next polygon's first x.
			verticesLength = freefall_data.verticesCount[i]*3;
			for(var j=0;j<verticesLength;j+=3) {
				x = freefall_data.vertices[idx+j];
				y = freefall_data.vertices[idx+j+1];
				z = freefall_data.vertices[idx+j+2];
				polygonStack.Add(new Vector3(x/100000f*SCALE_RATE, y/100000f*SCALE_RATE, z/100000f*SCALE_RATE));
			}
			this.polygons.Add(polygonStack.ToArray());
			this.isSelected.Add(false);
			idx+=verticesLength;
		}

	}

	/// <summary>
	/// Only x and z are tested, so height is ignored, and a point lying on an edge counts as
	/// inside.
	/// </summary>
	public bool IsInFreeFallArea(Vector3 _pos){
		PF.Vector bornOrientation = new PF.Vector (_pos.x, _pos.z);
		int polygonIndex = GetPolygon (bornOrientation);
		return polygonIndex >= 0;
	}

	public void LoadSTO(FreeFallData freefall_data) {
		this.Clear();
		int verticesLength = 0;
		int idx = 0;
		float x,y,z;
		for(var i=0;i<freefall_data.verticesCount.Length;i++) {
			List<Vector3> polygonStack = new List<Vector3>();
			verticesLength = freefall_data.verticesCount[i]*3;
			for(var j=0;j<verticesLength;j+=3) {
				x = freefall_data.vertices[idx+j];
				y = freefall_data.vertices[idx+j+1];
				z = freefall_data.vertices[idx+j+2];
				polygonStack.Add(new Vector3(x/100000f, y/100000f, z/100000f));
			}
			this.polygons.Add(polygonStack.ToArray());
			this.isSelected.Add(false);
			idx+=verticesLength;
		}
	}

	/// <summary>
	/// Needs at least three draft points, and a non-convex outline is only logged. A convex outline
	/// is kept in order when IsConvexEx reports a non-negative turn and reversed otherwise, so
	/// stored polygons share one winding. The new polygon becomes the only selected one, and the
	/// draft points are left unchanged.
	/// </summary>
	public void BuildPolygon() {
		if(this.points.Length > 2) {
			PF.Pair<bool,bool> result = IsConvexEx();
			if(!result.Second) {//check is convex
				CatDebugger.Log("多边形生成失败.由于不是凸多边形");
				if(!result.First) {//check is ccw
					CatDebugger.Log("多边形生成失败.由于不是逆时针添加的顶点");
				}
			}else{
				List<Vector3> polygonStack = new List<Vector3>();

			if(result.First) {
				for(var i=0;i<this.points.Length;i++) {
					polygonStack.Add(this.points[i]);
				}
			}else{
					for(var i=this.points.Length-1;i>=0;i--) {
					polygonStack.Add(this.points[i]);
					}
			}

			this.polygons.Add(polygonStack.ToArray());
			this.currentSelectedIndex = this.polygons.Count-1;
			for(var i=0;i<this.isSelected.Count;i++) {
				this.isSelected[i] = false;
			}
			this.isSelected.Add(true);
			polygonStack = null;
			}
		} 
	}

	public void ClearSelections() {
		for(var i=0;i<this.isSelected.Count;i++) {
			this.isSelected[i] = false; 
		}
		// -1 means no current polygon.
		this.currentSelectedIndex = -1;
	}

	public void SetSingleSelectedIndex(int idx) {
		ClearSelections();
		if(idx>=0 && idx<this.isSelected.Count) {
			this.isSelected[idx] = true;
		}
		// An out-of-range idx selects nothing but is still recorded as current.
		this.currentSelectedIndex = idx;
	}

	public void DeleteSelectedPolygon() {
		// Walking backwards keeps the indices of unvisited entries valid after each RemoveAt.
		for(var i=this.isSelected.Count-1;i>=0;i--) {
			if(this.isSelected[i]) {
				this.polygons.RemoveAt(i);
				this.isSelected.RemoveAt(i);
			}
		}
		// Also drops the draft outline, so OnDrawGizmos stops before drawing any polygons.
		this.points = null;
	}

	/// <summary>
	/// Returns the index of the first polygon containing pt, or -1 if none does.
	/// </summary>
	public int GetPolygon(PF.Vector pt) {
		for(var i=0;i<polygons.Count;i++) {
			if(IncludePoint(polygons[i],pt)) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// pt is inside when it is on or to the left of every edge (PointRelation &gt;= 0). This relies
	/// on the polygon being convex and wound as BuildPolygon stores it.
	/// </summary>
	private bool IncludePoint(Vector3[] polygon, PF.Vector pt) {
		for(var i=0;i<polygon.Length;i++) {
			if(GetEdge(polygon,i).PointRelation(pt)<0) { 
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Edge idx runs from vertex idx to the next vertex, with the last one wrapping back to vertex
	/// 0, projected to x-z. An out-of-range idx yields a zero-length line at the origin.
	/// </summary>
	private PF.Line GetEdge(Vector3[] pts, int idx) {
		if(idx>=pts.Length || idx<0) {
			return new PF.Line(0,0,0,0);
		}
		if(idx == pts.Length - 1) {//如果是最后一个index
			return new PF.Line(new PF.Vector(pts[idx].x,pts[idx].z),new PF.Vector(pts[0].x,pts[0].z));
		}else{
			return new PF.Line(new PF.Vector(pts[idx].x,pts[idx].z),new PF.Vector(pts[idx+1].x,pts[idx+1].z));
		}
	}

	/**
	 *
	 * 检查多边形是不是凸多边形
	 * 
	 * **/
	private PF.Pair<bool,bool> IsConvexEx() {
		// Compares the sign of the cross product of each pair of consecutive edges, including last
		// to first. The first sign sets the expected turn, and any mismatch returns (false,false);
		// otherwise it returns (turn is non-negative, true). Collinear edges give zero, which
		// counts as non-negative.
		bool isLeft = false;
		for(var i=0;i<this.points.Length;i++) {
			double zCross;
			if(i == this.points.Length-1) {
				PF.Line line = GetEdge(this.points,i);
				zCross = PF.Vector.CrossProduct(line.GetVector(), GetEdge(this.points,0).GetVector());
			}else{
				PF.Line line = GetEdge(this.points,i);
				zCross = PF.Vector.CrossProduct(line.GetVector(), GetEdge(this.points,i+1).GetVector());
			}
			if(i == 0) {
				isLeft = zCross >= 0;
			} else {
				if(isLeft != (zCross >= 0)) {
					return new PF.Pair<bool,bool>(false,false);
				}
			}
		}
		return new PF.Pair<bool,bool>(isLeft,true);
	}

	public Bounds GetBounds() {

		Bounds b;
		// With no draft points, falls back to the Collider's bounds, then the Renderer's, else an
		// empty box.
		if(this.points == null || this.points.Length == 0) {
			//If points are null,try to find renderer component
			Collider cd = GetComponent<Collider>();
			Renderer rd = GetComponent<Renderer>();

			if(cd != null) {
				b = cd.bounds;
			}else if (rd != null) {
				b = rd.bounds;
			}else {
				//No way to calculate bounds
				return new Bounds(Vector3.zero,Vector3.zero);
			}
		}else{
			// An identity matrix leaves the box in the points' own coordinates, not world space.
			Matrix4x4 m = Matrix4x4.identity;

			Vector3 min = m.MultiplyPoint3x4(this.points[0]);
			Vector3 max = m.MultiplyPoint3x4(this.points[0]);

			for(int i=0;i<this.points.Length;i++) {
				Vector3 p = m.MultiplyPoint3x4(this.points[i]);
				min = Vector3.Min (min, p);
				max = Vector3.Max (max, p);
			}
			b = new Bounds ((min + max) * 0.5f, max - min);
		}
		
		// A flat outline has zero height, so at least 1 is forced to keep the gizmo cube visible.
		if(b.size.y < 1.0F) {
			b.size = new Vector3(b.size.x,1,b.size.z);
		}
		
		return b;
	}



	private void OnDrawGizmos() {
		OnDrawGizmos(false);
	}

	public void OnDrawGizmosSelected() {
		OnDrawGizmos(true);
	}

	public void OnDrawGizmos(bool selected) {
		// The unselected color uses 0.9 alpha. The selected color is opaque and also draws the
		// bounds box, tinted 90% of the way toward translucent white.
		Color c = !selected ? new Color (227.0F/255, 61.0F/255, 22.0F/255,0.9f) : new Color(227.0F/255, 61.0F/255, 22.0F/255);

		if(selected) {
			Gizmos.color = Color.Lerp (c,new Color (1,1,1,0.2f),0.9f);
			var b = GetBounds();
			Gizmos.DrawCube(b.center, b.size);
			Gizmos.DrawWireCube(b.center,b.size);
		}
		
		if(this.points == null) {
			return;
		}

		Gizmos.color = c;
		Matrix4x4 matrix = transform.localToWorldMatrix;
		
		// The modulo closes the outline from the last point back to the first.
		for (int i=0;i<this.points.Length;i++) 
			Gizmos.DrawLine (matrix.MultiplyPoint3x4(this.points[i]), matrix.MultiplyPoint3x4(this.points[(i+1) % this.points.Length]));

		for (int j=0;j<this.polygons.Count;j++) {
			for(int k=0;k<this.polygons[j].Length;k++) {
				// Selected polygons are drawn green and others yellow, and isSelected must be at
				// least as long as polygons here.
				if (isSelected[j])
					Gizmos.color = Color.green;
				else
					Gizmos.color = Color.yellow;
				Gizmos.DrawLine (matrix.MultiplyPoint3x4(this.polygons[j][k]), matrix.MultiplyPoint3x4(this.polygons[j][(k+1) % this.polygons[j].Length]));
			}

		}

	}

}
