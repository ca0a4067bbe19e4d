using System;
using System.Collections;
using System.Windows.Forms;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// The unit each of the 16 unit keys gives, chosen from the units of the built-in quantities.
	/// </summary>
	public class frmUnitButtons : SettingsDialog
	{
		private ComboBox[] keys;

		/// <summary>
		/// The dialog showing the current unit of each key.
		/// </summary>
		public frmUnitButtons() : base("Unit Buttons")
		{
			ArrayList symbols = new ArrayList();
			foreach (QuantityType qt in App.QuantityTypes)
			{
				if (qt.IsBuiltIn)
				{
					foreach (UnitDefinition ud in qt.UnitDefinitions)
						symbols.Add(ud.Symbol);
				}
			}
			object[] items = symbols.ToArray();

			Panel panel = new Panel();
			panel.AutoScroll = true;
			Place(this, panel, "pnlKeys", 0, 240);
			keys = new ComboBox[App.Settings.UnitKeyUnits.Length];
			top = 4;
			for (int i = 0; i < keys.Length; i++)
			{
				AddLabel(panel, "Key " + (i + 1) + ":", 8, 60);
				keys[i] = AddCombo(panel, "cboUnitKey" + (i + 1), items, symbols.IndexOf(App.Settings.UnitKeyUnits[i]), 70, 130);
				top += 26;
			}
			panel.Height = 220;
			top = panel.Bottom + 8;
			AddButtons();
		}

		/// <summary>
		/// Writes the chosen unit symbol of each key to the settings.
		/// </summary>
		protected override void SaveValues()
		{
			string[] units = (string[])App.Settings.UnitKeyUnits.Clone();
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i].SelectedIndex >= 0)
					units[i] = (string)keys[i].SelectedItem;
			}
			App.Settings.UnitKeyUnits = units;
		}
	}
}
