using System;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// The mini tab strip (Units, Math, Math2, Keypad), selected as a CalcMiniTabIndexes value.
	/// </summary>
	public class CalcMiniTabs : CalcImageTabs
	{
		/// <summary>Raised when SelectedTab is set or a tab is tapped.</summary>
		public event EventHandler SelectedTabChanged;

		public CalcMiniTabs(Control parent, int left, int top, CalcMiniTabIndexes selected)
			: base(parent, TabTypes.Mini, left, top, 4, DrawTabs.MiniTabWidth, true, (int)selected)
		{
		}

		/// <summary>The selected mini tab.</summary>
		public new CalcMiniTabIndexes SelectedTab
		{
			get {return (CalcMiniTabIndexes)base.SelectedTab;}
			set
			{
				base.SelectedTab = (int)value;
				OnSelectedTabChanged();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			OnSelectedTabChanged();
		}

		private void OnSelectedTabChanged()
		{
			if (SelectedTabChanged != null)
				SelectedTabChanged(this, EventArgs.Empty);
		}
	}
}
