using System.Collections.Generic;
using UnityEngine;

namespace PF
{
	/// <summary>
	/// Path-following part of an actor (or an obstacle such as a breakable): keeps its ground
	/// position in _pos, asks the path finder for a route through the navigation polygons and walks
	/// the actor along it in ProcessMove. Every enabled one is registered, so actors can test
	/// their circles against each other.
	/// </summary>
	public class MovingObject : MonoBehaviour
	{
		/// <summary>
		/// Radius of a moving object that is not an actor.
		/// </summary>
		const float ObstacleRadius = 0.5f;

		/// <summary>
		/// How close a waypoint must be to count as reached.
		/// </summary>
		const float ArriveDistance = 0.05f;

		static List<MovingObject> s_Objects = new List<MovingObject>();

		public Vector _pos;

		Actor m_Actor;
		PathFinder m_PathFinder;
		MovingState m_MovingState = MovingState.Stop;
		bool m_IsPathFindingFinished = true;

		List<Vector> m_Path = new List<Vector>();
		int m_PathIndex;

		TargetType m_TargetType = TargetType.None;
		Vector m_Dest;
		MovingObject m_Target;
		float m_TargetDistance;

		void Awake()
		{
			m_Actor = GetComponent<Actor>();
			_pos = new Vector(transform.position.x, transform.position.z);
		}

		void OnEnable()
		{
			if (!s_Objects.Contains(this))
			{
				s_Objects.Add(this);
			}
			if (m_MovingState == MovingState.Null)
			{
				m_MovingState = MovingState.Stop;
			}
		}

		void OnDisable()
		{
			s_Objects.Remove(this);
			ClearRoute();
			m_MovingState = MovingState.Null;
		}

		void OnDestroy()
		{
			s_Objects.Remove(this);
		}

		public MovingState MovingState
		{
			get { return m_MovingState; }
		}

		/// <summary>
		/// True once the last route has been walked or given up; the AI sets it to ask for a new one.
		/// </summary>
		public bool IsPathFindingFinished
		{
			get { return m_IsPathFindingFinished; }
			set { m_IsPathFindingFinished = value; }
		}

		/// <summary>
		/// The path finder routes are asked from; the shared one unless a stage gave its own.
		/// </summary>
		public PathFinder PathFinder
		{
			get { return m_PathFinder != null ? m_PathFinder : PathFinder.Instance; }
		}

		public void SetPathFinder(PathFinder _pathFinder)
		{
			m_PathFinder = _pathFinder;
		}

		float Radius
		{
			get { return m_Actor != null ? m_Actor.GetRadius() : ObstacleRadius; }
		}

		#region polygons
		/// <summary>
		/// Index of the first polygon of the shared path finder that holds the point, or -1.
		/// </summary>
		public static int GetPointInPolygonIndex(Vector3 _point)
		{
			return GetPolygonIndex(PathFinder.Instance, new Vector(_point.x, _point.z));
		}

		static int GetPolygonIndex(PathFinder _pathFinder, Vector _point)
		{
			if (_pathFinder == null)
			{
				return -1;
			}
			for (int i = 0; i < _pathFinder._nodes.Count; ++i)
			{
				if (_pathFinder._nodes[i]._polygon.IncludePoint(_point))
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsPointInPolygons(Vector3 _point)
		{
			return GetPolygonIndex(PathFinder, new Vector(_point.x, _point.z)) != -1;
		}

		/// <summary>
		/// The farthest point on the way from _from to _to that can be walked without leaving the
		/// polygons: _to itself when the whole way is walkable, _from when no step is. With
		/// _keepClear the point stops _radius short of the border it runs into. The height is
		/// _from's.
		/// </summary>
		public static Vector3 GetNearestPosition(Vector3 _from, Vector3 _to, float _radius, bool _keepClear = true)
		{
			Vector from = new Vector(_from.x, _from.z);
			Vector to = new Vector(_to.x, _to.z);
			float reach = WalkableRatio(PathFinder.Instance, from, to);
			if (reach >= 1f)
			{
				return new Vector3(_to.x, _from.y, _to.z);
			}

			Vector way = Vector.MakeVector(from, to);
			float length = Mathf.Sqrt(way.LengthSquare());
			float distance = reach * length;
			if (_keepClear)
			{
				distance -= _radius;
			}
			if (distance <= 0f || length <= 0f)
			{
				return _from;
			}
			float ratio = distance / length;
			return new Vector3(_from.x + way._x * ratio, _from.y, _from.z + way._z * ratio);
		}

		/// <summary>
		/// How far along from -> to (0..1) the way stays inside the polygons, crossing from one
		/// polygon into the next where they touch; 0 when _from is outside all of them.
		/// </summary>
		static float WalkableRatio(PathFinder _pathFinder, Vector _from, Vector _to)
		{
			int index = GetPolygonIndex(_pathFinder, _from);
			if (index == -1)
			{
				return 0f;
			}
			float reached = 0f;
			// A convex polygon is left at most once, so each step moves on to another polygon;
			// the count bounds the walk.
			for (int step = 0; step <= _pathFinder._nodes.Count; ++step)
			{
				Polygon polygon = _pathFinder._nodes[index]._polygon;
				if (polygon.IncludePoint(_to))
				{
					return 1f;
				}
				float exit = ExitRatio(polygon, _from, _to, reached);
				if (exit <= reached)
				{
					return reached;
				}
				reached = exit;
				Vector way = Vector.MakeVector(_from, _to);
				float length = Mathf.Sqrt(way.LengthSquare());
				// A point just past the exit decides which polygon the way goes on in.
				float nudge = length > 0f ? 0.001f / length : 1f;
				Vector beyond = PFMath.LinearInterpolation(_from, _to, Mathf.Min(1f, exit + nudge));
				int next = GetPolygonIndex(_pathFinder, beyond);
				if (next == -1)
				{
					return reached;
				}
				index = next;
			}
			return reached;
		}

		/// <summary>
		/// Where (0..1) the segment leaves a convex polygon it is inside of at _start.
		/// </summary>
		static float ExitRatio(Polygon _polygon, Vector _from, Vector _to, float _start)
		{
			float exit = 1f;
			for (int i = 0; i < _polygon.GetNumEdges(); ++i)
			{
				Line edge = _polygon.GetEdge(i);
				float relFrom = edge.PointRelation(_from);
				float relTo = edge.PointRelation(_to);
				// Only an edge the segment crosses from the inside to the outside bounds it.
				if (relTo < 0f && relFrom > relTo)
				{
					float t = relFrom / (relFrom - relTo);
					if (t >= _start && t < exit)
					{
						exit = t;
					}
				}
			}
			return exit;
		}

		/// <summary>
		/// Keeps a networked move inside the polygons. A target outside is slid along the border
		/// it crosses; if that is still outside, the move is dropped (_to becomes _from). First
		/// tells whether _to was changed, Second whether it ends inside.
		/// </summary>
		public Pair<bool, bool> TrySetAndAdjustPos(Vector _from, ref Vector _to, Vector _dir)
		{
			PathFinder pathFinder = PathFinder;
			if (GetPolygonIndex(pathFinder, _to) != -1)
			{
				return new Pair<bool, bool>(false, true);
			}
			int index = GetPolygonIndex(pathFinder, _from);
			if (index == -1)
			{
				return new Pair<bool, bool>(false, false);
			}

			Polygon polygon = pathFinder._nodes[index]._polygon;
			Vector motion = Vector.MakeVector(_from, _to);
			if (motion.LengthSquare() <= 0f)
			{
				motion = _dir;
			}
			for (int i = 0; i < polygon.GetNumEdges(); ++i)
			{
				Line edge = polygon.GetEdge(i);
				if (edge.PointRelation(_to) >= 0f)
				{
					continue;
				}
				Vector along = edge.GetVector();
				along.Normalize();
				float slide = Vector.DotProduct(motion, along);
				Vector slid = new Vector(_from._x + along._x * slide, _from._z + along._z * slide);
				if (GetPolygonIndex(pathFinder, slid) != -1)
				{
					_to = slid;
					return new Pair<bool, bool>(true, true);
				}
			}
			_to = _from;
			return new Pair<bool, bool>(true, false);
		}
		#endregion

		#region routes
		/// <summary>
		/// Whether a route for this object's radius leads from its position to _target; the route
		/// found is kept but not walked.
		/// </summary>
		public bool FindPath(Vector3 _target)
		{
			return FindRoute(new Vector(_target.x, _target.z));
		}

		bool FindRoute(Vector _dest)
		{
			PathFinder pathFinder = PathFinder;
			m_Path.Clear();
			m_PathIndex = 0;
			if (pathFinder == null || !pathFinder.FindPath(_pos, _dest, Radius))
			{
				return false;
			}
			m_Path.AddRange(pathFinder._result);
			return true;
		}

		/// <summary>
		/// Starts walking to _dest. False when there is no route or the object is already there.
		/// Asking again for the destination being walked to keeps the current route.
		/// </summary>
		public bool GoToPosition(Vector _dest)
		{
			if (m_MovingState == MovingState.Move && m_TargetType == TargetType.Position && m_Dest == _dest)
			{
				return true;
			}
			if (Vector.MakeVector(_pos, _dest).LengthSquare() <= ArriveDistance * ArriveDistance)
			{
				Stop();
				return false;
			}
			if (!FindRoute(_dest))
			{
				Stop();
				return false;
			}
			m_TargetType = TargetType.Position;
			m_Target = null;
			m_Dest = _dest;
			StartRoute();
			return true;
		}

		/// <summary>
		/// Starts walking towards another moving object until the gap between the two circles is at
		/// most _distance. False when it is already that close or cannot be reached.
		/// </summary>
		public bool GoToTarget(MovingObject _target, float _distance)
		{
			if (_target == null)
			{
				return false;
			}
			m_TargetDistance = _distance;
			if (IsCloseToTarget(_target))
			{
				Stop();
				return false;
			}
			if (!FindRoute(_target._pos))
			{
				Stop();
				return false;
			}
			m_TargetType = TargetType.Object;
			m_Target = _target;
			m_Dest = _target._pos;
			StartRoute();
			return true;
		}

		bool IsCloseToTarget(MovingObject _target)
		{
			float gap = Mathf.Sqrt(Vector.MakeVector(_pos, _target._pos).LengthSquare()) - Radius - _target.Radius;
			return gap <= m_TargetDistance;
		}

		void StartRoute()
		{
			m_PathIndex = 0;
			m_MovingState = MovingState.Move;
			m_IsPathFindingFinished = false;
			FaceWaypoint();
		}

		void FaceWaypoint()
		{
			if (m_Actor != null && m_PathIndex < m_Path.Count)
			{
				Vector way = Vector.MakeVector(_pos, m_Path[m_PathIndex]);
				if (way.LengthSquare() > 0f)
				{
					m_Actor.DestDir = new Vector3(way._x, 0f, way._z);
				}
			}
		}

		void ClearRoute()
		{
			m_Path.Clear();
			m_PathIndex = 0;
			m_Target = null;
			m_TargetType = TargetType.None;
		}

		public void Stop()
		{
			ClearRoute();
			if (m_MovingState != MovingState.Null)
			{
				m_MovingState = MovingState.Stop;
			}
			m_IsPathFindingFinished = true;
		}

		/// <summary>
		/// Walks one frame along the route at the actor's move speed. An actor standing in the way
		/// is passed on whichever side is free (DetourCW / DetourCCW); with both sides taken the
		/// object waits (HemInWait). At the end of the route the actor stands.
		/// </summary>
		public void ProcessMove()
		{
			if (m_Actor == null)
			{
				return;
			}
			_pos = new Vector(m_Actor.Position.x, m_Actor.Position.z);
			if (m_MovingState == MovingState.Stop || m_MovingState == MovingState.Null)
			{
				return;
			}

			if (m_TargetType == TargetType.Object)
			{
				if (m_Target == null || !m_Target.isActiveAndEnabled)
				{
					Arrive();
					return;
				}
				if (IsCloseToTarget(m_Target))
				{
					Arrive();
					return;
				}
				// A target that moved away from the route's end is routed to afresh.
				if (Vector.MakeVector(m_Dest, m_Target._pos).LengthSquare() > m_Target.Radius * m_Target.Radius)
				{
					MovingObject target = m_Target;
					if (!GoToTarget(target, m_TargetDistance))
					{
						return;
					}
				}
			}

			while (m_PathIndex < m_Path.Count
				&& Vector.MakeVector(_pos, m_Path[m_PathIndex]).LengthSquare() <= ArriveDistance * ArriveDistance)
			{
				++m_PathIndex;
				FaceWaypoint();
			}
			if (m_PathIndex >= m_Path.Count)
			{
				Arrive();
				return;
			}

			Vector waypoint = m_Path[m_PathIndex];
			Vector way = Vector.MakeVector(_pos, waypoint);
			float distance = way.Normalize();
			float step = m_Actor.MoveSpeed * Time.deltaTime;
			Vector3 position = m_Actor.Position;
			Vector3 direction = new Vector3(way._x, 0f, way._z);

			if (step >= distance)
			{
				if (!IsBlocked(position, new Vector3(waypoint._x, position.y, waypoint._z)))
				{
					m_Actor.MoveToDest(new Vector3(waypoint._x, position.y, waypoint._z), false);
					m_MovingState = MovingState.Move;
				}
				else
				{
					m_MovingState = MovingState.HemInWait;
				}
			}
			else if (!IsBlocked(position, position + direction * step))
			{
				m_Actor.ProcessMoveDir(direction, m_Actor.MoveSpeed);
				m_MovingState = MovingState.Move;
			}
			else
			{
				Vector3 cw = new Vector3(direction.z, 0f, -direction.x);
				Vector3 ccw = -cw;
				if (!IsBlocked(position, position + cw * step) && IsPointInPolygons(position + cw * step))
				{
					m_Actor.ProcessMoveDir(cw, m_Actor.MoveSpeed);
					m_MovingState = MovingState.DetourCW;
				}
				else if (!IsBlocked(position, position + ccw * step) && IsPointInPolygons(position + ccw * step))
				{
					m_Actor.ProcessMoveDir(ccw, m_Actor.MoveSpeed);
					m_MovingState = MovingState.DetourCCW;
				}
				else
				{
					m_MovingState = MovingState.HemInWait;
				}
			}
			_pos = new Vector(m_Actor.Position.x, m_Actor.Position.z);
		}

		void Arrive()
		{
			// A route to a position ends on it (the UGC raid's lane walk waits for its exact corner).
			if (m_Actor != null && m_TargetType == TargetType.Position)
			{
				m_Actor.MoveToDest(new Vector3(m_Dest._x, m_Actor.Position.y, m_Dest._z), false);
			}
			Stop();
			if (m_Actor != null)
			{
				m_Actor.Stand();
			}
		}
		#endregion

		#region collisions
		/// <summary>
		/// The first other live actor whose circle overlaps a circle of this object's radius plus
		/// _extraRadius around _position.
		/// </summary>
		public Actor CollideWithOther(Vector3 _position, float _extraRadius)
		{
			return Collide(_position, _extraRadius, false);
		}

		/// <summary>
		/// As CollideWithOther, but only actors of another group count.
		/// </summary>
		public Actor CollideWithOtherGroup(Vector3 _position, float _extraRadius)
		{
			return Collide(_position, _extraRadius, true);
		}

		/// <summary>
		/// A step is blocked by an actor it would overlap and come closer to, so actors that
		/// already overlap can still move apart.
		/// </summary>
		bool IsBlocked(Vector3 _from, Vector3 _to)
		{
			Vector from = new Vector(_from.x, _from.z);
			Vector to = new Vector(_to.x, _to.z);
			Circle self = new Circle(to, Radius);
			for (int i = 0; i < s_Objects.Count; ++i)
			{
				MovingObject other = s_Objects[i];
				if (other == this || other == m_Target || other.m_Actor == null || other.m_Actor.ActorData == null || other.m_Actor.ActorData.IsDead())
				{
					continue;
				}
				if (self.Intersect(new Circle(other._pos, other.Radius))
					&& Vector.MakeVector(to, other._pos).LengthSquare() < Vector.MakeVector(from, other._pos).LengthSquare())
				{
					return true;
				}
			}
			return false;
		}

		Actor Collide(Vector3 _position, float _extraRadius, bool _otherGroupOnly)
		{
			Circle self = new Circle(new Vector(_position.x, _position.z), Radius + _extraRadius);
			for (int i = 0; i < s_Objects.Count; ++i)
			{
				MovingObject other = s_Objects[i];
				if (other == this || other.m_Actor == null || other.m_Actor.ActorData == null || other.m_Actor.ActorData.IsDead())
				{
					continue;
				}
				if (_otherGroupOnly && m_Actor != null && m_Actor.ActorData != null
					&& other.m_Actor.ActorData.GroupID == m_Actor.ActorData.GroupID)
				{
					continue;
				}
				if (self.Intersect(new Circle(other._pos, other.Radius)))
				{
					return other.m_Actor;
				}
			}
			return null;
		}
		#endregion
	}
}
