/*
 * A single sprite on a path. It keeps the MovementInfo its path last returned and asks the path
 * for the next one in Move. It draws the path's mover image there on the scene's offscreen
 * graphics, or paints background over it to erase. Nothing is drawn while the scene is inactive or
 * the mover is outside the visible area.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FluidGeometry
{
	public class Mover
	{
		private Path path;
		private MovementInfo movementInfo;

		public Mover(Path path) { this.path = path; }

		protected internal void Draw() { this.Draw(true); }

		/// <summary>
		/// Erasing covers Bounds grown by one pixel each way, so a 30 px mover clears a 32 px
		/// square.
		/// </summary>
		protected virtual void Draw(bool visible)
		{
			if ( ( !this.Scene.IsActive ) || ( !IsInView ) )
				return;

			if ( visible )
				this.Scene.OffscreenGraphics.DrawImage(this.Path.MoverImage, Bounds);
			else
			this.Scene.OffscreenGraphics.FillRectangle(this.Scene.BackgroundBrush, EraseBounds);
		}

		protected internal void Erase() { Draw(false); }

		/// <summary>
		/// Example: diameter 30 gives a 30 px bitmap with a gradient ellipse in (1, 1, 28, 28). The
		/// brush and Graphics are disposed, and the caller owns the bitmap.
		/// </summary>
		public static Bitmap GetDefaultImage(int diameter)
		{
			Rectangle bounds = new Rectangle(Point.Empty, new Size(diameter, diameter));

			using ( LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.AliceBlue, Color.Blue, 45f, true) )
			{
				Bitmap bmp = new Bitmap(diameter, diameter);
				using ( Graphics g = Graphics.FromImage(bmp) )
				{
					bounds.Inflate(-1, -1);

					g.SmoothingMode = SmoothingMode.AntiAlias;
					brush.SetSigmaBellShape(0f, 0.6f);
					g.FillEllipse(brush, bounds);
					g.DrawEllipse(Pens.LightBlue, bounds);

					return ( bmp );
				}
			}
		}

		internal void SetInitialMovementInfo(MovementInfo initialInfo)
		{ movementInfo = initialInfo; }

		protected virtual RectangleF Bounds
		{
			get
			{ return ( new RectangleF(movementInfo.Location, Size) ); }
		}

		private RectangleF EraseBounds
		{ get { return ( RectangleF.Inflate(Bounds, 1, 1) ); } }

		protected virtual bool IsInView
		{
			get { return ( this.Scene.OffscreenGraphics.IsVisible(Bounds) ); }
		}

		/// <summary>
		/// Until SetInitialMovementInfo runs, the first step starts from a default location at the
		/// origin with point index 0.
		/// </summary>
		protected internal virtual void Move()
		{ movementInfo = this.Path.GetMovementInfo(movementInfo); }

		internal protected virtual MovementInfo MovementInfo
		{ get { return ( movementInfo ); } }

		protected Path Path { get { return ( path ); } }

		protected Scene Scene { get { return ( this.Path.Scene ); } }

		protected internal virtual Size Size
		{
			get { return ( new Size(this.Path.MoverDiameterActual, this.Path.MoverDiameterActual) ); }
		}
	}
}
