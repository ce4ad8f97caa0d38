/*
 * Holds a set of paths and renders them for a host control. Paths draw into an offscreen bitmap
 * sized to the host, and UpdateView copies that bitmap onto the host's graphics. A MovementManager
 * ticks the motion, and the host's Paint and Resize events redraw or rebuild everything. The mover
 * image, paths, speed, diameter, name and back colour are saved with BinaryFormatter; the host,
 * surfaces, brush and manager are rebuilt lazily after loading. A loaded scene has no host until
 * AttachHost is called, and Start and Resume throw until then.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace FluidGeometry
{
	[Serializable]
	public sealed class Scene: IDisposable
	{
		private const int DEFAULT_MOVER_DIAMETER = 30;

		/// <summary>
		/// Field initialisers and the constructor do not run when BinaryFormatter rebuilds this
		/// class, so these fields start out null, false or zero after Load.
		/// </summary>
		[NonSerialized] private ISceneHost host;
		[NonSerialized] private Bitmap renderingSurface;
		[NonSerialized] private Graphics grfxRenderingSurface;
		[NonSerialized] private MovementManager movementMgr;
		[NonSerialized] private bool isDisposed;
		[NonSerialized] private int moverImageVersionNumber;
		[NonSerialized] private SolidBrush backgroundBrush;

		private PathCollection	paths = new PathCollection();
		private bool			isUsingDefaultMoverImage = true;
		private MoverSpeed speedOfMovers = MoverSpeed.Fast;
		private int moverDiameter = DEFAULT_MOVER_DIAMETER;
		private string name = string.Empty;
		private Bitmap bmpMover;

		private Color backColor = Color.White;

		public Scene(ISceneHost host) {
			AttachHost(host);
		}

		public void AttachHost(ISceneHost host)
		{
			if ( host == null )
				throw new ArgumentNullException("host", "The Scene's host cannot be null.");
			// Detaching first unhooks the old host's events, so only one host ever drives this
			// scene.
			if ( ( this.host != null ) )
				DetachHost();

			this.host = host;
			this.host.Paint += new PaintEventHandler(RepaintScene);
			this.host.Resize += new EventHandler(OnHostResize);
		}

		public ISceneHost DetachHost()
		{
			if ( host == null ) return ( null );

			ISceneHost retval = host;

			// Removing a freshly made delegate works because delegates compare equal by target and
			// method.
			host.Paint -= new PaintEventHandler(RepaintScene);
			host.Resize -= new EventHandler(OnHostResize);
			host = null;

			return ( retval );
		}

		public void Flush()
		{
			if ( host == null ) return;

			// Clears the offscreen image to the host colour and pushes it to the host, wiping
			// every mover from view.
			OffscreenGraphics.Clear(host.BackColor);
			UpdateView();
		}

		public static Scene Load(string filePath, bool pathsAreVisible)
		{
			if ( !File.Exists(filePath) )
				throw ( new ArgumentException("The file for the selected saved Scene does not exist: " + filePath) );

			// The stream is not closed here; the stream overload closes it in its finally block.
			FileStream stream = new FileStream(filePath, FileMode.Open);
			return ( Load(stream, pathsAreVisible) );
		}
		
		public static Scene Load(Stream stream, bool pathsAreVisible)
		{
			if ( ( stream == null ) || !stream.CanRead )
				throw ( new ArgumentException("The stream passed to Scene.Load is invalid.") );

			Scene scene = null;

			try
			{
				// SceneBinder limits which types the file may create; a result that is not a Scene
				// becomes null through the as cast.
				scene = new BinaryFormatter() { Binder = new SceneBinder() }.Deserialize(stream) as Scene;

				// The caller's choice overrides the saved visibility of every path.
				foreach ( Path path in scene.Paths )
					path.Visible = pathsAreVisible;
			}
			finally
			{
				if ( stream != null )
					stream.Close();
			}

			return ( scene );
		}

		private void OnHostResize(object sender, EventArgs e)
		{
			// Motion is stopped and the view cleared. Both surfaces are dropped so the next
			// OffscreenGraphics access builds a bitmap at the new host size. Paths are then
			// rebuilt for that size, and motion restarts only if it was running.
			bool wasActive = IsActive;

			Stop(true);

			if ( renderingSurface != null )
			{
				renderingSurface.Dispose();
				renderingSurface = null;
			}
			if ( grfxRenderingSurface != null )
			{
				grfxRenderingSurface.Dispose();
				grfxRenderingSurface = null;
			}

			foreach ( Path path in Paths )
				path.Reinitialize();

			if ( wasActive )
				Start();

		}

		public void Pause() { MovementMgr.Pause(); }

		private void RepaintScene(object sender, PaintEventArgs e)
		{
			// Redraws every visible path on host paint, so the copied image is current even while
			// motion is paused or stopped.
			foreach ( Path path in VisiblePaths )
				path.Draw();

			UpdateView();
		}

		public void ResetMoverImage()
		{
			// The next read of MoverImage rebuilds the default image at the current diameter.
			if ( bmpMover != null )
			{
				bmpMover.Dispose();
				bmpMover = null;
			}

			moverImageVersionNumber++;
		}

		public void Resume()
		{
			if ( host == null )
				throw new InvalidOperationException("Motion in a Scene cannot be resumed unless it has a host attached to it.");

			MovementMgr.Resume();
		}

		public static bool Save(Scene scene, string filePath)
		{
			if ( scene == null )
				throw new ArgumentNullException("scene", "The 'scene' argument cannot be null in Scene.Save()");

			FileStream stream = null;
			bool success = false;

			try
			{
				// Create truncates an existing file. Any failure yields false, and Debug.Fail
				// reports it only in debug builds.
				stream = new FileStream(filePath, FileMode.Create);
				success = Save(scene, stream);
			}
			catch ( Exception ex )
			{
				Debug.Fail("Failed to save Scene.  Reason: " + ex.Message);
			}
			finally
			{
				if ( stream != null )
					stream.Close();
			}

			return ( success );
		}

		public static bool Save(Scene scene, Stream stream)
		{
			bool	successful	= false;

			try
			{
				// A null scene fails here, is caught, and gives false.
				bool wasActive = scene.IsActive;
				if ( wasActive )
					scene.Pause();


				// serialize the scene, resuming its motion whether or not that succeeds
				try
				{
					new BinaryFormatter().Serialize(stream, scene);
				}
				finally
				{
					// Resuming in finally restarts motion even when serialization throws; the
					// exception then reaches the outer catch, and the method returns false.
					if ( wasActive )
						scene.Resume();	
				}

				successful			= true;
			}
			catch ( Exception ex )
			{
				Debug.Fail("Failed to save Scene.  Reason: " + ex.Message);
			}

			return ( successful );
		}

		public void SetMoverImage(Bitmap bmp, bool isDefaultImage)
		{
			Debug.Assert(bmp != null, "Cannot set MoverImage to null.  Use ResetMoverImage() instead.");

			// The scene takes ownership of bmp and disposes the image it replaces.
			if ( bmpMover != null ) bmpMover.Dispose();
			bmpMover				= bmp;
			isUsingDefaultMoverImage = isDefaultImage;
			moverImageVersionNumber++; 
		}

		public void Start() {
			if ( host == null )
				throw new InvalidOperationException("Motion in a Scene cannot be started unless it has a host attached to it.");

			MovementMgr.Start();
		}

		public void Stop(bool erase)
		{
			MovementMgr.Stop();
			if ( erase )
				Flush();
		}
		internal void UpdateView()
		{
			if ( ( host == null ) || isDisposed ) return;
			// Tracks the host colour so that BackgroundBrush, and with it erasing, follows the
			// host.
			if ( backColor != host.BackColor ) backColor = host.BackColor;

			try
			{
				host.SceneGraphics.DrawImageUnscaled(RenderingSurface, Point.Empty);
			}
			catch ( Exception ex )
			{
				// A failed copy stops motion so the timer does not keep failing on every tick.
				Stop(false);
				Debug.Fail("Exception thrown in Scene.UpdateView.  Message: " + ex.Message);
			}
		}

		#region Properties
		public Color BackColor { get { return (backColor); } }

		internal SolidBrush BackgroundBrush
		{
			get
			{
				// The cached brush is rebuilt only when BackColor has changed since the brush was
				// made.
				if ( (backgroundBrush != null) && (backgroundBrush.Color != BackColor) )
				{
					backgroundBrush.Dispose();
					backgroundBrush = null;
				}

				if ( backgroundBrush == null )
					backgroundBrush = new SolidBrush(BackColor);

				return ( backgroundBrush );
			}
		}

		public static int DefaultMoverDiameter { get { return ( DEFAULT_MOVER_DIAMETER ); } }
		public bool HasName { get { return ( ( name != null ) && ( name.Length > 0 ) ); } }
		public bool IsActive { get { return ( MovementMgr.IsActive ); } }
		public int MoverDiameter
		{
			get { return ( moverDiameter ); }
			set
			{
				if ( value < 1 )
					throw ( new ArgumentException("MoverDiameter cannot be less than 1.  The value provided was " + value.ToString()) );

				// Movers are erased before the diameter changes, while their bounds still match
				// what was drawn. Afterwards the default image is regenerated and all paths are
				// rebuilt.
				foreach ( Path path in VisiblePaths )
					path.Erase();

				moverDiameter = value;

				if ( UsingDefaultMoverImage )
					ResetMoverImage();

				foreach ( Path path in Paths )
					path.Reinitialize();
			}
		}

		public Bitmap MoverImage
		{
			get
			{
				if ( bmpMover == null )
					SetMoverImage(Mover.GetDefaultImage(MoverDiameter), true);

				return ( bmpMover );
			}
		}

		internal int MoverImageVersionNumber
		{ get { return ( moverImageVersionNumber ); } }

		public string Name
		{
			get { return ( name ); }
			set { name = value; }
		}

		internal Graphics OffscreenGraphics
		{
			get
			{
				if ( grfxRenderingSurface == null )
					grfxRenderingSurface = Graphics.FromImage(RenderingSurface);

				return ( grfxRenderingSurface );
			}
		}

		public PathCollection Paths
		{ get { return ( paths ); } }

		public Size Size
		{ get { return ( (host == null) ? Size.Empty : host.Size ); } }

		public MoverSpeed SpeedOfMovers
		{
			get { return ( speedOfMovers ); }
			set { speedOfMovers = value; }
		}

		public bool UsingDefaultMoverImage
		{
			get { return ( isUsingDefaultMoverImage ); }
		}

		public PathCollection VisiblePaths
		{
			get
			{
				// Builds a new collection on each call, so callers get a snapshot that later
				// visibility changes do not alter.
				PathCollection paths = new PathCollection();

				foreach ( Path path in Paths )
					if ( path.Visible )
						paths.Add(path);

				return ( paths );
			}
		}

		private MovementManager MovementMgr
		{
			get
			{
				if ( movementMgr == null )
					movementMgr = new MovementManager(this);

				return ( movementMgr );
			}
		}

		private Bitmap RenderingSurface
		{
			get
			{
				if ( renderingSurface == null )
					renderingSurface = new Bitmap(Math.Max(Size.Width, 1), Math.Max(Size.Height, 1));

				return ( renderingSurface );
			}
		}
		#endregion Properties
		#region IDisposable Members

		public void Dispose()
		{
			// Repeat calls do nothing. The host is detached and the timer released before the
			// paths and drawing objects are disposed.
			if ( isDisposed ) return;

			isDisposed = true;

			DetachHost();
			Stop(false);

			Paths.Dispose();

			if ( backgroundBrush != null )
			{
				backgroundBrush.Dispose();
				backgroundBrush = null;
			}

			if ( grfxRenderingSurface != null )
			{
				grfxRenderingSurface.Dispose();
				grfxRenderingSurface = null;
			}

			if ( renderingSurface != null )
			{
				renderingSurface.Dispose();
				renderingSurface = null;
			}

			if ( bmpMover != null )
			{
				bmpMover.Dispose();
				bmpMover = null;
			}
		}

		#endregion
		#region Loading
		/// <summary>  Lets a scene file name only the types that a saved Scene holds: this program's
		///   own, and the list, bitmap, colour and point that they keep.  Any other type is refused
		///   before it is built.  </summary>
		private sealed class SceneBinder: SerializationBinder
		{
			private static readonly Type[] savedFrameworkTypes = { typeof(ArrayList), typeof(Bitmap), typeof(Color), typeof(PointF) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				// Only the simple assembly name is compared, so the version and key in the stored
				// name do not affect binding. Unknown type names in this assembly throw.
				if ( new AssemblyName(assemblyName).Name == typeof(Scene).Assembly.GetName().Name )
					return ( typeof(Scene).Assembly.GetType(typeName, true) );

				foreach ( Type type in savedFrameworkTypes )
					if ( type.FullName == typeName )
						return ( type );

				throw ( new SerializationException("A saved Scene cannot hold the type " + typeName + ".") );
			}
		}
		#endregion
	}
}
