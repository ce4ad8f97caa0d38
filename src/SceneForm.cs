using System;
using System.Threading;
using System.Resources;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace FluidGeometry
{
	/// <summary>  Simple form implementation to house a scene running.  </summary>
    public partial class SceneForm : System.Windows.Forms.Form, ISceneHost
    {
        // events: non-standard event firing on the form paint
        //         to provide a special event on the first time
        //         the scene form paints to the display
        event System.Windows.Forms.PaintEventHandler ISceneHost.Paint  
        {
            add {base.Paint += value;}
            remove {base.Paint -= value;}
        }

        // events: standard event firing on the form resize event
        event System.EventHandler ISceneHost.Resize  
        {
            add {base.Resize += value;}
            remove {base.Resize -= value;}
        }

        // properties
        System.Drawing.Color ISceneHost.BackColor
        {
            get
            {return this.pnlScene.BackColor;}
        }

        // properties: graphics object that the host provides to
        //             any interested Scene object that requires
        //             it to get at caching properties
        System.Drawing.Graphics ISceneHost.SceneGraphics
        {
            get 
            {
                // A resize of the panel sets hasResized, and the cached Graphics is recreated here
                // so it matches the panel's new bounds.
                if (hasResized)
                {
                    // resizing forces us to validate the placement
                    // and size of grfxScene
                    hasResized = false;
                    if (grfxScene != null)
                    {
                        grfxScene.Dispose();
                        grfxScene = null;
                    }
                }

                if (grfxScene == null)
                    grfxScene = pnlScene.CreateGraphics();
                return grfxScene;
            }
        }

        // properties:  size of the host's work area
        System.Drawing.Size ISceneHost.Size  
        {
            get
            {return pnlScene.Size;}
        }

        private System.Windows.Forms.Panel pnlScene;
		private System.ComponentModel.Container components = null;
        private Graphics grfxScene = null;
        private Scene scene = null;  // used when display scene, period
        private Rectangle prevBounds = Rectangle.Empty;
        private bool beginFullScreen = false;
        private bool hasResized = false;

        // fields - used when display is a screensaver
        Scene[] scenes = null;
        bool isActive = false;
        bool isScreenSaver = false;
        Point ptCursorInit = Point.Empty;
        Thread thread = null;
        int idxScene = 0;

		public SceneForm(System.IO.Stream stream, bool fullScreen)
		{
			InitializeComponent();
            try
            {
                // create scene for free-standing operation as
                // opposed to executing as a screensaver
                scene = Scene.Load(stream, true);

                // make the form house the right parts
                scene.AttachHost(this);

                // make form's background appear like the scene's
                this.BackColor = scene.BackColor;

                // fix the caption up     
                if (scene.HasName)
                    this.Text = scene.Name;
            }
            finally
            {   // clean-up stream
                if (stream != null)
                    stream.Close();
            }

            // remember this, because don't want to go to full screen
            // until predisplayed
            beginFullScreen = fullScreen;
        }

        public SceneForm(Stream[] streams)
        {
			InitializeComponent();
            
            // With no scenes there is nothing to cycle, so the application exits rather than
            // showing an empty screensaver.
            if (streams == null || streams.Length == 0)
            {
                Debug.Fail("No streams were passed to the screensaver form.");
                // abort to previous contexts
                Application.Exit();
            }
            else
            {
                // load up the scene objects, then clean-up the passed streams
                scenes = new Scene[streams.Length];
                for (int i = 0; i < streams.Length; i ++)
                {
                    Stream stm = streams[i];
                    try
                    {
                        // Each stream is closed right after its own load, so an exception partway
                        // still closes the stream that failed.
                        scenes[i] = Scene.Load(stm, true);
                    }
                    finally
                    {
                        if (stm != null)
                            stm.Close();
                    }
                }
                
                // prepare initial states and attributes	
                idxScene = -1;
                beginFullScreen = true;
                isScreenSaver = true;
                this.TopLevel = true;
                this.TopMost = true;
                // The background thread only sleeps and marshals each scene change back through
                // Invoke, so scenes are only touched on the UI thread.
                thread = new Thread(new ThreadStart(this.MonitorTimeAsync));
                thread.Start();
            }
        }

		/// <summary> Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // The timer thread is aborted first so it cannot Invoke into a form that is being torn
            // down.
            if (thread != null && thread.IsAlive)
                thread.Abort();

            if (scene != null)
            {
                scene.DetachHost();
                scene.Stop(false);
                scene.Dispose();
            }

            if (scenes != null)
            {
                foreach(Scene scene in scenes)
                {
                    scene.DetachHost();
                    // Scenes that were never shown, or were already stopped, are skipped so Stop
                    // is only called on the active one.
                    if (scene.IsActive)
                        scene.Stop(false);
                    scene.Dispose();
                }
            }

            if (grfxScene != null)
            {
                grfxScene.Dispose();
                grfxScene = null;
            }

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SceneForm));
			this.pnlScene = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// pnlScene
			// 
			this.pnlScene.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlScene.Location = new System.Drawing.Point(0, 0);
			this.pnlScene.Name = "pnlScene";
			this.pnlScene.Size = new System.Drawing.Size(704, 704);
			this.pnlScene.TabIndex = 0;
			this.pnlScene.Resize += new System.EventHandler(this.pnlScene_Resize);
			this.pnlScene.Click += new System.EventHandler(this.pnlScene_Click);
			this.pnlScene.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlScene_MouseMove);
			this.pnlScene.Paint += new System.Windows.Forms.PaintEventHandler(this.SceneForm_Paint);
			// 
			// SceneForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(704, 704);
			this.Controls.Add(this.pnlScene);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SceneForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Fluid Geometry";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SceneForm_Closing);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SceneForm_Paint);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(SceneForm_KeyDown);
			this.ResumeLayout(false);
		}

        private void pnlScene_Click(object sender, System.EventArgs e)
        {
            if (isScreenSaver)
                // to emulate MS logic
                this.Close();
            else
                ToggleWindowState();
        }

        private void pnlScene_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // screen savers must die on any move
            if (isScreenSaver && isActive && ptCursorInit != Cursor.Position)
                this.Close();
        }

        private void pnlScene_Resize(object sender, System.EventArgs e)
        {
            hasResized = true;
        }

        private void SceneForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disposing in Closing aborts the thread and frees the scenes before the form goes
            // away.
            this.Dispose();
        }
       
		private void SceneForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            if (isScreenSaver || e.KeyData == Keys.Escape)
                this.Close();
            else
                ToggleWindowState();
		}
        
        private void SceneForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {   	
            // Runs only once, on the first paint, so scenes start only after the window exists and
            // can give a valid Graphics.
            if (!isActive && (scene != null || isScreenSaver))
            {
                isActive = true;

                // kick off the scene-specific handling
                if (isScreenSaver)
                    ChangeActiveScene();
                else
                    scene.Start();

                // only now after Scene contained within this form is ready, go
                // full-screen
                if(beginFullScreen)
                    ToggleWindowState();

                // reset anchor for screen saver behavior
                ptCursorInit = Cursor.Position;
            }
        }

        // Rectangle: size of the all screens
        private Rectangle FullScreenBounds
        {
            get
            {
                // the coordinate of the original non-zoomed point
                Point origin = Point.Empty;
                Size size = Size.Empty;

                // The screensaver spans every monitor side by side from the leftmost and topmost
                // screen edge: widths are summed and the tallest height is used, e.g. screens of
                // 1920x1080 and 1280x1024 give 3200x1080.
                if (isScreenSaver)
                {
                    // for window states of FullScreen, calculate bounds of the 
                    // effective desktop as the sum of all widths, unless a jagged
                    // edge is occurring
                    foreach (Screen screen in Screen.AllScreens)
                    {
                        origin.X = Math.Min(origin.X, screen.Bounds.X);
                        origin.Y = Math.Min(origin.Y, screen.Bounds.Y);
                        size.Width = size.Width + screen.Bounds.Width;
                        size.Height = Math.Max(size.Height, screen.Bounds.Height);
                    }
                }
                else
                {
                    // for a free-standing  window mode, only worry about the boundaries
                    // of the screen containing more than fifty percent of the window 
                    Screen me = Screen.FromControl(this);
                    if (me != null)
                    {
                        origin = me.Bounds.Location;
                        size = me.Bounds.Size;
                    }
                }
                return new Rectangle(origin, size);
            }
        }

        // switches between the window and full screen, keeping the window's bounds
        // in prevBounds to return to
        private void ToggleWindowState()
        {
            if (prevBounds == Rectangle.Empty)
            {
                prevBounds = this.Bounds;
                this.FormBorderStyle = FormBorderStyle.None;
                this.Bounds = FullScreenBounds;
            }
            else
            {
                this.FormBorderStyle = FormBorderStyle.Sizable;
                this.Bounds = prevBounds;
                prevBounds = Rectangle.Empty;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        //
        // Helper methods below to support screen saver and periodic
        // behaviors
        // 

        private void ChangeActiveScene()
        {
            Debug.Assert(isScreenSaver, "OnChangeActiveScene should not be invoked unless the SceneForm is being used as a screensaver.");

            // step 1:  stop the currently looking or overlapping scene, as appropriate
            Scene sceneT;
            // Stop(true) and DetachHost release the outgoing scene before the next one attaches to
            // this form.
            if (idxScene > -1)
            {
                sceneT = scenes[idxScene];
                sceneT.Stop(true);
                
                // disconnect from old container
                sceneT.DetachHost();
            }
            
            // step 2:  find the next scene for display
            if (idxScene == scenes.Length - 1)
                idxScene = 0;
            else
                idxScene ++;

            // step 3:  attach the next scene to be rendered
            sceneT = scenes[idxScene];

            // connect to new container (us in effect)
            sceneT.AttachHost(this);
            
            // make form's background appear like its new scene's
            this.BackColor = sceneT.BackColor;
            
            // and forcefully create the bitmap
            sceneT.Flush();
            sceneT.Start();
        }

        private void MonitorTimeAsync()
        {
            TimeSpan interval = TimeSpan.FromSeconds(60);

            MethodInvoker mi = new MethodInvoker(this.ChangeActiveScene);
            while (true)
            {
                Thread.Sleep(interval);
                // Invoke blocks this thread until the scene change has finished on the UI thread.
                this.Invoke(mi);
            }
        }
	}
}
