using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// A list of reference items showing each name, value and units.
	/// </summary>
	public class ReferenceValueListBox : OwnerDrawnList
	{
		public ReferenceValueListBox()
		{
			ItemHeight = 18;
		}

		/// <summary>The items (References.IReferenceItem).</summary>
		public IList Items
		{
			get {return BaseItems;}
		}

		/// <summary>The selected item, or null.</summary>
		public object SelectedItem
		{
			get {return (SelectedIndex >= 0 && SelectedIndex < BaseItems.Count) ? BaseItems[SelectedIndex] : null;}
		}

		/// <summary>
		/// Draws the name at the left and the value with its units at the right; the name is cut
		/// short where the value begins.
		/// </summary>
		protected override void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			SolidBrush background = new SolidBrush(BackColor);
			e.Graphics.FillRectangle((e.State & DrawItemState.Selected) != 0 ? App.Brushes.SelectedItemBackground : background, e.Bounds);
			background.Dispose();
			References.IReferenceItem item = (References.IReferenceItem)BaseItems[e.Index];
			string value = (item.GetValue() + " " + Constants.MarkupUnits(item.GetUnits())).Trim();
			Rectangle r = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 4, e.Bounds.Height);
			int valueWidth = (int)e.Graphics.MeasureString(value.Replace("^", "").Replace("|", ""), App.Fonts.Regular8).Width + 4;
			DrawText.DrawString(e.Graphics, value, App.Fonts.Regular8, App.Brushes.Black, r, Enums.ContentAlignment.MiddleRight, false, false);
			DrawText.DrawString(e.Graphics, item.GetName(), App.Fonts.Regular8, App.Brushes.Black,
				new Rectangle(r.X, r.Y, Math.Max(0, r.Width - valueWidth), r.Height), Enums.ContentAlignment.MiddleLeft, false, true);
		}
	}
}
