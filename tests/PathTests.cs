/*
 * Checks where three path kinds place their movers after a single move, on scenes of known size.
 * MovedLocations fills a path with Path.MaxMovers movers, adds it to its scene, calls Move once
 * and returns the locations in path order. Each test then checks the extremes, centre or spacing
 * of those locations against the scene size less the mover diameter of 30.
 */
using System;
using System.Drawing;
using System.Linq;
using Xunit;

namespace FluidGeometry.Tests
{
	/// <summary>  Where the ellipse, infinity and spiral paths lay their points, on a scene of a
	///   known size and the default mover diameter of 30.  </summary>
	public class PathTests
	{
		/// <summary>  Puts a mover on every point of the path, moves them once as the scene does,
		///   and returns where they went in the order of the path's points.  </summary>
		private static PointF[] MovedLocations(Path path)
		{
			for ( int i = 0; i < Path.MaxMovers; i++ )
				path.Movers.Add(new Mover(path));
			path.Scene.Paths.Add(path);

			path.Move();

			MovementInfo[] moved = new MovementInfo[path.Movers.Count];
			for ( int i = 0; i < moved.Length; i++ )
				moved[i] = path.Movers[i].MovementInfo;

			// Movers need not be listed in point order. Sorting by PointIndex makes index 0 the
			// path's first point, which the spiral test relies on.
			return ( moved.OrderBy(info => info.PointIndex).Select(info => info.Location).ToArray() );
		}

		[Fact]
		public void EllipseAtFullRadiiReachesTheAvailableEdges()
		{
			EllipsePath ellipse = new EllipsePath(new Scene(new TestHost(400, 300)));
			ellipse.XRadius = 100;
			ellipse.YRadius = 100;

			PointF[] points = MovedLocations(ellipse);

			Assert.Equal(0f, points.Min(pt => pt.X), 1);
			// With both radii at 100 percent, the ellipse spans all the room left after the
			// diameter of 30: 400 − 30 = 370 across and 300 − 30 = 270 down.
			Assert.Equal(370f, points.Max(pt => pt.X), 1);
			Assert.Equal(0f, points.Min(pt => pt.Y), 1);
			Assert.Equal(270f, points.Max(pt => pt.Y), 1);
		}

		[Fact]
		public void APathWithoutMoversMovesAndDraws()
		{
			EllipsePath ellipse = new EllipsePath(new Scene(new TestHost(400, 300)));
			ellipse.Scene.Paths.Add(ellipse);

			ellipse.Move();
			Assert.True(ellipse.IsInitialized);
			ellipse.Draw();
		}

		[Fact]
		public void EllipseRadiiAreClampedToTheirPercentRange()
		{
			EllipsePath ellipse = new EllipsePath(new Scene(new TestHost(400, 300)));

			ellipse.XRadius = 150;
			ellipse.YRadius = 150;
			Assert.Equal(100f, ellipse.XRadius);
			Assert.Equal(100f, ellipse.YRadius);
			ellipse.XRadius = 0;
			ellipse.YRadius = 0;
			Assert.Equal(1f, ellipse.XRadius);
			Assert.Equal(1f, ellipse.YRadius);
		}

		[Fact]
		public void InfinityCrossesAtTheCentreAndSpansItsWidth()
		{
			InfinityPath infinity = new InfinityPath(new Scene(new TestHost(400, 300)));
			infinity.XWidth = 50;
			infinity.YHeight = 100;

			PointF[] points = MovedLocations(infinity);

			// The centre is (370 / 2, 270 / 2) = (185, 135), and exactly two points of the figure
			// eight lie there, where its loops cross.
			Assert.Equal(2, points.Count(pt => Math.Abs(pt.X - 185) < 0.5 && Math.Abs(pt.Y - 135) < 0.5));
			// An XWidth of 50 reaches half of the 185 half-width on each side of the centre, which
			// is 92.5. A YHeight of 100 lets the loops touch the top edge.
			Assert.Equal(185f - 92.5f, points.Min(pt => pt.X), 1);
			Assert.Equal(185f + 92.5f, points.Max(pt => pt.X), 1);
			Assert.Equal(0f, points.Min(pt => pt.Y), 1);
		}

		[Fact]
		public void SpiralGrowsOutFromTheCentreAndStopsWithinTheScene()
		{
			PointF[] points = MovedLocations(new SpiralPath(new Scene(new TestHost(400, 400))));
			Func<PointF, double> distance = pt => Math.Sqrt(Math.Pow(pt.X - 185, 2) + Math.Pow(pt.Y - 185, 2));

			Assert.Equal(0d, distance(points[0]), 1);
			for ( int i = 1; i < points.Length; i++ )
				Assert.True(distance(points[i]) > distance(points[i - 1]));

			SpiralPath wide = new SpiralPath(new Scene(new TestHost(400, 400)));
			wide.XRadiusPercentage = 10;
			wide.YRadiusPercentage = 10;
			points = MovedLocations(wide).Distinct().ToArray();

			// At 10 percent radii the spiral stops within the scene, so some movers share a
			// location. That leaves between 2 and MaxMovers − 1 distinct points, all within 0 to
			// 370, and the farthest is at least 90 percent of 185 from the centre.
			Assert.InRange(points.Length, 2, Path.MaxMovers - 1);
			Assert.All(points, pt => Assert.True(pt.X > -0.5 && pt.X < 370.5 && pt.Y > -0.5 && pt.Y < 370.5));
			Assert.InRange(points.Max(pt => Math.Max(Math.Abs(pt.X - 185), Math.Abs(pt.Y - 185))), 0.9 * 185, 185.5);
		}
	}
}
