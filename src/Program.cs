using System;
using System.IO;
using System.Windows.Forms;

namespace FluidGeometry
{
	/// <summary>  Starts the program:  "FluidGeometry FILE" shows that saved scene in a window,
	///   "FluidGeometry /s FILE..." runs the screensaver over those saved scenes.  </summary>
	internal sealed class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			if ( ( args.Length > 0 ) && ( args[0] == "/s" ) )
			{
				Stream[] streams = new Stream[args.Length - 1];
				for ( int i = 1; i < args.Length; i++ )
					streams[i - 1] = File.OpenRead(args[i]);

				Application.Run(new SceneForm(streams));
			}
			else
				Application.Run(new SceneForm(File.OpenRead(args[0]), false));
		}
	}
}
