/*
 * Drives SceneForm in its two modes and presses keys as the keyboard would. The first mode shows
 * one saved scene in a window, and the second starts several scenes as a screensaver. Each test
 * saves scenes to memory streams, shows the form and pumps messages until motion appears, then
 * checks the bounds and that a key closes the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FluidGeometry.Tests
{
	/// <summary>  The two modes of the program, through SceneForm as Program starts it.  </summary>
	public class SceneFormTests
	{
		/// <summary>  Presses a key on the form, as the keyboard does.  </summary>
		private sealed class KeyedSceneForm : SceneForm
		{
			/// <summary>
			/// The single-stream constructor, given false, is the window mode the first test uses,
			/// and the stream array is the screensaver mode.
			/// </summary>
			public KeyedSceneForm(Stream stream) : base(stream, false)	{	}
			public KeyedSceneForm(Stream[] streams) : base(streams)	{	}

			public void Press(Keys key)	{	OnKeyDown(new KeyEventArgs(key));	}
		}

		private static Stream SavedScene(string name)
		{
			Scene scene = new Scene(new TestHost(200, 200));
			scene.Name = name;

			EllipsePath path = new EllipsePath(scene);
			for ( int i = 0; i < 8; i++ )
				path.Movers.Add(new Mover(path));
			scene.Paths.Add(path);

			MemoryStream stream = new MemoryStream();
			Assert.True(Scene.Save(scene, stream));
			// Save leaves the position at the end, so rewinding lets the form read the scene from
			// its start.
			stream.Position = 0;
			return ( stream );
		}

		private static T Field<T>(SceneForm form, string name)
		{
			// Reads a private SceneForm field by name, so renaming scene or scenes breaks these
			// tests.
			return ( (T)typeof(SceneForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form) );
		}

		private static void PumpUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// DoEvents lets the shown form process its messages and move the scene. After ten
			// seconds the loop gives up and the final assertion fails.
			while ( !done() && ( watch.ElapsedMilliseconds < 10000 ) )
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		[Fact]
		public void WindowShowsTheSavedSceneMovingAndKeysToggleFullScreenThenEscapeCloses()
		{
			KeyedSceneForm form = new KeyedSceneForm(SavedScene("Window"));
			form.Show();

			Assert.Equal("Window", form.Text);
			Scene scene = Field<Scene>(form, "scene");
			PumpUntil(() => scene.IsActive && ( scene.Paths[0].Movers[0].MovementInfo.PointIndex > 0 ));
			int pointIndex = scene.Paths[0].Movers[0].MovementInfo.PointIndex;
			// A second, different PointIndex shows that motion continues, not that it happened
			// once.
			PumpUntil(() => scene.Paths[0].Movers[0].MovementInfo.PointIndex != pointIndex);

			Rectangle windowBounds = form.Bounds;
			form.Press(Keys.F);
			Assert.Equal(Screen.FromControl(form).Bounds, form.Bounds);
			form.Press(Keys.F);
			Assert.Equal(windowBounds, form.Bounds);

			form.Press(Keys.Escape);
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void ScreensaverStartsTheFirstSceneFullScreenAndClosesOnAKey()
		{
			KeyedSceneForm form = new KeyedSceneForm(new Stream[] { SavedScene("A"), SavedScene("B") });
			form.Show();

			Scene[] scenes = Field<Scene[]>(form, "scenes");
			PumpUntil(() => scenes[0].IsActive);
			Assert.False(scenes[1].IsActive);
			Assert.Equal(Screen.PrimaryScreen.Bounds, form.Bounds);

			// Space, not only Escape, ends the screensaver mode.
			form.Press(Keys.Space);
			Assert.True(form.IsDisposed);
		}
	}
}
