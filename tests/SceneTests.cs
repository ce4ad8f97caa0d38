/*
 * Tests the scene model on a TestHost of a given size, without a window. It covers saving and
 * loading through a stream and a file, starting, pausing, resuming and stopping motion, a path's
 * speed falling back to the scene's, and the cap on movers. SceneOfEveryPath sets a non-default
 * value on every path kind, and AssertIsSceneOfEveryPath checks each of those values after a save
 * and load.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace FluidGeometry.Tests
{
	/// <summary>  The rules that a shown scene rests on: saving and loading, motion on a host,
	///   the paths' speed and the movers' cap.  </summary>
	public class SceneTests
	{
		/// <summary>
		/// Adds the movers before the path joins the scene, and returns the path typed as given so
		/// callers can set its own properties.
		/// </summary>
		private static T AddPath<T>(Scene scene, T path, int movers) where T: Path
		{
			for ( int i = 0; i < movers; i++ )
				path.Movers.Add(new Mover(path));
			scene.Paths.Add(path);
			return ( path );
		}

		private static Scene SceneOfEveryPath()
		{
			Scene scene = new Scene(new TestHost(300, 200));
			scene.Name = "Every path";
			scene.SpeedOfMovers = MoverSpeed.VerySlow;

			// A single red pixel at (4, 4) makes the custom image recognisable after loading, and
			// UsingDefaultMoverImage is checked false afterwards.
			Bitmap image = new Bitmap(8, 8);
			image.SetPixel(4, 4, Color.Red);
			scene.SetMoverImage(image, false);

			// Each path gets one more mover than the one before, from 1 to 5, so the mover counts
			// also show that the paths load back in their order.
			RectanglePath rectangle = AddPath(scene, new RectanglePath(scene), 1);
			rectangle.PercentOfWidth = 50;
			rectangle.ObjectRotation = RotationType.CounterClockwise;
			rectangle.SpeedOfMovers = DefaultableMoverSpeed.Slow;
			SineWavePath sineWave = AddPath(scene, new SineWavePath(scene), 2);
			sineWave.OscillationFactor = OscillationType.Fast;
			sineWave.NumPeaks = 3;
			EllipsePath ellipse = AddPath(scene, new EllipsePath(scene), 3);
			ellipse.XRadius = 40;
			ellipse.YRadius = 70;
			ellipse.Dilation = DilationType.VerySlow;
			InfinityPath infinity = AddPath(scene, new InfinityPath(scene), 4);
			infinity.XWidth = 150;
			infinity.YHeight = 20;
			SpiralPath spiral = AddPath(scene, new SpiralPath(scene), 5);
			spiral.XRadiusPercentage = 7;
			spiral.YRadiusPercentage = 9;
			return ( scene );
		}

		private static void AssertIsSceneOfEveryPath(Scene scene)
		{
			Assert.Equal("Every path", scene.Name);
			Assert.Equal(MoverSpeed.VerySlow, scene.SpeedOfMovers);
			Assert.False(scene.UsingDefaultMoverImage);
			Assert.Equal(Color.Red.ToArgb(), scene.MoverImage.GetPixel(4, 4).ToArgb());

			Assert.Equal(5, scene.Paths.Count);
			for ( int i = 0; i < 5; i++ )
				Assert.Equal(i + 1, scene.Paths[i].Movers.Count);

			RectanglePath rectangle = Assert.IsType<RectanglePath>(scene.Paths[0]);
			Assert.Equal(50f, rectangle.PercentOfWidth, 3);
			Assert.Equal(RotationType.CounterClockwise, rectangle.ObjectRotation);
			Assert.Equal(DefaultableMoverSpeed.Slow, rectangle.SpeedOfMovers);
			SineWavePath sineWave = Assert.IsType<SineWavePath>(scene.Paths[1]);
			Assert.Equal(OscillationType.Fast, sineWave.OscillationFactor);
			Assert.Equal(3, sineWave.NumPeaks);
			EllipsePath ellipse = Assert.IsType<EllipsePath>(scene.Paths[2]);
			Assert.Equal(40f, ellipse.XRadius);
			Assert.Equal(70f, ellipse.YRadius);
			Assert.Equal(DilationType.VerySlow, ellipse.Dilation);
			InfinityPath infinity = Assert.IsType<InfinityPath>(scene.Paths[3]);
			Assert.Equal(150f, infinity.XWidth);
			Assert.Equal(20f, infinity.YHeight);
			SpiralPath spiral = Assert.IsType<SpiralPath>(scene.Paths[4]);
			Assert.Equal(7f, spiral.XRadiusPercentage);
			Assert.Equal(9f, spiral.YRadiusPercentage);
		}

		[Fact]
		public void SaveThenLoadKeepsTheSceneThroughAStreamAndAFile()
		{
			MemoryStream stream = new MemoryStream();
			Assert.True(Scene.Save(SceneOfEveryPath(), stream));
			stream.Position = 0;
			AssertIsSceneOfEveryPath(Scene.Load(stream, true));

			// GetTempFileName creates an empty file, so Save writes over an existing file here.
			// The finally block removes the file even when an assertion fails.
			string file = System.IO.Path.GetTempFileName();
			try
			{
				Assert.True(Scene.Save(SceneOfEveryPath(), file));
				AssertIsSceneOfEveryPath(Scene.Load(file, true));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void LoadOfAMissingFileThrows()
		{
			Assert.Throws<ArgumentException>(() => Scene.Load(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no such scene"), true));
		}

		[Fact]
		public void LoadRefusesAFileHoldingAnyOtherType()
		{
			MemoryStream stream = new MemoryStream();
			// This stream is a valid BinaryFormatter stream, but it holds a Version rather than a
			// Scene, so Load must refuse it with a SerializationException.
			new BinaryFormatter().Serialize(stream, new Version(1, 0));
			stream.Position = 0;

			Assert.Throws<SerializationException>(() => Scene.Load(stream, true));
		}

		[Fact]
		public void MotionStartsPausesResumesAndStopsOnlyOnAHost()
		{
			using ( Scene scene = new Scene(new TestHost(100, 100)) )
			{
				scene.Start();
				Assert.True(scene.IsActive);
				scene.Pause();
				Assert.False(scene.IsActive);
				scene.Resume();
				Assert.True(scene.IsActive);
				scene.Stop(true);
				Assert.False(scene.IsActive);

				// With no host attached, Start and Resume throw InvalidOperationException, and the
				// using block still disposes the scene.
				scene.DetachHost();
				Assert.Throws<InvalidOperationException>(() => scene.Start());
				Assert.Throws<InvalidOperationException>(() => scene.Resume());
			}
		}

		[Fact]
		public void PathSpeedDefaultIsTheScenesSpeed()
		{
			Scene scene = new Scene(new TestHost(100, 100));
			scene.SpeedOfMovers = MoverSpeed.Slow;
			Path path = new EllipsePath(scene);

			// A new path takes the scene's speed until its own SpeedOfMovers is set; here VeryFast
			// then overrides the scene's Slow.
			Assert.Equal(MoverSpeed.Slow, path.SpeedOfMoversActual);
			path.SpeedOfMovers = DefaultableMoverSpeed.VeryFast;
			Assert.Equal(MoverSpeed.VeryFast, path.SpeedOfMoversActual);
		}

		[Fact]
		public void MoverCollectionRefusesItsFiveHundredAndFirstMover()
		{
			Path path = new EllipsePath(new Scene(new TestHost(100, 100)));
			for ( int i = 0; i < Path.MaxMovers; i++ )
				path.Movers.Add(new Mover(path));

			// The test name places Path.MaxMovers at 500. One more Add throws ApplicationException
			// and leaves the count at the cap.
			Assert.Throws<ApplicationException>(() => path.Movers.Add(new Mover(path)));
			Assert.Equal(Path.MaxMovers, path.Movers.Count);
		}
	}
}
