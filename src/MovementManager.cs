/*
 * Animates a Scene from a Windows Forms timer with a 1 ms interval. Each tick raises the count. If
 * any visible path is due on that tick, all due paths are erased, then all are moved, then every
 * visible path is drawn and the offscreen image is copied to the host. Start, Pause, Resume and
 * Stop share the single timer field. Pause zeroes the tick count, so the first tick after Resume
 * moves every path at once.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace FluidGeometry
{
	internal sealed class MovementManager
	{
		private Scene scene;
		private System.Windows.Forms.Timer timer;

		private int tickCount;

		public MovementManager(Scene scene)
		{
			this.scene = scene;
		}

		public void Start() {
			if ( IsActive )	return;
			Stop();	// a paused timer is released before its replacement
			timer = new System.Windows.Forms.Timer();
			timer.Tick += new EventHandler(OnTimerTick);
			timer.Interval = 1;
			timer.Start();
		}

		public void Pause()
		{
			if ( IsActive )
			{
				timer.Stop();
				tickCount = 0;
			}
		}

		public void Resume()
		{
			if ( timer == null ) return;
			if ( timer.Enabled ) return;
			
			timer.Start();
		}

		public void Stop()
		{
			if ( timer == null ) return;

			timer.Tick -= new EventHandler(OnTimerTick);
			timer.Enabled = false;
			timer.Dispose();
			timer = null;
		}

		public bool IsActive
		{
			get { return ( (timer != null) && (timer.Enabled) ); }
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			tickCount++;

			if ( !ShouldCreateMotion ) return;

			PathCollection visiblePaths = this.Scene.VisiblePaths;

			foreach ( Path path in visiblePaths )
				if ( PathNeedsToMove(path) )
					path.Erase();

			foreach ( Path path in visiblePaths )
				if ( PathNeedsToMove(path) )
					path.Move();

			// Every visible path is redrawn, not just the moved ones, since an erase rectangle may
			// overlap the movers of paths that stayed put.
			foreach ( Path path in visiblePaths )
				path.Draw();

			this.Scene.UpdateView();
		}

		private bool PathNeedsToMove(Path path)
		{
			if ( !IsActive ) return ( false );
			if ( tickCount == 1 ) return ( true );

			bool needsToMove = false;

			// Example: Fast moves on ticks 2, 4 and 6; Slow on 5 and 10; VerySlow on 10 and 20;
			// tick 1 moves everything.
			switch ( path.SpeedOfMoversActual )
			{
				case MoverSpeed.VeryFast:
					needsToMove = true;
					break;
				case MoverSpeed.Fast:
					needsToMove = ( tickCount % 2 == 0 );
					break;
				case MoverSpeed.Slow:
					needsToMove = ( tickCount % 5 == 0 );
					break;
				case MoverSpeed.VerySlow:
					needsToMove = ( tickCount % 10 == 0 );
					break;
				default:
					Debug.Fail("Unrecognized MoverSpeed value: " + path.SpeedOfMoversActual.ToString());
					break;
			}

			return ( needsToMove );
		}

		private Scene Scene
		{
			get { return ( scene ); }
		}

		private bool ShouldCreateMotion
		{
			get
			{
				foreach ( Path path in this.Scene.VisiblePaths )
					if ( PathNeedsToMove(path) )
						return ( true );

				return ( false );
			}
		}
	}
}
