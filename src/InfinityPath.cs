using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;

namespace FluidGeometry
{
	/// <summary>  A Path that takes the shape of an infinity figure.  </summary>
	/// 
    [Serializable]
	[PathInfo(PathFlags.Infinity)]
	public class InfinityPath : Path, ISerializable
	{
		[NonSerialized()]
		PointF ptCenter;
		float yHeight = 40f;
		float xWidth = 40f;
    
		public InfinityPath(Scene scene) : base(scene)
		{}
		
		[Description("Determines the height of the infinity figure.  Type a value between 1 and 200.")]
		[PathSetting("Figure Height", 1d, 200d)]
		public float YHeight
		{
			get {return yHeight;}
			set 
            {
                // Values are clamped to the range 1 to 200, matching the PathSetting bounds.
                if (value > 200f)
                    yHeight = 200f;
                else if (value < 1f)
                    yHeight = 1f;
                else
                    yHeight = value;			
            }
		}
        
		[Description("Determines the width of the infinity symbol.  Type a value between 1 and 200.")]
		[PathSetting("Figure Width", 1d, 200d)]
		public float XWidth
		{
			get {return xWidth;}
			set 
            {
                // Values are clamped to the range 1 to 200, matching the PathSetting bounds.
                if (value > 200f)
                    xWidth = 200f;
                else if (value < 1f)
                    xWidth = 1f;
                else
                    xWidth = value;
            }
		}

		public override void Initialize()
		{
			ptCenter	= PointF.Empty + AvailableHalfSize;

			AddLapPoints(ptCenter, xWidth, yHeight, 2);
			SetMoverPositions();
		}

        /// <summary>
        /// Computes and returns the *next* point the mover travels to in this movement cycle.
        /// </summary>
        /// <param name="prevInfo">Movement information of the previous point.</param>
        /// <returns>Movement information of the rotated and dilated next point.</returns>
		public override MovementInfo GetMovementInfo(MovementInfo prevInfo)
		{
            // calculate the movement point the algorithm wants
			MovementInfo infoT = base.GetMovementInfo(prevInfo);

            // translate the point towards the origin for use in rotation calculations
            PointF translatedPoint = TranslatePointTowardsOrigin(infoT.Location);

            // rotate the point by the rotationAngle
            PointF newTranslatedPoint = RotatePoint(translatedPoint, rotationAngle);

            PointF dilatedPoint = DilatePoint(newTranslatedPoint);

            // translate the new point out of the zero origin back into the scene's canvas
            PointF ptF = this.TranslatePointAwayFromOrigin(dilatedPoint);
			// The point index from the base step is kept, so the path cycles through its points
			// the same way whatever the rotation and dilation.
			return new MovementInfo(ptF, infoT.PointIndex);	
		}

        #region ISerializable Members/Support for Binary encoding

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Forwards to Path.GetObjectData, which writes the Path fields and then the fields
            // this class declares.
            this.GetObjectData(info, context);
        }

        // c'tor necessary to take a serialized format and reinitialize an object
        // setting up restored values
        protected InfinityPath(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        #endregion        
	}
}
