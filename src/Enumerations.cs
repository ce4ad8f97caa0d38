/*
 * Enumerations and constants for path settings: mover, dilation, oscillation and rotation speeds,
 * rotation direction, wave growth state, and the edge states RectanglePath steps through in the
 * order top, right, bottom, left while it lays out its points.
 */
namespace FluidGeometry
{
	/// <summary>
	/// Members carry values one above the same-named MoverSpeed members, so a plain cast between
	/// the two enums does not match names.
	/// </summary>
	public enum DefaultableMoverSpeed
	{
		Default		= 0,
		VeryFast	= 1,
		Fast		= 2,
		Slow		= 3,
		VerySlow	= 4
	}

	public enum DilationType
	{
		None		= 0,
		VeryFast	= 1,
		Fast		= 2,
		Slow		= 3,
		VerySlow	= 4
	}

	public enum MovementState
	{
		TopToRight		= 0,
		RightToBottom	= 1,
		BottomToLeft	= 2,
		LeftToTop		= 3
	}

	public enum MoverSpeed
	{
		VeryFast	= 0,
		Fast		= 1,
		Slow		= 2,
		VerySlow	= 3
	}

	public enum OscillationType
	{
		None		= 0,
		VeryFast	= 1,
		Fast		= 2,
		Slow		= 3,
		VerySlow	= 4
	}

	/// <summary>  The default number of movers of the paths whose PathInfo names them.  </summary>
	public sealed class PathFlags
	{
		public const int	Ellipse		= 32;
		public const int	Infinity	= 24;

		private PathFlags()	{	}
	}

	public enum RotationSpeed
	{
		VeryFast	= 0,
		Fast		= 1,
		Slow		= 2,
		VerySlow	= 3
	}

	public enum RotationType
	{
		None				= 0,
		Clockwise			= 1,
		CounterClockwise	= -1
	}

	public enum WaveChange
	{
		growing		= 0,
		decaying	= 1
	}
}
