/*
 * Keeps a shared stack of reusable lists per element type, guarded by a lock. Callers Claim a list
 * and later Release it, which empties it and pushes it back. Line is a 2D segment in x and z used
 * for side-of-line tests.
 */
namespace PF {
	using System.Collections.Generic;
	public static class ListPool<T> {

		private const int MaxCapacitySearchLength = 8;
		
		private static List<List<T>> pool;
		
		static ListPool () {
			pool = new List<List<T>> ();
		}
		
		public static List<T> Claim () {
			lock (pool) {
				if (pool.Count > 0) {
					List<T> ls = pool[pool.Count-1];
					pool.RemoveAt (pool.Count-1);
					return ls;
				} else {
					return new List<T>();
				}
			}
		}

		public static List<T> Claim (int capacity) {
			lock (pool) {
				if (pool.Count > 0) {
					List<T> ls = null;
					int i = 0;
					// Checks at most 8 lists from the top of the stack for one that already has
					// enough Capacity.
					for (;i<pool.Count && i < MaxCapacitySearchLength; i++) {
						ls = pool[pool.Count-1-i];
						if (ls.Capacity >= capacity) {
							pool.RemoveAt (pool.Count-1-i);
							return ls;		
						}
					}
					if (ls == null)
						ls = new List<T>(capacity);
					else {
						// When none fits, the last list checked is enlarged and swap-removed. With
						// 10 pooled lists, i ends at 8, so pool[2] is taken and pool[9] moves into
						// its slot.
						ls.Capacity = capacity;
						
						pool[pool.Count-i] = pool[pool.Count-1];
						pool.RemoveAt (pool.Count-1);
					}
					return ls;	
				} else {
					return new List<T>(capacity);
				}
			}
		}
		
		public static void Warmup (int count, int size) {
			lock (pool) {
				// Claiming all the lists before releasing any puts count distinct lists in the
				// pool, and the nested locks re-enter without blocking.
				List<T>[] bundle = new List<T>[count];
				for (int r=0;r<count;r++) {
					bundle[r] = Claim (size);
				}
				
				for (int r=0;r<count;r++) {
					Release (bundle[r]);
				}
			}
		}
		
		public static void Release (List<T> list) {
			// The caller must not keep using the list after releasing it.
			list.Clear ();
			lock (pool) {
				pool.Add (list);
			}
		}
		
		public static void Clear () {
			lock (pool) {
				pool.Clear ();
			}
		}
		
		public static int GetSize () {
			return pool.Count;
		}
	}

	public struct Line {
		public Vector _from;
		public Vector _to;

		public Line (float fromX, float fromZ,float toX,float toZ) {
			this._from._x = fromX;
			this._from._z = fromZ;
			this._to._x = toX;
			this._to._z = toZ;
		}

		public Line(Vector from,Vector to) {
			this._from = from;
			this._to = to;
		}

		public Vector GetVector() {
			return Vector.MakeVector(this._from,this._to);
		}

		public float PointRelation(Vector pt) {
				// Gives the sign of the cross product of the edge direction and pt minus _from,
				// where positive means left. For example, (0,0) to (1,0) with pt (0,1) gives
				// 1*1-0*0 = 1.
				return (pt._z-this._from._z)*(this._to._x-this._from._x) - (pt._x-this._from._x)*(this._to._z-this._from._z);
		}

		public float GetLength() {
			return UnityEngine.Mathf.Sqrt(this.GetVector().LengthSquare());
		}

		public static bool PointInLineRight(PF.Vector pt, PF.Line line) {
			return line.PointRelation(pt) < 0;
		}

		public static bool PointInLineOrInLineRight(PF.Vector pt, PF.Line line) {
			return line.PointRelation(pt) <= 0;
		}

		public static bool PointInLineLeft(PF.Vector pt, PF.Line line) {
			return line.PointRelation(pt) > 0;
		}

		public static bool PointInLineOrInLineLeft(PF.Vector pt, PF.Line line) {
			return line.PointRelation(pt) >= 0;
		}
	}
}
