using System;
using System.Drawing;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// What an owner-drawn list hands to OnDrawItem for one row.
	/// </summary>
	public class DrawItemEventArgs : EventArgs
	{
		private Graphics graphics;
		private Rectangle bounds;
		private int index;
		private DrawItemState state;

		public DrawItemEventArgs(Graphics graphics, Rectangle bounds, int index, DrawItemState state)
		{
			this.graphics = graphics;
			this.bounds = bounds;
			this.index = index;
			this.state = state;
		}

		/// <summary>Where to draw.</summary>
		public Graphics Graphics
		{
			get {return graphics;}
		}

		/// <summary>The row's rectangle.</summary>
		public Rectangle Bounds
		{
			get {return bounds;}
		}

		/// <summary>The row's item index, -1 for an empty list.</summary>
		public int Index
		{
			get {return index;}
		}

		/// <summary>Selected, focus and disabled flags.</summary>
		public DrawItemState State
		{
			get {return state;}
		}

		/// <summary>Draws a dotted rectangle inside the row.</summary>
		public void DrawFocusRectangle()
		{
			Pen p = new Pen(Color.Black);
			p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			graphics.DrawRectangle(p, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			p.Dispose();
		}
	}
}
