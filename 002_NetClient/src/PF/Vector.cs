using System;

namespace PF
{
	/// <summary>
	/// A point or direction on the ground plane: _x is the world x and _z the world z. The cross
	/// product is positive when b turns counter-clockwise from a, the side Line.PointRelation and
	/// Polygon.IncludePoint count as inside.
	/// </summary>
	public struct Vector
	{
		public float _x;
		public float _z;

		public Vector(float x, float z)
		{
			_x = x;
			_z = z;
		}

		/// <summary>
		/// The vector from one point to another.
		/// </summary>
		public static Vector MakeVector(Vector from, Vector to)
		{
			return new Vector(to._x - from._x, to._z - from._z);
		}

		public static float CrossProduct(Vector a, Vector b)
		{
			return a._x * b._z - a._z * b._x;
		}

		public static float DotProduct(Vector a, Vector b)
		{
			return a._x * b._x + a._z * b._z;
		}

		public float LengthSquare()
		{
			return _x * _x + _z * _z;
		}

		/// <summary>
		/// Scales this vector to length 1 and returns the length it had; a zero vector stays zero.
		/// </summary>
		public float Normalize()
		{
			float length = (float)Math.Sqrt(LengthSquare());
			if (length > 0f)
			{
				_x /= length;
				_z /= length;
			}
			return length;
		}

		public static bool operator ==(Vector a, Vector b)
		{
			return a._x == b._x && a._z == b._z;
		}

		public static bool operator !=(Vector a, Vector b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Vector && this == (Vector)obj;
		}

		public override int GetHashCode()
		{
			return _x.GetHashCode() ^ (_z.GetHashCode() << 2);
		}

	}
}
