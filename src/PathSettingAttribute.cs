/*
 * Marks a path property as a user-editable setting with a display name and optional numeric
 * bounds. NaN stands for no bound, so the one-argument form has neither HasMinValue nor
 * HasMaxValue.
 */
using System;

namespace FluidGeometry
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PathSettingAttribute: Attribute
	{
		private string friendlyName;
		public PathSettingAttribute(string friendlyName): this(friendlyName, double.NaN, double.NaN)	{	}

		private double minValue = double.NaN;
		private double maxValue = double.NaN;
		public PathSettingAttribute(string friendlyName, double minValue, double maxValue)
		{
			// A null name is refused; the bounds are stored as given, with no check that min lies
			// below max.
			if ( friendlyName == null )
				throw ( new ArgumentNullException("friendlyName") );

			this.friendlyName	= friendlyName;
			this.minValue		= minValue;
			this.maxValue		= maxValue;
		}

		public string FriendlyName
		{	get {	return ( friendlyName ); }	}

		public bool HasMaxValue
		{	get {	return ( !double.IsNaN(MaxValue) );	}	}

		public bool HasMinValue
		{	get	{	return ( !double.IsNaN(MinValue) );	}	}

		public double MaxValue
		{	get {	return ( maxValue ); }	}

		public double MinValue
		{	get {	return ( minValue ); }	}
	}
}
