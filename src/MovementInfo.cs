/*
 * Immutable pair of a mover's location and its path point index, passed into and returned by
 * GetMovementInfo.
 */
using System.Drawing;

namespace FluidGeometry
{
	public struct MovementInfo
	{
		private PointF	location;
		private int		idxPoint;

		public MovementInfo(PointF location, int idxPoint)
		{
			this.location	= location;
			this.idxPoint	= idxPoint;
		}

		public PointF Location
		{	get {	return ( location );	}	}

		public int PointIndex
		{	get {	return ( idxPoint );	}	}
	}
}
