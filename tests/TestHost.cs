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
		private readonly Size size;
		private readonly Graphics graphics;

		public TestHost(int width, int height)
		{
			size		= new Size(width, height);
			graphics	= Graphics.FromImage(new Bitmap(width, height));
		}

		public Graphics SceneGraphics	{	get {	return ( graphics );	}	}
		public Size Size				{	get {	return ( size );	}	}
		public Color BackColor			{	get {	return ( Color.White );	}	}

		public event PaintEventHandler Paint	{	add {}	remove {}	}
		public event EventHandler Resize		{	add {}	remove {}	}
	}
}
