/*
 * Draws the calculator's value display and turns taps and context-menu choices into calls on
 * App.Engine. OnPaint lays out a header row and the Y and X values from the fixed rectangles of
 * RegionBounds, reading App.Engine.X, App.stackValues and App.Settings on every repaint. A tap
 * counts only when the left button goes down and comes up in the same region; PressRegion then
 * acts on FIS, DEC or ConvertUnits and raises RegionPressed. The context menu's Copy, Paste,
 * Clear, Convert, Decimal and Fraction items act on X through the engine and the clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// The main display: Y and X, stack depth, unit type, and the FIS, DEC and convert regions.
	/// </summary>
	public class CalcImageDisplay : Control
	{
		/// <summary>Raised with X as sender when the convert region or menu item is chosen.</summary>
		public event EventHandler ConvertValue;
		/// <summary>Raised when a region is tapped.</summary>
		public event CalcImageDisplayEventHandler RegionPressed;

		/// <summary>
		/// Static, so every display draws X with the same font object.
		/// </summary>
		private static Font xFont = new Font("Tahoma", 16F, FontStyle.Bold);
		/// <summary>
		/// Holds the region under the left-button press until release, so OnMouseUp can require the
		/// same region; it is None between taps.
		/// </summary>
		private CalcImageDisplayRegions pressedRegion = CalcImageDisplayRegions.None;

		public CalcImageDisplay(Control parent, int top)
		{
			Parent = parent;
			// 240 by 60 matches RegionBounds: a 14-pixel header, an 18-pixel Y row from 14 to 32
			// and a 28-pixel X row from 32 to 60.
			Bounds = new Rectangle(0, top, 240, 60);
			BackColor = Color.White;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			// Each "-" becomes a separator but still takes a position in MenuItem.Index, so the
			// MainDisplayDVContextMenuItem values used in menu_Popup and menuItem_Click must match
			// positions in this array, separators included.
			string[] texts = new string[] {"Copy", "Paste", "-", "Clear", "-", "Convert", "-", "Decimal", "Fraction"};
			ContextMenu = new ContextMenu();
			foreach (string text in texts)
				ContextMenu.MenuItems.Add(new MenuItem(text, new EventHandler(menuItem_Click)));
			ContextMenu.Popup += new EventHandler(menu_Popup);
			// Hands this instance to App.MainDisplay so other code can reach it.
			App.MainDisplay = this;
		}

		/// <summary>
		/// Where a region lies: a header row of FIS, DEC, stack depth, unit type and convert, then
		/// Y and X below it.
		/// </summary>
		private static Rectangle RegionBounds(CalcImageDisplayRegions region)
		{
			switch (region)
			{
				case CalcImageDisplayRegions.FIS:			return new Rectangle(0, 0, 24, 14);
				case CalcImageDisplayRegions.DEC:			return new Rectangle(24, 0, 36, 14);
				case CalcImageDisplayRegions.Stack:			return new Rectangle(60, 0, 56, 14);
				case CalcImageDisplayRegions.UnitType:		return new Rectangle(116, 0, 88, 14);
				case CalcImageDisplayRegions.ConvertUnits:	return new Rectangle(204, 0, 36, 14);
				case CalcImageDisplayRegions.YValue:		return new Rectangle(0, 14, 240, 18);
				case CalcImageDisplayRegions.XValue:		return new Rectangle(0, 32, 240, 28);
			}
			return Rectangle.Empty;
		}

		private static CalcImageDisplayRegions RegionAt(int x, int y)
		{
			// Only regions whose enum values lie from FIS to ConvertUnits are tested, in that
			// order; the first rectangle holding the point wins, and a point in none of them gives
			// None.
			for (CalcImageDisplayRegions r = CalcImageDisplayRegions.FIS; r <= CalcImageDisplayRegions.ConvertUnits; r++)
			{
				if (RegionBounds(r).Contains(x, y))
					return r;
			}
			return CalcImageDisplayRegions.None;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(App.Brushes.White, ClientRectangle);
			DimensionalValue x = App.Engine.X;
			// X can be null, so every use of it below is guarded; fraction is true only when X
			// exists and is not shown as a decimal.
			bool fraction = x != null && !x.DisplayAsDecimal;
			Rectangle fis = RegionBounds(CalcImageDisplayRegions.FIS);
			// FIS is drawn inverted while X shows as a fraction.
			g.FillRectangle(fraction ? App.Brushes.CaptionBlue : App.Brushes.SelectedItemBackground, fis);
			DrawHeader(g, CalcImageDisplayRegions.FIS, "FIS", fraction ? App.Brushes.White : App.Brushes.Black);
			DrawHeader(g, CalcImageDisplayRegions.DEC, "DEC " + App.Settings.PrecisionDigits, App.Brushes.Black);
			// The depth is read on each paint, so a changed stack shows only after the control
			// repaints.
			DrawHeader(g, CalcImageDisplayRegions.Stack, "Stack " + App.stackValues.Count, App.Brushes.Black);
			// The unit type is left blank when X or its unit definition is missing.
			DrawHeader(g, CalcImageDisplayRegions.UnitType, (x == null || x.UnitDefinition == null) ? "" : x.UnitDefinition.QuantityType.Name, App.Brushes.CaptionBlue);
			Rectangle convert = RegionBounds(CalcImageDisplayRegions.ConvertUnits);
			g.FillRectangle(App.Brushes.SelectedItemBackground, convert);
			DrawHeader(g, CalcImageDisplayRegions.ConvertUnits, "Conv", App.Brushes.Black);
			using (Pen pen = new Pen(Color.Gray))
				g.DrawLine(pen, 0, fis.Bottom, Width, fis.Bottom);
			// Y is element 1 of App.stackValues and is drawn only when there are at least two
			// values; with a count of 1 the Y row stays blank.
			if (App.stackValues.Count > 1)
				DrawStackValue(g, (DimensionalValue)App.stackValues[1], CalcImageDisplayRegions.YValue, App.Fonts.Regular9);
			if (x != null)
				DrawStackValue(g, x, CalcImageDisplayRegions.XValue, xFont);
		}

		private void DrawHeader(Graphics g, CalcImageDisplayRegions region, string text, SolidBrush brush)
		{
			Rectangle r = RegionBounds(region);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			g.DrawString(text, App.Fonts.Regular8, brush, r, format);
		}

		private void DrawStackValue(Graphics g, DimensionalValue dv, CalcImageDisplayRegions region, Font font)
		{
			Rectangle r = RegionBounds(region);
			// Taking 4 pixels off the width keeps the value short of the right edge; X is drawn in
			// 236 of the 240 pixels.
			r.Width -= 4;
			DrawValue.RenderDimensionalValue(dv, r, g, true, false, !dv.DisplayAsDecimal, font, App.Brushes.Black);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the left button records a press; any other button leaves pressedRegion
			// unchanged.
			if (e.Button == MouseButtons.Left)
				pressedRegion = RegionAt(e.X, e.Y);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			CalcImageDisplayRegions region = RegionAt(e.X, e.Y);
			// A release in a different region, or one with no recorded press, drops the tap.
			if (e.Button == MouseButtons.Left && region != CalcImageDisplayRegions.None && region == pressedRegion)
				PressRegion(region);
			// Reset after every release so a stale region cannot match the next tap.
			pressedRegion = CalcImageDisplayRegions.None;
		}

		// A tap on a region: FIS toggles X between fraction and decimal display, DEC steps the
		// decimal places 0..8, Convert asks for a unit; every region is then reported.
		private void PressRegion(CalcImageDisplayRegions region)
		{
			switch (region)
			{
				case CalcImageDisplayRegions.FIS:
					// With no X, a FIS tap changes nothing, but RegionPressed is still raised
					// below.
					if (App.Engine.X != null)
						App.Engine.SetDisplayAsDecimal(!App.Engine.X.DisplayAsDecimal);
					break;
				case CalcImageDisplayRegions.DEC:
					CycleDecimalPlaces();
					break;
				case CalcImageDisplayRegions.ConvertUnits:
					ConvertX();
					break;
			}
			if (RegionPressed != null)
				RegionPressed(this, new CalcImageDisplayEventArgs(region));
		}

		private void CycleDecimalPlaces()
		{
			// Wraps after 8: 7 becomes 8, and 8 becomes 0. Invalidate follows because the DEC
			// header shows this count.
			App.Settings.PrecisionDigits = (App.Settings.PrecisionDigits + 1) % 9;
			Invalidate();
		}

		private void ConvertX()
		{
			// Commits any number still being typed, so the event receives the finished X.
			App.Engine.FinishEntry();
			// The sender is the X value, not this control; nothing is raised when X is null or no
			// handler is attached.
			if (App.Engine.X != null && ConvertValue != null)
				ConvertValue(App.Engine.X, EventArgs.Empty);
		}

		private void menu_Popup(object sender, EventArgs e)
		{
			DimensionalValue x = App.Engine.X;
			// Every item, separators included, is enabled only when X exists; Paste is then set
			// from the clipboard alone, so it can be enabled even with no X.
			foreach (MenuItem item in ContextMenu.MenuItems)
				item.Enabled = x != null;
			Windows.Forms.IDataObject data = Windows.Forms.Clipboard.GetDataObject();
			ContextMenu.MenuItems[(int)MainDisplayDVContextMenuItem.Paste].Enabled = data != null && data.GetDataPresent(ClipboardFormat);
			ContextMenu.MenuItems[(int)MainDisplayDVContextMenuItem.Decimal].Checked = x != null && x.DisplayAsDecimal;
			ContextMenu.MenuItems[(int)MainDisplayDVContextMenuItem.Fraction].Checked = x != null && !x.DisplayAsDecimal;
		}

		private void menuItem_Click(object sender, EventArgs e)
		{
			switch ((MainDisplayDVContextMenuItem)((MenuItem)sender).Index)
			{
				case MainDisplayDVContextMenuItem.Copy:
					CopyX();
					break;
				case MainDisplayDVContextMenuItem.Paste:
					PasteX();
					break;
				case MainDisplayDVContextMenuItem.Clear:
					// Clear goes through the engine as a CE key press.
					App.Engine.ProcessKey(KeyCommands.KeyCE);
					break;
				case MainDisplayDVContextMenuItem.Convert:
					ConvertX();
					break;
				case MainDisplayDVContextMenuItem.Decimal:
				case MainDisplayDVContextMenuItem.Fraction:
					// Decimal and Fraction share one call: Decimal passes true and Fraction passes
					// false.
					App.Engine.SetDisplayAsDecimal(((MenuItem)sender).Index == (int)MainDisplayDVContextMenuItem.Decimal);
					break;
			}
		}

		private static string ClipboardFormat
		{
			// The format name is the enum value's text, shared by CopyX, PasteX and menu_Popup.
			get {return Windows.Forms.ClipboardFormats.SerializableDimensionalValue.ToString();}
		}

		// Puts a copy of X (its entry finished) on the program's clipboard.
		private void CopyX()
		{
			// Performs the same commit as ConvertX, so a half-typed number is copied as it was
			// entered.
			App.Engine.FinishEntry();
			if (App.Engine.X == null)
				return;
			Windows.Forms.DataObject data = new Windows.Forms.DataObject();
			data.SetData(ClipboardFormat, App.Engine.X.Copy());
			Windows.Forms.Clipboard.SetDataObject(data);
		}

		// Puts a copy of the clipboard value in X, lifting the stack.
		private void PasteX()
		{
			Windows.Forms.IDataObject data = Windows.Forms.Clipboard.GetDataObject();
			if (data != null && data.GetDataPresent(ClipboardFormat))
				App.Engine.RecallValue((DimensionalValue)data.GetData(ClipboardFormat));
		}
	}
}
