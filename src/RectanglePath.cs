/*
 * Places movers evenly around a rectangle that is sized as a percentage of the scene and centred
 * in it. Initialize walks the perimeter clockwise from the top-left corner using MovementState. It
 * adds one point per step, where a step is the perimeter divided by Path.MaxMovers, then hands the
 * points to SetMoverPositions. Each move takes the base path's next position, shifts it toward the
 * origin, dilates and rotates it there, and shifts it back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace FluidGeometry
{
	[Serializable]
	[PathInfo(32)]
	public class RectanglePath: Path, ISerializable
	{
		/// <summary>
		/// The pixel size is not saved; Initialize recomputes it from the current scene size.
		/// </summary>
		[NonSerialized]
		private int width;
		[NonSerialized]
		private int height;
		private float percentOfWidth = .75f;
		private float percentOfHeight = .75f;

		#region Properties

		[
		PathSetting("Percent of Scene Width", 1, 100),
		Description("Determines what percent of the available width the rectangle occupies.  Type a value between 1 and 100.")
		]
		public float PercentOfWidth
		{
			get
			{	return (percentOfWidth * 100f);	}
			// Clamped to 1..100 and stored as a fraction, so setting 50 stores 0.5 and the getter
			// returns 50 again.
			set
			{
				if ( value > 100 )	value = 100;
				if ( value < 1 )	value = 1;

				percentOfWidth = (value / 100f);
			}
		}

		[
		PathSetting("Percent of Scene Height", 1, 100),
		Description("Determines what percent of the available height the rectangle occupies.  Type a value between 1 and 100.")
		]
		public float PercentOfHeight
		{
			get
			{	return (percentOfHeight * 100f);	}
			set
			{
				if ( value > 100 )	value = 100;
				if ( value < 1 )	value = 1;

				percentOfHeight = (value / 100f);
			}
		}

		#endregion Properties

		public RectanglePath(Scene scene): base(scene) {}

		public override void Initialize()
		{
			width	= ( int ) (this.Scene.Size.Width * (PercentOfWidth / 100f));
			height	= ( int ) (this.Scene.Size.Height * (PercentOfHeight / 100f));

			int		max				= Path.MaxMovers;
			// Example: an 800 x 600 scene at 75% gives a 600 x 450 rectangle and a 2100 px
			// perimeter, so 32 movers get a step of 65.625 px.
			double	increment		= Convert.ToDouble((width * 2) + (height * 2)) / max;
			double	currentX		= 0;
			double	currentY		= 0;
			bool	calcCompleted	= false;

			MovementState state = MovementState.TopToRight;

			for ( int index = 0; index < max; index++ )
			{
				if ( calcCompleted )
					break;

				PointF pt = new PointF((float)Math.Round(currentX), (float)Math.Round(currentY));
				// Centres the rectangle using integer division: (800 - (600 + 30)) / 2 = 85 px
				// from the left for a 30 px mover.
				pt = new PointF(pt.X + ((this.Scene.Size.Width - (width + MoverDiameterActual)) / 2), pt.Y + ((this.Scene.Size.Height - (height + MoverDiameterActual)) / 2));

				this.PointFs.Add(pt);

				switch ( state )
				{
					case MovementState.TopToRight:		// going from top left corner to top right corner
						// When the next step would pass a corner, the state changes and the step
						// is spent on the next edge. The other coordinate keeps its last value,
						// which can be up to one step short of the corner.
						if ( (currentX + increment) > width )
						{
							state = MovementState.RightToBottom;
							goto case MovementState.RightToBottom;
						}

						currentX = currentX + increment;

						break;

					case MovementState.RightToBottom:	// going from top right corner to bottom right corner
						if ( (currentY + increment) > height )
						{
							state = MovementState.BottomToLeft;
							goto case MovementState.BottomToLeft;
						}

						currentY = currentY + increment;

						break;

					case MovementState.BottomToLeft:	// going from bottom right corner to bottom left corner
						if ( (currentX - increment) < 0 )	// no more x axis movement
						{
							state = MovementState.LeftToTop;
							goto case MovementState.LeftToTop;
						}

						currentX = currentX - increment;

						break;

					case MovementState.LeftToTop:		// going from bottom left corner to top left corner

						// Layout ends once the left edge would rise above the top, so PointFs may
						// end up holding fewer than MaxMovers points.
						if ( (currentY - increment) < 0 )	// no more y axis movement
						{
							calcCompleted = true;
							break;
						}

						currentY = currentY - increment;

						break;
				}
			}

			SetMoverPositions();
		}

		public override MovementInfo GetMovementInfo(MovementInfo prevInfo)
		{
			MovementInfo	info					= base.GetMovementInfo(prevInfo);

			PointF		pointTranslatedTowardsOrigin	= TranslatePointTowardsOrigin(info.Location);
			PointF		pointFinal						= DilatePoint(pointTranslatedTowardsOrigin);
			PointF		newLocation						= RotatePoint(pointFinal, rotationAngle);

			newLocation	= TranslatePointAwayFromOrigin(newLocation);

			return ( new MovementInfo(newLocation, info.PointIndex) );
		}

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{	this.GetObjectData(info, context);	}

		protected RectanglePath(SerializationInfo info, StreamingContext context)
		: base(info, context)	{	}

		#endregion ISerializable Members
	}
}
