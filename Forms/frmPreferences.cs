using System;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// Always on top, the mini keypad on each page, the unit system of default units and the
	/// key click.
	/// </summary>
	public class frmPreferences : SettingsDialog
	{
		/// <summary>The pages that have a mini keypad setting: every main tab but Estimator.</summary>
		private static readonly MainTabTypes[] pages = new MainTabTypes[] {MainTabTypes.Keypad, MainTabTypes.Solver,
			MainTabTypes.Tape, MainTabTypes.Memory, MainTabTypes.Statistics, MainTabTypes.Timers,
			MainTabTypes.Reference, MainTabTypes.Financial};
		private CheckBox chkTopMost;
		private CheckBox[] chkMiniKeypad;
		private ComboBox cboUnitSystem;
		private CheckBox chkKeyClick;

		/// <summary>
		/// The dialog showing the current preferences.
		/// </summary>
		public frmPreferences() : base("Preferences")
		{
			chkTopMost = AddCheckBox(this, "chkTopMost", "Always on top", App.WinSettings.TopMost, 6, 228);
			top += 24;
			chkKeyClick = AddCheckBox(this, "chkKeyClick", "Click on each key", App.Settings.KeyClickSound, 6, 228);
			top += 26;
			AddLabel(this, "Show the mini keypad on:", 6, 228);
			top += 20;
			chkMiniKeypad = new CheckBox[pages.Length];
			for (int i = 0; i < pages.Length; i++)
			{
				chkMiniKeypad[i] = AddCheckBox(this, "chkMiniKeypad" + pages[i], Names.GetName(pages[i]),
					App.Settings.DisplayMiniKeypad[(int)pages[i]], 14 + (i % 2) * 112, 108);
				if (i % 2 == 1)
					top += 22;
			}
			top += 6;
			AddLabel(this, "Unit system:", 6, 80);
			cboUnitSystem = AddCombo(this, "cboUnitSystem", Enum.GetNames(typeof(UnitSystems)), (int)App.Settings.UnitSystem, 90, 100);
			top += 34;
			AddButtons();
		}

		/// <summary>
		/// Writes the preferences to the settings.
		/// </summary>
		protected override void SaveValues()
		{
			App.WinSettings.TopMost = chkTopMost.Checked;
			App.Settings.KeyClickSound = chkKeyClick.Checked;
			for (int i = 0; i < pages.Length; i++)
				App.Settings.DisplayMiniKeypad[(int)pages[i]] = chkMiniKeypad[i].Checked;
			App.Settings.UnitSystem = (UnitSystems)Enum.Parse(typeof(UnitSystems), (string)cboUnitSystem.SelectedItem);
		}
	}
}
