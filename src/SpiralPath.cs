/*
 * Places movers on an outward spiral around a centre point one available half size in from the
 * top-left, and animates it. Initialize places points at fixed angle steps, with a radius that
 * grows by xRadius and yRadius each full turn. It stops where the spiral would leave the available
 * area, then hands the points to SetMoverPositions. Changing either radius percentage erases the
 * movers and rebuilds the layout. Each move rotates the point, if rotation is on, and dilates it
 * about the origin before shifting it back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace FluidGeometry
{
	[Serializable]
	[PathInfo(126)]
	public class SpiralPath: Path, ISerializable
	{
		/// <summary>
		/// Derived from the scene size in Initialize, so not saved.
		/// </summary>
		[NonSerialized]
		private float	xRadius;
		[NonSerialized]
		private float	yRadius;
		[NonSerialized]
		private PointF	ptCenter;
		private float	xRadiusPercentage	= 3f;	// horizontal radius size: 0 - 100%
		private float	yRadiusPercentage	= 3f;	// vertical radius size: 0 - 100%
		/// <summary>
		/// Radians per point: 0.3 gives about 21 points per full turn.
		/// </summary>
		private float	angleIncrement		= .3f;	// increment to move each time

		#region Properties

		[
		PathSetting("Horizontal Radius Size", 0, 100),
		Description("Determines the width of the spiral.  Type a value between 0 and 100.")
		]
		public float XRadiusPercentage
		{
			get
			{	return ( xRadiusPercentage );	}
			set
			{
				// Out-of-range values throw before anything is erased; valid values erase the
				// current movers, then Reinitialize lays them out again.
				if ( ( value < 0 ) || ( value > 100 ) )
					throw ( new ArgumentOutOfRangeException("XRadiusPercentage cannot be less than 0 or greater than 100") );

				Erase();

				xRadiusPercentage = value;

				Reinitialize();
			}
		}

		[
		PathSetting("Vertical Radius Size", 0, 100),
		Description("Determines the height of the spiral.  Type a value between 0 and 100.")
		]
		public float YRadiusPercentage
		{
			get
			{	return ( yRadiusPercentage );	}
			set
			{
				if ( ( value < 0 ) || ( value > 100 ) )
					throw ( new ArgumentOutOfRangeException("YRadiusPercentage cannot be less than 0 or greater than 100") );

				Erase();

				yRadiusPercentage = value;

				Reinitialize();
			}
		}

		#endregion Properties

		public SpiralPath(Scene scene): base(scene) {	}

		public override void Initialize()
		{
			// each full turn out from the centre adds the radius percentages of the scene's
			// available half width and height
			SizeF	available	= AvailableHalfSize;

			ptCenter	= PointF.Empty + available;
			// Example: a 400 px available half width at 3% gives an xRadius of 12, so the spiral
			// widens by 12 px per turn.
			xRadius		= available.Width * xRadiusPercentage / 100f;
			yRadius		= available.Height * yRadiusPercentage / 100f;

			for ( int index = 0; index < Path.MaxMovers; index++ )
			{
				// turns = angle / 2π, so index 21 (6.3 rad) is just past one turn, at about one
				// radius out.
				float	angle	= index * angleIncrement;
				float	turns	= angle / (2f * (float)Math.PI);
				PointF	pt		= new PointF((float)Math.Cos(angle) * xRadius * turns, (float)Math.Sin(angle) * yRadius * turns);

				// the spiral ends where it would leave the scene; its centre is always kept
				if ( ( index > 0 ) && ( ( Math.Abs(pt.X) > available.Width ) || ( Math.Abs(pt.Y) > available.Height ) ) )
					break;

				this.PointFs.Add(new PointF(ptCenter.X + pt.X, ptCenter.Y + pt.Y));
			}

			SetMoverPositions();
		}

		public override MovementInfo GetMovementInfo(MovementInfo prevInfo)
		{
			MovementInfo	info							= base.GetMovementInfo(prevInfo);

			PointF		pointTranslatedTowardsOrigin	= TranslatePointTowardsOrigin(info.Location);

			if ( ObjectRotation != RotationType.None )
				pointTranslatedTowardsOrigin			= RotatePoint(pointTranslatedTowardsOrigin, rotationAngle);

			PointF		newLocation						= DilatePoint(pointTranslatedTowardsOrigin);

			newLocation	= TranslatePointAwayFromOrigin(newLocation);

			return ( new MovementInfo(newLocation, info.PointIndex) );
		}

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{	this.GetObjectData(info, context);	}

		protected SpiralPath(SerializationInfo info, StreamingContext context)
			: base(info, context)	{	}

		#endregion ISerializable Members
	}
}
