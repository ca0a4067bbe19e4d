using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	// SKELETON (issue CALC fills the regions, drawing and context menu).
	/// <summary>
	/// The main display: Y and X, stack depth, unit type, and the FIS, DEC and convert regions.
	/// </summary>
	public class CalcImageDisplay : Control
	{
		/// <summary>Raised with X as sender when the convert region or menu item is chosen.</summary>
		public event EventHandler ConvertValue;
		/// <summary>Raised when a region is tapped.</summary>
		public event CalcImageDisplayEventHandler RegionPressed;

		public CalcImageDisplay(Control parent, int top)
		{
			Parent = parent;
			Bounds = new Rectangle(0, top, 240, 60);
			App.MainDisplay = this;
		}
	}
}
