using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// A list of DimensionalValues drawn as DrawValue renders them, with a context menu.
	/// </summary>
	public class DimensionalValueListBox : OwnerDrawnList
	{
		/// <summary>Width of the row number column of a numbered list.</summary>
		private const int NumberWidth = 22;

		/// <summary>Raised with the DimensionalValue as sender when Convert is chosen.</summary>
		public event EventHandler ConvertValue;
		/// <summary>Raised when TopIndex changes.</summary>
		public event EventHandler ScrollChanged;

		public DimensionalValueListBox()
		{
			// Rows are 18 pixels high, the height of the labels Statistics draws beside its results.
			ItemHeight = 18;
			string[] captions = new string[] {"Copy", "Paste", "-", "Clear", "Clear All", "-", "Recall", "Recall Units", "-",
				"Convert", "-", "Decimal", "Fraction"};
			EventHandler[] actions = new EventHandler[] {new EventHandler(menuCopy_Click), new EventHandler(menuPaste_Click), null,
				new EventHandler(menuClear_Click), new EventHandler(menuClearAll_Click), null,
				new EventHandler(menuRecall_Click), new EventHandler(menuRecallUnits_Click), null,
				new EventHandler(menuConvert_Click), null, new EventHandler(menuDecimal_Click), new EventHandler(menuFraction_Click)};
			ContextMenu menu = new ContextMenu();
			for (int i = 0; i < captions.Length; i++)
			{
				MenuItem item = new MenuItem(captions[i]);
				if (actions[i] != null)
					item.Click += actions[i];
				menu.MenuItems.Add(item);
			}
			menu.Popup += new EventHandler(menu_Popup);
			ContextMenu = menu;
		}

		/// <summary>Paste is offered in the context menu.</summary>
		public bool AllowPastes = true;
		/// <summary>Height is a whole number of rows.</summary>
		public bool IntegralHeight = true;
		/// <summary>Rows show their number.</summary>
		public bool NumberedList = true;

		/// <summary>The values.</summary>
		public IList Items
		{
			get {return BaseItems;}
		}

		/// <summary>The selected value, or null.</summary>
		public object SelectedItem
		{
			get {return (SelectedIndex >= 0 && SelectedIndex < BaseItems.Count) ? BaseItems[SelectedIndex] : null;}
		}

		/// <summary>Re-applies the display settings to the rows.</summary>
		public void UpdateFormats()
		{
			RefreshItems();
		}

		protected override void OnTopIndexChanged(EventArgs e)
		{
			if (ScrollChanged != null)
				ScrollChanged(this, e);
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (IntegralHeight && height > ItemHeight)
				height -= height % ItemHeight;
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Draws the value right-justified with its units, after the row number of a numbered list.
		/// </summary>
		protected override void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			SolidBrush background = new SolidBrush(BackColor);
			e.Graphics.FillRectangle((e.State & DrawItemState.Selected) != 0 ? App.Brushes.SelectedItemBackground : background, e.Bounds);
			background.Dispose();
			Rectangle r = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 4, e.Bounds.Height);
			if (NumberedList)
			{
				e.Graphics.DrawString((e.Index + 1).ToString() + ":", App.Fonts.Regular8, App.Brushes.Black, r.X, r.Y + 2);
				r = new Rectangle(r.X + NumberWidth, r.Y, r.Width - NumberWidth, r.Height);
			}
			DimensionalValue dv = BaseItems[e.Index] as DimensionalValue;
			if (dv != null)
				DrawValue.RenderDimensionalValue(dv, r, e.Graphics, true, false, false, App.Fonts.Label, App.Brushes.Black);
		}

		private DimensionalValue SelectedValue
		{
			get {return SelectedItem as DimensionalValue;}
		}

		private void menu_Popup(object sender, EventArgs e)
		{
			bool selected = SelectedValue != null;
			Windows.Forms.IDataObject data = Windows.Forms.Clipboard.GetDataObject();
			Menu.MenuItemCollection items = ContextMenu.MenuItems;
			items[(int)DVContextMenuItem.Copy].Enabled = selected;
			items[(int)DVContextMenuItem.Paste].Visible = AllowPastes;
			items[(int)DVContextMenuItem.Paste].Enabled = data != null && data.GetDataPresent(ClipboardFormat);
			items[(int)DVContextMenuItem.Clear].Enabled = selected;
			items[(int)DVContextMenuItem.ClearAll].Enabled = BaseItems.Count > 0;
			items[(int)DVContextMenuItem.Recall].Enabled = selected;
			items[(int)DVContextMenuItem.RecallUnits].Enabled = selected;
			items[(int)DVContextMenuItem.Convert].Enabled = selected;
			items[(int)DVContextMenuItem.Decimal].Enabled = selected;
			items[(int)DVContextMenuItem.Fraction].Enabled = selected;
			if (selected)
			{
				items[(int)DVContextMenuItem.Decimal].Checked = SelectedValue.DisplayAsDecimal;
				items[(int)DVContextMenuItem.Fraction].Checked = !SelectedValue.DisplayAsDecimal;
			}
		}

		private static string ClipboardFormat
		{
			get {return Windows.Forms.ClipboardFormats.SerializableDimensionalValue.ToString();}
		}

		/// <summary>Puts a copy of the selected value on the program's clipboard.</summary>
		private void menuCopy_Click(object sender, EventArgs e)
		{
			if (SelectedValue == null)
				return;
			Windows.Forms.DataObject data = new Windows.Forms.DataObject();
			data.SetData(ClipboardFormat, SelectedValue.Copy());
			Windows.Forms.Clipboard.SetDataObject(data);
		}

		/// <summary>
		/// Inserts a copy of the clipboard value at the selected row (at the end when none is
		/// selected) and selects it; nothing when pastes are not allowed.
		/// </summary>
		private void menuPaste_Click(object sender, EventArgs e)
		{
			Windows.Forms.IDataObject data = Windows.Forms.Clipboard.GetDataObject();
			if (!AllowPastes || data == null || !data.GetDataPresent(ClipboardFormat))
				return;
			DimensionalValue dv = ((DimensionalValue)data.GetData(ClipboardFormat)).Copy();
			dv.Editable = false;
			int index = (SelectedIndex >= 0) ? SelectedIndex : BaseItems.Count;
			BaseItems.Insert(index, dv);
			SelectedIndex = index;
		}

		/// <summary>Removes the selected row.</summary>
		private void menuClear_Click(object sender, EventArgs e)
		{
			if (SelectedIndex >= 0 && SelectedIndex < BaseItems.Count)
				BaseItems.RemoveAt(SelectedIndex);
		}

		/// <summary>Removes every row.</summary>
		private void menuClearAll_Click(object sender, EventArgs e)
		{
			BaseItems.Clear();
		}

		/// <summary>Puts a copy of the selected value in X.</summary>
		private void menuRecall_Click(object sender, EventArgs e)
		{
			if (SelectedValue != null)
				App.RecallValue(SelectedValue);
		}

		/// <summary>
		/// Gives X the selected value's unit when both are the same kind of quantity.
		/// </summary>
		private void menuRecallUnits_Click(object sender, EventArgs e)
		{
			DimensionalValue x = App.Engine.X;
			if (SelectedValue == null || x == null || x.UnitDefinition == null || SelectedValue.UnitDefinition == null)
				return;
			if (x.UnitDefinition.QuantityType == SelectedValue.UnitDefinition.QuantityType)
			{
				x.SetUnitsForCurrentValue(SelectedValue.UnitDefinition);
				if (App.MainDisplay != null)
					App.MainDisplay.Invalidate();
			}
		}

		/// <summary>Raises ConvertValue with the selected value as sender.</summary>
		private void menuConvert_Click(object sender, EventArgs e)
		{
			if (SelectedValue != null && ConvertValue != null)
				ConvertValue(SelectedValue, EventArgs.Empty);
		}

		private void menuDecimal_Click(object sender, EventArgs e)
		{
			SetDisplayAsDecimal(true);
		}

		private void menuFraction_Click(object sender, EventArgs e)
		{
			SetDisplayAsDecimal(false);
		}

		/// <summary>Shows the selected value as a decimal (true) or as a fraction, time or angle.</summary>
		private void SetDisplayAsDecimal(bool displayAsDecimal)
		{
			if (SelectedValue == null)
				return;
			SelectedValue.DisplayAsDecimal = displayAsDecimal;
			Invalidate();
		}
	}
}
