/*
 * Pairs a PolygonNode with a list of Vector points, visible only inside the assembly.
 */
using System.Collections.Generic;

namespace PF
{
	internal struct PolySegmentInfo
	{
		public PolygonNode _node;
		public List<Vector>	 _pts;
	}
}
