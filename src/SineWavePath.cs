/*
 * Places movers along a sine wave across the scene width and animates it. Initialize samples the
 * wave at evenly spaced x positions, using numPeaks half-periods, an amplitude from WaveHeight and
 * an optional 90 degree phase, and hands the points to SetMoverPositions. Each move can scale the
 * wave vertically by percentHeightChange. PerformPostMovementTasks swings that value between about
 * -100 and +100 percent at the oscillation rate, and the point is then rotated and dilated about
 * the origin. TranslatePointTowardsOrigin is overridden to undo the layout offsets that Initialize
 * applied.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;

namespace FluidGeometry
{
	[Serializable]
	[PathInfo(64)]
	public class SineWavePath: Path, ISerializable
	{
		/// <summary>
		/// Percent of height change per movement step; the getter maps these exact values back to
		/// OscillationType.
		/// </summary>
		private const float	OSCILLATION_FACTOR_NONE			= 0;		// no oscillation
		private const float	OSCILLATION_FACTOR_VERY_SLOW	= .1f;		// very slow oscillation
		private const float	OSCILLATION_FACTOR_SLOW			= 1;		// slow oscillation
		private const float	OSCILLATION_FACTOR_FAST			= 6;		// fast oscillation
		private const float	OSCILLATION_FACTOR_VERY_FAST	= 10;		// very fast oscillation

		private int		waveHeight		= 80;
		/// <summary>
		/// Example: NumPeaks = 3 stores 6 here, and 6 half-periods across the width draw 3 full
		/// waves; the default of 2 gives one wave.
		/// </summary>
		private float	numPeaks		= 2;	// number of full and half peaks, must be a multiple of 2
		/// <summary>
		/// Added to the sine argument in degrees, so 90 starts the wave at its top.
		/// </summary>
		private float	centered		= 0;	// 0 = locate center of wave at y axis, 90 = locate top of wave at y axis

		/// <summary>
		/// sin 45 - sin 30 is about 0.2071, so with waveHeight 80, heightOffset = round(80 * 0.2071
		/// * 0.5) = 8.
		/// </summary>
		private readonly float	percentHeightOffset;	// percent that is shown = (sin(45) - sin(30))
		private int				heightOffset;			// vertical offset of wave start = (waveHeight * percentHeightOffset) / 2;

		protected	float			oscillationFactor;				// amount of height change per movement, 0 = none.
		[NonSerialized]
		private		WaveChange		waveState			= WaveChange.decaying;
		[NonSerialized]
		private		float			percentHeightChange	= 100f;				// percent of height of double wave (+ or - )

		#region Properties

		[
		PathSetting("Type of Oscillation"),
		Description("Determines the type of the sine wave oscillation.")
		]
		public OscillationType OscillationFactor
		{
			get
			{
				if ( oscillationFactor == OSCILLATION_FACTOR_NONE )
					return ( OscillationType.None );

				if ( oscillationFactor == OSCILLATION_FACTOR_VERY_SLOW )
					return ( OscillationType.VerySlow );

				if ( oscillationFactor == OSCILLATION_FACTOR_SLOW )
					return ( OscillationType.Slow );

				if ( oscillationFactor == OSCILLATION_FACTOR_FAST )
					return ( OscillationType.Fast );

				if ( oscillationFactor == OSCILLATION_FACTOR_VERY_FAST )
					return ( OscillationType.VeryFast );

				Debug.Fail("Unexpected rotationFactor value: " + rotationFactor.ToString());

				return ( OscillationType.None );
			}
			set
			{
				// An unlisted value leaves oscillationFactor unchanged.
				switch ( value )
				{
					case OscillationType.None:
						oscillationFactor = OSCILLATION_FACTOR_NONE;
						break;
					case OscillationType.VerySlow:
						oscillationFactor = OSCILLATION_FACTOR_VERY_SLOW;
						break;
					case OscillationType.Slow:
						oscillationFactor = OSCILLATION_FACTOR_SLOW;
						break;
					case OscillationType.Fast:
						oscillationFactor = OSCILLATION_FACTOR_FAST;
						break;
					case OscillationType.VeryFast:
						oscillationFactor = OSCILLATION_FACTOR_VERY_FAST;
						break;
				}
			}
		}

		[
		PathSetting("Sine Wave Height", 0, 100),
		Description("Determines what percent of the available height the waves occupy.  Type a value between 0 and 100.")
		]
		public int WaveHeight
		{
			get
			{	return (waveHeight);	}
			set
			{
				// Clamped to 0..100 and heightOffset recomputed, so layout and translation use the
				// same offset.
				if ( value > 100 )	value = 100;
				if ( value < 0 )	value = 0;

				waveHeight = value;
				heightOffset = (int) Math.Round( waveHeight * percentHeightOffset * 0.5f );
			}
		}

		[
		PathSetting("Number of Wave Peaks", 0, 40),
		Description("Determines the number of peaks formed by the sine wave.  Type a number between 0 and 40.")
		]
		public int NumPeaks
		{
			get
			{	return ( (int) numPeaks / 2 );	}
			set
			{	numPeaks = value * 2;	}
		}

		[
		PathSetting("Center Wave"),
		Description("Determines if the sine wave is symmetrical.")
		]
		public bool Centered
		{
			get
			{
				if ( centered == 0 )
					return ( false );
				
				if ( centered == 90 )
					return ( true );

				Debug.Fail("centered can only be set to 0.0 or 90.0, centered = " + centered.ToString());
				
				return ( true );
			}
			set
			{
				if ( value )
					centered = 90;
				else
					centered = 0;
			}
		}
		#endregion Properties

		public SineWavePath(Scene scene): base(scene)
		{
			percentHeightOffset	= (float)( Math.Sin(DegToRad(45)) - Math.Sin(DegToRad(30)) );
			heightOffset		= (int) Math.Round( waveHeight * percentHeightOffset * 0.5f );
		}

		public override void Initialize()
		{
			int		maxMovers	= Path.MaxMovers;
			// Example: an 800 px scene with 64 movers gives x positions 12.5 px apart.
			float	increment	= (float)this.Scene.Size.Width / maxMovers;
			float	angle		= 0f;

			for ( int index = 0; index < maxMovers; index++ )
			{
				float	peaks		= numPeaks;		// phases deal with half numPeaks, and thus need to be multiplied by two to get full phases
				// Here angle is an x position in pixels; it becomes degrees as 180 * x / width *
				// half-periods + phase.
				float	sineValue	= (float) Math.Sin(DegToRad((180f * (angle / this.Scene.Size.Width) * peaks) + centered));

				// The amplitude is half of waveHeight percent of the scene height, so a 600 px
				// scene at 80 gives up to ±240 px.
				double	location	= ((double)this.Scene.Size.Height * waveHeight / 100d) * 0.5d * sineValue;

				Point	pt			= new Point ( (int) Math.Round(angle), (int) Math.Round(location) );

				// Shifts the point left by half a mover, using integer division, and down to
				// mid-height less heightOffset.
				pt.Offset((MoverDiameterActual / 2) * -1, (this.Scene.Size.Height / 2) - heightOffset);

				this.PointFs.Add(pt);

				angle += increment;
			}

			SetMoverPositions();
		}

		public override MovementInfo GetMovementInfo(MovementInfo prevInfo)
		{
			MovementInfo	info					= base.GetMovementInfo(prevInfo);

			PointF		pointTranslatedTowardsOrigin	= TranslatePointTowardsOrigin(info.Location);

			// Scaling y by a negative percentHeightChange flips the wave upside down.
			if ( oscillationFactor != OSCILLATION_FACTOR_NONE )
				pointTranslatedTowardsOrigin		= new PointF(pointTranslatedTowardsOrigin.X, (pointTranslatedTowardsOrigin.Y * percentHeightChange / 100f));

			if ( ObjectRotation != RotationType.None )
				pointTranslatedTowardsOrigin		= RotatePoint(pointTranslatedTowardsOrigin, rotationAngle);

			PointF		newLocation						= DilatePoint(pointTranslatedTowardsOrigin);

			newLocation	= TranslatePointAwayFromOrigin(newLocation);

			return ( new MovementInfo(newLocation, info.PointIndex) );
		}

		protected override void PerformPostMovementTasks()
		{
			// alter percentHeightChange member as appropriate
			if ( oscillationFactor != OSCILLATION_FACTOR_NONE )
			{
				// Bounds are checked before stepping, so the value overshoots by up to one factor.
				// At a factor of 6 starting from 100, it falls to -104, then climbs to 106 before
				// turning. With no oscillation it snaps back to 100.
				if ( waveState == WaveChange.growing )
				{
					if ( percentHeightChange > 100 )
						waveState = WaveChange.decaying;
					else
						percentHeightChange += oscillationFactor;
				}
				else // waveState == WaveChange.decaying
				{
					if ( percentHeightChange < -100 )
						waveState = WaveChange.growing;
					else
						percentHeightChange -= oscillationFactor;
				}
			}
			else
				percentHeightChange = 100f;

			base.PerformPostMovementTasks();
		}

		#region Supporting Methods

		protected override PointF TranslatePointTowardsOrigin(PointF pt)
		{
			// Inverts Initialize's offsets. Subtracting width/2 and adding back diameter/2 puts
			// the wave's horizontal midpoint at 0. Subtracting height/2 and adding heightOffset
			// returns the raw sine value, so scaling and rotation act about the wave's centre
			// line.
			pt	= new PointF( pt.X - ( this.Scene.Size.Width / 2f ) + ( MoverDiameterActual / 2 ),
			                  pt.Y - ( this.Scene.Size.Height / 2f )+ heightOffset );

			return ( pt );
		}
		#endregion Supporting Methods


		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{	this.GetObjectData(info, context);	}

		protected SineWavePath(SerializationInfo info, StreamingContext context)
			: base(info, context)	{	}

		#endregion ISerializable Members
	}
}
