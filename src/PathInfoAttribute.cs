/*
 * Class attribute giving a path type's default mover count; for example, RectanglePath declares 32
 * and SineWavePath 64.
 */
using System;

namespace FluidGeometry
{
	[AttributeUsage(AttributeTargets.Class)]
	public class PathInfoAttribute: Attribute
	{
		private int	defaultNumberOfMovers;
		public PathInfoAttribute(int defaultNumberOfMovers)
		{	this.defaultNumberOfMovers = defaultNumberOfMovers;	}

		public int DefaultNumberOfMovers
		{	get {	return ( defaultNumberOfMovers );	}	}
	}
}
