using System;
using System.Collections;
using System.Windows.Forms;

namespace Valsara.Advantage.Controls
{
	// SKELETON (issue LISTS fills drawing and selection).
	/// <summary>
	/// A list of reference items showing each name, value and units.
	/// </summary>
	public class ReferenceValueListBox : Control
	{
		private ArrayList items = new ArrayList();
		private int selectedIndex = -1;

		/// <summary>The items (References.IReferenceItem).</summary>
		public IList Items
		{
			get {return items;}
		}

		/// <summary>The selected item, or null.</summary>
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
	}
}
