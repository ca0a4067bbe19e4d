using System;
using System.Windows.Forms;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// Entry options: confirm clears, zero inches, milliseconds on times and the number of
	/// memory registers.
	/// </summary>
	public class frmEntryOptions : SettingsDialog
	{
		private CheckBox chkConfirmClears;
		private CheckBox chkRemoveZeroInches;
		private CheckBox chkDisplayMilliseconds;
		private NumericUpDown numMemoryStackSize;

		/// <summary>
		/// The dialog showing the current entry settings.
		/// </summary>
		public frmEntryOptions() : base("Entry Options")
		{
			chkConfirmClears = AddCheckBox(this, "chkConfirmClears", "Confirm before clearing lists", App.Settings.ConfirmClears, 6, 228);
			top += 24;
			chkRemoveZeroInches = AddCheckBox(this, "chkRemoveZeroInches", "Hide zero inches (5' 1/2\")", App.Settings.RemoveZeroInches, 6, 228);
			top += 24;
			chkDisplayMilliseconds = AddCheckBox(this, "chkDisplayMilliseconds", "Show milliseconds on times", App.Settings.DisplayMillisecondsOnTimeValues, 6, 228);
			top += 28;
			AddLabel(this, "Memory registers:", 6, 130);
			numMemoryStackSize = AddNumber(this, "numMemoryStackSize", 10, 100, 0, App.Settings.MemoryStackSize, 140, 60);
			top += 34;
			AddButtons();
		}

		/// <summary>
		/// Writes the check boxes and the register count to the settings.
		/// </summary>
		protected override void SaveValues()
		{
			App.Settings.ConfirmClears = chkConfirmClears.Checked;
			App.Settings.RemoveZeroInches = chkRemoveZeroInches.Checked;
			App.Settings.DisplayMillisecondsOnTimeValues = chkDisplayMilliseconds.Checked;
			App.Settings.MemoryStackSize = (int)numMemoryStackSize.Value;
		}
	}
}
