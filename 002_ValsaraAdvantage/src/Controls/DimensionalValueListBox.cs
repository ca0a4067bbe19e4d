using System;
using System.Collections;
using System.Windows.Forms;

namespace Valsara.Advantage.Controls
{
	// SKELETON (issue LISTS fills drawing, scrolling and the context menu).
	/// <summary>
	/// A list of DimensionalValues drawn as DrawValue renders them, with a context menu.
	/// </summary>
	public class DimensionalValueListBox : Control
	{
		private ArrayList items = new ArrayList();
		private int selectedIndex = -1;
		private int topIndex = 0;

		/// <summary>Raised with the DimensionalValue as sender when Convert is chosen.</summary>
		public event EventHandler ConvertValue;
		/// <summary>Raised when TopIndex changes.</summary>
		public event EventHandler ScrollChanged;

		public DimensionalValueListBox()
		{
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
			get {return items;}
		}

		/// <summary>The selected value, or null.</summary>
		public object SelectedItem
		{
			get {return (selectedIndex >= 0 && selectedIndex < items.Count) ? items[selectedIndex] : null;}
		}

		/// <summary>Selected row, -1 for none.</summary>
		public int SelectedIndex
		{
			get {return selectedIndex;}
			set {selectedIndex = value; Invalidate();}
		}

		/// <summary>First visible row.</summary>
		public int TopIndex
		{
			get {return topIndex;}
		}

		/// <summary>Re-applies the display settings to the rows.</summary>
		public void UpdateFormats()
		{
			Invalidate();
		}
	}
}
