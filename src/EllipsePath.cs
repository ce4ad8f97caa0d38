using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;


namespace FluidGeometry

{
	/// <summary>  A Path that takes the shape of an ellipse.  </summary>
	/// 
    [Serializable]
	[PathInfo(PathFlags.Ellipse)]
	public class EllipsePath : Path, ISerializable
	{
		PointF ptCenter;
		float xRadius = 90f;
		float yRadius = 90f;
    
		public EllipsePath(Scene scene) : base(scene)
		{}
		
		[Description("Determines what percent of the available height the ellipse occupies.  Type a value between 1 and 100.")]
		[PathSetting("Percent of Scene Height", 1d, 100d)]
		public float YRadius
		{
			get {return yRadius;}
			set 
            {
                // Values are clamped to the range 1 to 100, matching the PathSetting bounds.
                if (value > 100f)
                    yRadius = 100f;
                else if (value < 1f)
                    yRadius = 1f;
                else
                    yRadius = value;			
            }
		}
        
		[PathSetting("Percent of Scene Width", 1d, 100d)]
        [Description("Determines what percent of the available width the ellipse occupies.  Type a value between 1 and 100.")]
		public float XRadius
		{
			get {return xRadius;}
			set 
            {
                // Values are clamped to the range 1 to 100, matching the PathSetting bounds.
                if (value > 100f)
                    xRadius = 100f;
                else if (value < 1f)
                    xRadius = 1f;
                else
                    xRadius = value;
            }
		}
		
		public override void Initialize()
		{
			ptCenter	= PointF.Empty + AvailableHalfSize;

			AddLapPoints(ptCenter, xRadius, yRadius, 1);
			SetMoverPositions();
		}

		public override MovementInfo GetMovementInfo(MovementInfo prevInfo)
		{
            // calculate the movement point the algorithm wants
			MovementInfo infoT = base.GetMovementInfo(prevInfo);

            // translate an ellipse point for use in rotation calculations
            // since the rotation algorithm calculates rotated angles around the origin
            PointF translatedEllipsePoint = TranslatePointTowardsOrigin(infoT.Location);

            // rotate the point by the rotationAngle
            PointF newTranslatedEllipsePoint = RotatePoint(translatedEllipsePoint, rotationAngle);

            PointF dilatedPoint = DilatePoint(newTranslatedEllipsePoint);

            PointF ptF = this.TranslatePointAwayFromOrigin(dilatedPoint);
			// The point index from the base step is kept, so the path cycles through its points
			// the same way whatever the rotation and dilation.
			return new MovementInfo(ptF, infoT.PointIndex);	
		}
        #region ISerializable Members/Support for Binary encoding

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Forwards to Path.GetObjectData, which writes the fields of both Path and this class.
            this.GetObjectData(info, context);
        }

        // c'tor necessary to take a serialized format and reinitialize an object
        // setting up restored values
        protected EllipsePath(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        #endregion        
	}
}
