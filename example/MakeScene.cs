using System;
using System.Drawing;
using System.Windows.Forms;

namespace FluidGeometry.Example
{
	/// <summary>  Composes a scene with one path of each kind and saves it to the file named
	///   on the command line:  "mono MakeScene.exe FILE".  </summary>
	internal sealed class MakeScene
	{
		/// <summary>  The smallest host a Scene takes: a fixed size and nothing to paint.  </summary>
		private sealed class FixedHost : ISceneHost
		{
			public Graphics SceneGraphics	{	get {	return ( null );	}	}
			public Size Size				{	get {	return ( new Size(704, 704) );	}	}
			public Color BackColor			{	get {	return ( Color.White );	}	}

			public event PaintEventHandler Paint	{	add {}	remove {}	}
			public event EventHandler Resize		{	add {}	remove {}	}
		}

		private static int Main(string[] args)
		{
			Scene scene = new Scene(new FixedHost());
			scene.Name = "Fluid Geometry example";

			RectanglePath rectangle = new RectanglePath(scene);
			rectangle.ObjectRotation = RotationType.Clockwise;
			rectangle.RotationFactor = RotationSpeed.VerySlow;

			SineWavePath sineWave = new SineWavePath(scene);
			sineWave.OscillationFactor = OscillationType.Slow;

			EllipsePath ellipse = new EllipsePath(scene);
			ellipse.XRadius = 100;
			ellipse.YRadius = 60;

			InfinityPath infinity = new InfinityPath(scene);
			infinity.Dilation = DilationType.VerySlow;

			SpiralPath spiral = new SpiralPath(scene);
			spiral.XRadiusPercentage = 20;
			spiral.YRadiusPercentage = 20;
			spiral.ObjectRotation = RotationType.CounterClockwise;

			// each path gets the number of movers that its PathInfo gives
			foreach ( Path path in new Path[] { rectangle, sineWave, ellipse, infinity, spiral } )
			{
				PathInfoAttribute info = (PathInfoAttribute)Attribute.GetCustomAttribute(path.GetType(), typeof(PathInfoAttribute));
				for ( int i = 0; i < info.DefaultNumberOfMovers; i++ )
					path.Movers.Add(new Mover(path));

				scene.Paths.Add(path);
			}

			return ( Scene.Save(scene, args[0]) ? 0 : 1 );
		}
	}
}
