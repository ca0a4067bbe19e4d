using System;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// How decimals show (decimal places or significant figures, and how many) and the
	/// denominator fractions round to.
	/// </summary>
	public class frmDefaultDecimalDisplay : SettingsDialog
	{
		private static readonly object[] denominators = new object[] {2, 4, 8, 16, 32, 64};
		private ComboBox cboPrecisionMethod;
		private NumericUpDown numPrecisionDigits;
		private ComboBox cboFractionDenominator;

		/// <summary>
		/// The dialog showing the current display settings.
		/// </summary>
		public frmDefaultDecimalDisplay() : base("Default Decimal Display")
		{
			AddLabel(this, "Precision:", 6, 80);
			// Items in the order of DisplayPrecisionMethods, so index and value match.
			cboPrecisionMethod = AddCombo(this, "cboPrecisionMethod", new object[] {"Decimal places", "Significant figures"},
				(int)App.Settings.PrecisionMethod, 90, 144);
			top += 28;
			AddLabel(this, "Digits:", 6, 80);
			numPrecisionDigits = AddNumber(this, "numPrecisionDigits", 0, 10, 0, App.Settings.PrecisionDigits, 90, 60);
			top += 28;
			AddLabel(this, "Fractions in:", 6, 80);
			cboFractionDenominator = AddCombo(this, "cboFractionDenominator", denominators,
				Array.IndexOf(denominators, App.Settings.DefaultFractionDenominator), 90, 60);
			AddLabel(this, "ths", 154, 40);
			top += 34;
			AddButtons();
		}

		/// <summary>
		/// Writes the method, digits and denominator to the settings.
		/// </summary>
		protected override void SaveValues()
		{
			App.Settings.PrecisionMethod = (DisplayPrecisionMethods)cboPrecisionMethod.SelectedIndex;
			App.Settings.PrecisionDigits = (int)numPrecisionDigits.Value;
			if (cboFractionDenominator.SelectedIndex >= 0)
				App.Settings.DefaultFractionDenominator = (int)cboFractionDenominator.SelectedItem;
		}
	}
}
