using System;
using System.Windows.Forms;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// The default currency and the value of one unit of each currency in US dollars; OK makes
	/// the currency units convert by the new rates.
	/// </summary>
	public class frmExchangeRate : SettingsDialog
	{
		private ComboBox cboDefaultCurrency;
		private NumericUpDown[] rates;

		/// <summary>
		/// The dialog showing the current default currency and rates.
		/// </summary>
		public frmExchangeRate() : base("Exchange Rates")
		{
			string[] codes = UnitTables.CurrencyCodes;
			AddLabel(this, "Default currency:", 6, 110);
			cboDefaultCurrency = AddCombo(this, "cboDefaultCurrency", codes,
				Array.IndexOf(codes, App.Settings.DefaultCurrencyCode), 120, 80);
			top += 30;
			rates = new NumericUpDown[codes.Length];
			for (int i = 0; i < codes.Length; i++)
			{
				AddLabel(this, "1 " + codes[i] + " =", 6, 70);
				double rate = (i < App.Settings.ExchangeRates.Length) ? App.Settings.ExchangeRates[i] : 1;
				rates[i] = AddNumber(this, "numRate" + codes[i], 0.000001M, 1000000M, 6, (decimal)rate, 80, 110);
				AddLabel(this, "USD", 196, 40);
				// US dollars are the unit the rates are counted in.
				rates[i].Enabled = (codes[i] != "USD");
				top += 26;
			}
			top += 6;
			AddButtons();
		}

		/// <summary>
		/// Writes the default currency and the rates, then applies the rates to the currency units.
		/// </summary>
		protected override void SaveValues()
		{
			if (cboDefaultCurrency.SelectedIndex >= 0)
				App.Settings.DefaultCurrencyCode = (string)cboDefaultCurrency.SelectedItem;
			double[] values = new double[rates.Length];
			for (int i = 0; i < rates.Length; i++)
				values[i] = (double)rates[i].Value;
			App.Settings.ExchangeRates = values;
			UnitTables.ApplyExchangeRates();
		}
	}
}
