using System;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// The main tab strip: one tab per entry of App.Settings.MainTabOrder, selected as a
	/// MainTabTypes value.
	/// </summary>
	public class CalcMainTabs : CalcImageTabs
	{
		/// <summary>
		/// Raised after the tab order dialog was closed with OK; the strip keeps its old images,
		/// so the owner replaces it with a new one.
		/// </summary>
		public event EventHandler TabOrderChanged;

		public CalcMainTabs(Control parent, int left, int top, MainTabTypes selected)
			: base(parent, TabTypes.Main, left, top, App.Settings.MainTabOrder.Length, DrawTabs.MainTabWidth, true, PositionOf(selected))
		{
		}

		/// <summary>
		/// The selected tab; a tab missing from the saved order selects the first tab.
		/// </summary>
		public new MainTabTypes SelectedTab
		{
			get {return (MainTabTypes)App.Settings.MainTabOrder[base.SelectedTab];}
			set {base.SelectedTab = PositionOf(value);}
		}

		/// <summary>
		/// Lets the user reorder the tabs; on OK raises TabOrderChanged.
		/// </summary>
		public void ShowTabOrderDialog()
		{
			Forms.frmTabOrder dlg = new Forms.frmTabOrder();
			DialogResult result = dlg.ShowDialog(FindForm());
			dlg.Dispose();
			if (result == DialogResult.OK && TabOrderChanged != null)
				TabOrderChanged(this, EventArgs.Empty);
		}

		private static int PositionOf(MainTabTypes tab)
		{
			int position = Array.IndexOf(App.Settings.MainTabOrder, (int)tab);
			return (position < 0) ? 0 : position;
		}
	}
}
