/*
 * The surface a Scene draws onto: its graphics, size, back colour, and its paint and resize
 * events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FluidGeometry
{
	public interface ISceneHost
	{
		Graphics SceneGraphics { get; }

		Size Size { get; }

		Color BackColor { get; }

		event PaintEventHandler Paint;

		event EventHandler Resize;
	}
}
