using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

// the forms and the scenes' timers share one thread's message queue
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FluidGeometry.Tests
{
	/// <summary>  A scene host of a known size that paints on a bitmap.  </summary>
	internal sealed class TestHost : ISceneHost
	{
		// one surface for all hosts, held for the whole run: a Graphics must not outlive
		// its Bitmap, as the finalizer may otherwise free them in either order
		private static readonly Bitmap		surface		= new Bitmap(400, 400);
		private static readonly Graphics	graphics	= Graphics.FromImage(surface);

		private readonly Size size;

		public TestHost(int width, int height)	{	size = new Size(width, height);	}

		public Graphics SceneGraphics	{	get {	return ( graphics );	}	}
		public Size Size				{	get {	return ( size );	}	}
		public Color BackColor			{	get {	return ( Color.White );	}	}

		public event PaintEventHandler Paint	{	add {}	remove {}	}
		public event EventHandler Resize		{	add {}	remove {}	}
	}
}
