using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using System.Reflection;

namespace FluidGeometry
{
	/// <summary>  Abstract class defining operations and properties on a path along
	///   which zero or more movers can travel.  </summary>
	/// 
	[Serializable()]
	public abstract class Path : IDisposable, ISerializable, IDeserializationCallback
	{	
		// constants
		private const float ROTATIONFACTOR_VERYSLOW = 0.125f;
		private const float ROTATIONFACTOR_SLOW = 0.25f;
		private const float ROTATIONFACTOR_FAST = 1f;
		private const float ROTATIONFACTOR_VERYFAST = 2f;
		private const float GROWTH_DECAY_FACTOR_NONE = 0f;
		private const float GROWTH_DECAY_FACTOR_VERY_SLOW = 0.1f;
		private const float GROWTH_DECAY_FACTOR_SLOW = 1f;
		private const float GROWTH_DECAY_FACTOR_FAST = 6f;
		private const float GROWTH_DECAY_FACTOR_VERY_FAST = 10f;
		private const int DEFAULT_MOVER_DIAMETER = 0;
		private const float DEFAULT_GROWTH_DECAY_ANGLE = 90f;

		// fields
		[NonSerialized()]
        protected float rotationAngle = 0f;
		[NonSerialized()]
        protected float growthDecayAngle = DEFAULT_GROWTH_DECAY_ANGLE;
        protected float rotationFactor = ROTATIONFACTOR_FAST;
		
		[NonSerialized()] 
		private MoverCollection movers;
		[NonSerialized()]
		private PointFCollection pointFs;
		[NonSerialized()]
		private Bitmap bmpMoverInternal;
		private int totalMoversOnPath = 0;
		private bool visible = true;
		private Scene scene;
		private int moverDiameter = DEFAULT_MOVER_DIAMETER;
		private Bitmap bmpMoverExternal;
        private DefaultableMoverSpeed speedOfMovers;
        private int verifiedImageVersionNumber = 0;  // numeric version of scene's image.
        private bool moverImageIsDirty = false;   // internal image must be rebuilt
        /// <summary>
        /// Holds the degrees added to growthDecayAngle on each move. The Dilation getter maps it
        /// back to an enum by exact float match, so only the GROWTH_DECAY_FACTOR constants are
        /// valid here.
        /// </summary>
        private float objectDilationType = GROWTH_DECAY_FACTOR_NONE;
        private RotationType objectRotation = RotationType.None;

		// properties
		public int MoverDiameter
		{
			get 
			{return moverDiameter;}

			set
			{
				if (moverDiameter == value)
					return;
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Cannot be less than 0.", "MoverDiameter");
				// Movers are erased at the old size before it changes. Reinitialize then clears
				// the point cache, so the path is rebuilt at the new diameter on the next Move.
				Erase();
				moverDiameter = value;
				Reinitialize();
                moverImageIsDirty = true;
			}
		}
        
        [PathSetting("Type of Dilation")]  // title bar of the setter editor dialog
        [Description("Determines the type of dilation performed on the path.")]
        public DilationType Dilation
        {
            get
            {
                if (objectDilationType == GROWTH_DECAY_FACTOR_NONE)
                    return DilationType.None;
                else if (objectDilationType == GROWTH_DECAY_FACTOR_VERY_SLOW)
                    return DilationType.VerySlow;
                else if (objectDilationType == GROWTH_DECAY_FACTOR_SLOW)
                    return DilationType.Slow;
                else if (objectDilationType == GROWTH_DECAY_FACTOR_FAST)
                    return DilationType.Fast;
                else if (objectDilationType == GROWTH_DECAY_FACTOR_VERY_FAST)
                    return DilationType.VeryFast;
                else
                {
                    Debug.Fail("Unexpected objectDilationType value: " + objectDilationType.ToString());
                    return DilationType.None;
                }
            }
            set
            {
                switch(value)
                {
                    case DilationType.None:
                        objectDilationType = GROWTH_DECAY_FACTOR_NONE;
                        break;
                    case DilationType.VerySlow:
                        objectDilationType = GROWTH_DECAY_FACTOR_VERY_SLOW;
                        break;
                    case DilationType.Slow:
                        objectDilationType = GROWTH_DECAY_FACTOR_SLOW;
                        break;
                    case DilationType.Fast:
                        objectDilationType = GROWTH_DECAY_FACTOR_FAST;
                        break;
                    case DilationType.VeryFast:
                        objectDilationType = GROWTH_DECAY_FACTOR_VERY_FAST;
                        break;
                }
                // Resets to 90 degrees, where sin is 1, so a new dilation setting starts from full
                // size.
                growthDecayAngle = DEFAULT_GROWTH_DECAY_ANGLE; 
            }
        }

        [PathSetting("Type of Rotation")]
        [Description("Determines if and how the path rotates.")]
        public RotationType ObjectRotation
        {
            get
            {
                return objectRotation;
            }
            set
            {
                objectRotation = value;
            }
        }
        
        [Description("Determines how quickly the path rotates.  This only has an effect if the path is set to rotate.")]
        [PathSetting("Speed of Rotation")]
        public RotationSpeed RotationFactor
        {
            get
            { 
                if (rotationFactor == ROTATIONFACTOR_VERYSLOW)
                    return RotationSpeed.VerySlow;
                else if (rotationFactor == ROTATIONFACTOR_SLOW)
                    return RotationSpeed.Slow;
                else if (rotationFactor == ROTATIONFACTOR_FAST)
                    return RotationSpeed.Fast;
                else if (rotationFactor == ROTATIONFACTOR_VERYFAST)
                    return RotationSpeed.VeryFast;
                else
                {
                    Debug.Fail("Unexpected rotationFactor value: " + rotationFactor.ToString());
                    return RotationSpeed.Slow;
                }
            }
            set
            {
                switch(value)
                {
                    case RotationSpeed.VerySlow:
                        rotationFactor = ROTATIONFACTOR_VERYSLOW;
                        break;
                    case RotationSpeed.Slow:
                        rotationFactor = ROTATIONFACTOR_SLOW;
                        break;
                    case RotationSpeed.Fast:
                        rotationFactor = ROTATIONFACTOR_FAST;
                        break;
                    case RotationSpeed.VeryFast:
                        rotationFactor = ROTATIONFACTOR_VERYFAST;
                        break;
                }
            }
        }

		public bool IsInitialized
		{
			// The path counts as initialized once its point cache holds points; Reinitialize
			// empties it to force a rebuild.
			get {return (PointFs.Count > 0);}
		}

		public static int MaxMovers
		{
			get {return 500;}
		}

		public MoverCollection Movers
		{
			get
			{
				if (movers == null)
					movers = new MoverCollection();
				return movers;
			}
		}

        // a shared structure keeping track of all possible positions the mover
        // travels along the path
		protected PointFCollection PointFs
		{
			get
			{
				if (pointFs == null)
					pointFs = new PointFCollection();
				return pointFs;
			}
		}

		public Scene Scene
		{
			get {return scene;}
            set {scene = value;}
		}

        /// <summary>
        /// Returns whether this object manipulates its bitmap internally (false) or
        /// uses the image of its parent scene (true).
        /// </summary>
        public bool UsingSameImageAsScene
        {
            get 
            {
                // pass back comparison with external bitmaps
                return 
                (
                    (bmpMoverInternal != null) ||  // needs internal image
                    ((bmpMoverInternal == null) && (bmpMoverExternal == null))
                );
            }
        }

        public DefaultableMoverSpeed SpeedOfMovers
        {
            get {return speedOfMovers;}
            set {speedOfMovers = value;}
        }
    
        internal MoverSpeed SpeedOfMoversActual
        {
            get
            {
                if (SpeedOfMovers == DefaultableMoverSpeed.Default)
                    return this.Scene.SpeedOfMovers;
                else
                    return (MoverSpeed) (speedOfMovers - 1);  // one less, because DefaultableMoverSpeed is one more
            }
        }
        
		public Bitmap MoverImage
		{
            get
            {
                if (bmpMoverExternal != null)
                    return bmpMoverExternal;
                else
                {
                    ResolveMoverImage();
                    return bmpMoverInternal;
                }
            }
            set
            {
                if (bmpMoverInternal != null)
                {
                    bmpMoverInternal.Dispose();
                    bmpMoverInternal = null;
                }
                
                if (bmpMoverExternal != null)
                {
                    bmpMoverExternal.Dispose();
                    bmpMoverExternal = null;
                }

                // create a bitmap copy of the image provided
                // The caller's bitmap is cloned, so this path owns and disposes its own copy. Its
                // top-left pixel colour is then made transparent.
                if (value != null)
                {
                    bmpMoverExternal = value.Clone() as Bitmap;
                    Path.MakeBackgroundTransparent(bmpMoverExternal);
                }

            }
        }

		public bool Visible
		{
			get {return visible;}
			set 
			{
				if (visible != value)
				{
					visible = value;
					if (!visible)
						Erase();
				}
			}
		}

        protected internal int MoverDiameterActual
        {
            get
            {
                // A diameter of 0 means the path inherits the scene's mover diameter.
                if (MoverDiameter == DEFAULT_MOVER_DIAMETER)
                    return this.Scene.MoverDiameter;
                else
                    return MoverDiameter;
            }
        }

		// constructors
		public Path(Scene scene)
		{
			this.scene = scene;
		}

		// public methods
		public void Draw()
		{
            if (!IsInitialized)
				return;

            // drawing is normally done in the sequence of movers added in the
            // collection, but due to speed there may be cases when some movers are
            // ahead of their neighbors on the path, so draw in an order that 
            // allows them to draw behind their counterparts that have not gotten there yet  
            int idxMin = Math.Max(this.Movers.Count - 1, 0);
            int idxPointMin = PointFs.Count - 1;
            
            for (int j = 0; j < Movers.Count; j ++)
            {
                if (Movers[j].MovementInfo.PointIndex < idxPointMin)
                {
                    idxMin = j;
                    idxPointMin = Movers[j].MovementInfo.PointIndex;
                }
            }

            for (int i = idxMin; i < Movers.Count; i ++)
            {
                Movers[i].Draw();
            }

            for (int i = 0; i < idxMin; i ++)
            {
                Movers[i].Draw();
            }
		}

		public void Erase()
		{
			foreach(Mover mover in Movers)
			{
				mover.Erase();
			}
		}

		// abstract methods
		public abstract void Initialize();
		
		// virtual methods
		public virtual MovementInfo GetMovementInfo(MovementInfo prevInfo)
		{
			int idx = PointFs.GetNextIndex(prevInfo.PointIndex);
			PointF pt = this.PointFs[idx];
			return new MovementInfo(pt, idx);
		}

        public static void MakeBackgroundTransparent(Bitmap bmp)
        {
            if (bmp == null || bmp.Width < 1 || bmp.Height < 1)
                return;
            Color clrT = bmp.GetPixel(0, 0);
            // If the corner pixel is already transparent, no colour is keyed out.
            if (clrT != Color.Transparent)
                bmp.MakeTransparent(clrT);
        }

		public void Move()
		{
			if (!IsInitialized)
                Initialize();

			foreach(Mover mover in Movers)
			{
				mover.Move();
			}

            PerformPostMovementTasks();
		}

        /// <summary>
        /// Class-specific responsibility to promote movement behaviors (e.g., when a Path
        /// should rotate along with its movers.
        /// </summary>
        protected virtual void PerformPostMovementTasks()
        {
            // handle rotation request, type and angle
            if (ObjectRotation != RotationType.None)
            {
                if (ObjectRotation == RotationType.CounterClockwise)
                {
                    rotationAngle = rotationAngle + rotationFactor;
                    // Keeps the angle under about 360 by subtracting 360 once the next step would
                    // pass it. The clockwise branch mirrors this near 0.
                    if (rotationAngle + rotationFactor > 360)
                        rotationAngle = rotationAngle - 360;
                }
                else if (ObjectRotation == RotationType.Clockwise)
                {
                    rotationAngle = rotationAngle - rotationFactor;
                    if (rotationAngle - rotationFactor < 0)
                        rotationAngle = rotationAngle + 360;
                }
            }
            else
                rotationAngle = 0;
            
            // handle separate growth request
            this.growthDecayAngle = this.growthDecayAngle + objectDilationType;
            if (this.growthDecayAngle > 360)
                this.growthDecayAngle = this.growthDecayAngle - 360;
        }

        public void Reinitialize()
		{
			PointFs.Clear();
		}

        /// <summary>
        /// Helper function to convert degrees to radians
        /// </summary>
        protected static float DegToRad(float angleInDeg)
        {
            return angleInDeg * 0.017453292f;
        }

        /// <summary>
        /// Helper function to convert radians to degrees
        /// </summary>
        protected static float RadToDeg(float angleInRad)
        {
            return angleInRad * 57.295776f;
        }
        
        // private methods
        private void ResolveMoverImage()
        {
            // external bitmaps take precedence
            if (bmpMoverExternal != null)
                return;

            // discard the internal image if the scene's mover image has changed
            // or the image has been marked dirty
            if (bmpMoverInternal != null && (this.Scene.MoverImageVersionNumber != verifiedImageVersionNumber || moverImageIsDirty))
            {
                bmpMoverInternal.Dispose();
                bmpMoverInternal = null;
                moverImageIsDirty = false;
                verifiedImageVersionNumber = this.Scene.MoverImageVersionNumber;
            }

            // lazy init for the mover image
            if (bmpMoverInternal == null)
            {
                if (this.Scene.UsingDefaultMoverImage)
                    bmpMoverInternal = Mover.GetDefaultImage(MoverDiameterActual);
                else
                {
                    bmpMoverInternal = this.Scene.MoverImage.Clone() as Bitmap;
                    Path.MakeBackgroundTransparent(bmpMoverInternal);
                }
            }
        }

        /// <summary>
        /// Helper function to rotate a point by a specified angle
        /// </summary>
        protected PointF RotatePoint(PointF origPointF, float rotationAngle)
        {
            // A tiny X avoids dividing by zero in Atan for points on the vertical axis.
            if (origPointF.X == 0)
                origPointF.X = 0.0001f;
            
            // find the original angle from the point
            double angle = (float) Math.Atan(origPointF.Y / origPointF.X);
            angle = RadToDeg((float)angle);

            // rotate the point to the next position by subtracting the
            // rotationAngle from the original angle
            double newTheta = angle - rotationAngle;

            // distance of the original point from the origin
            double distance = Math.Sqrt(Math.Pow(origPointF.X, 2) + Math.Pow(origPointF.Y, 2));

            double newX;
            double newY;

            // if the x value of the point is negative, deal with it accordingly
            if (origPointF.X < 0)
            {
                newX = Math.Cos(Path.DegToRad((float)newTheta)) * distance * -1;
                newY = Math.Sin(Path.DegToRad((float)newTheta)) * distance * -1;
            }
            else
            {
                newX = Math.Cos(Path.DegToRad((float)newTheta)) * distance;
                newY = Math.Sin(Path.DegToRad((float)newTheta)) * distance;
            }

            // calculate the new Point with the new X and Y calculated from the
            // rotated angle
            PointF ptF = new PointF((float)newX, (float)newY);

            return ptF;
        }

        /// <summary>
        /// Helper function to dilate a point over time
        /// </summary>
        protected PointF DilatePoint(PointF origPoint)
        {
            PointF newPoint = new PointF(
                origPoint.X * (float)Math.Sin(Path.DegToRad(this.growthDecayAngle)),
                origPoint.Y * (float)Math.Sin(Path.DegToRad(this.growthDecayAngle))
                );
            return newPoint;
        }

        /// <summary>
        /// Method to reset the initial positions of the movers along the path.
        /// </summary>
        protected virtual void SetMoverPositions()
        {
            // calculate the indexes in the point array of the paths for the movers
            for (int i = 0; i < Movers.Count; i ++)
            {
                // mathematically calculate equal spacing between movers by using the 
                // available point array sizes as a metric; an index that rounds up past
                // the last point, where there are fewer points than movers, wraps to the first
                int idx = (int)Math.Round((double)this.PointFs.Count / Movers.Count * i) % this.PointFs.Count;
                
                Movers[i].SetInitialMovementInfo( 
                    new MovementInfo(PointFs[idx], idx));
            }
        }

		/// <summary>
		/// Half the scene's size less half the mover diameter: how far the top-left of a mover
		/// can travel either side of the scene's centre, and so also where that centre lies.
		/// </summary>
		protected SizeF AvailableHalfSize
		{
			get
			{
				return ( new SizeF((Scene.Size.Width - MoverDiameterActual) / 2f,
				                   (Scene.Size.Height - MoverDiameterActual) / 2f) );
			}
		}

		/// <summary>
		/// Adds one lap of MaxMovers points around ptCenter, reaching the given percents of the
		/// available half width and height.  A vertical frequency of 1 gives an ellipse, 2 a
		/// figure eight lying on its side.
		/// </summary>
		protected void AddLapPoints(PointF ptCenter, float xPercent, float yPercent, int yFrequency)
		{
			SizeF available = AvailableHalfSize;

			for ( int index = 0; index < MaxMovers; index++ )
			{
				double angle = 2d * Math.PI * index / MaxMovers;

				PointFs.Add(new PointF(
					ptCenter.X + (float)(Math.Cos(angle) * available.Width * xPercent / 100d),
					ptCenter.Y + (float)(Math.Sin(yFrequency * angle) * available.Height * yPercent / 100d)));
			}
		}

		protected virtual PointF TranslatePointAwayFromOrigin(PointF pt)
		{
			// Moves path coordinates centred on (0,0) into scene coordinates, offset by half the
			// mover diameter so the image is centred. TranslatePointTowardsOrigin undoes this.
			PointF ptF = new PointF(
                pt.X + ((float)Scene.Size.Width - MoverDiameterActual) / 2,
                pt.Y + ((float)Scene.Size.Height - MoverDiameterActual) / 2);
			return ptF;
		}

		protected virtual PointF TranslatePointTowardsOrigin(PointF pt)
		{
			PointF ptF = new PointF(
				pt.X - Scene.Size.Width / 2f + MoverDiameterActual / 2f, 
				pt.Y - Scene.Size.Height / 2f + MoverDiameterActual / 2f);
			return ptF;
		}

        private void VerifyMoverImage()
        {
            if (this.Scene.MoverImageVersionNumber != verifiedImageVersionNumber || moverImageIsDirty)
                ResolveMoverImage();
        }


        #region ISerializable Members and related Methods

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // save the count, so instances can be deserialized knowing how many movers to
            // restore
            this.totalMoversOnPath = this.Movers.Count;

            // iterate the class hierarchy, saving off all data necessary to reconstitute all
            // classes
            GetObjectDataHelper(info, typeof(Path));
            GetObjectDataHelper(info, this.GetType());
        }

        private void GetObjectDataHelper(SerializationInfo info, Type typeToProcess)
        {
            BindingFlags bfT = GetSerializationBindingFlags(typeToProcess);

            // enumerate and save all instance fields
            FieldInfo[] fiT = typeToProcess.GetFields(bfT);
            foreach (FieldInfo fie in fiT)
            {
                if (!fie.IsLiteral && !fie.IsNotSerialized)
                    info.AddValue(fie.Name, fie.GetValue(this));
            }
        }

        // c'tor necessary to take a serialized format and reinitialize an object
        // setting up restored values
        protected Path(SerializationInfo info, StreamingContext context)
        {
            // process the Path class itself and the concrete class
            DeserializationCtorHelper(info, typeof(Path));
            DeserializationCtorHelper(info, this.GetType());
        }

        private void DeserializationCtorHelper(SerializationInfo info, Type typeToProcess)
        {
            // for this type, get the binding flags of the serializable fields
            BindingFlags bf = GetSerializationBindingFlags(typeToProcess);

            // enumerate the passed info looking for the fields
            // that are valid for this type
            foreach (SerializationEntry e in info)
            {
                // entries that do not match a field of this type are skipped
                FieldInfo fi = typeToProcess.GetField(e.Name, bf);
                // Entries are matched by field name, so renaming a field drops its saved value on
                // load.
                if (fi != null)
                    fi.SetValue(this, e.Value);
            }
        }

        void IDeserializationCallback.OnDeserialization(Object sender)
        {
            // reconstruct the Movers collection with as many movers as were
            // on the path when it was persisted
            for (int i = 0; i < totalMoversOnPath; i ++)
                Movers.Add(new Mover(this));
        }

        // helper method to return the correct binding flags used to discover those fields
        // that are serializable
        private BindingFlags GetSerializationBindingFlags(Type typeToProcess)
        {
            Debug.Assert(typeof(Path).IsAssignableFrom(typeToProcess), "Only Path or Path-derived types should be passed to this method.");
            
            // get the non-public instance members
            BindingFlags bf = BindingFlags.Instance | BindingFlags.NonPublic;

            // if the type to process is not the parent then only get those declared by the type itself
            if (typeToProcess != typeof(Path))
                bf = bf | BindingFlags.DeclaredOnly;

            return bf;
        }

        #endregion

        
        #region IDisposable Members

        public void Dispose()
        {
            if (bmpMoverExternal != null)
                bmpMoverExternal.Dispose();
            if (bmpMoverInternal != null)
                bmpMoverInternal.Dispose();
        }

        #endregion

	}

}
