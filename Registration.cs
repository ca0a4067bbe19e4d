using System;
using System.Globalization;
using System.IO;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Stubs;

namespace Valsara.Advantage
{
	/// <summary>
	/// The stored registration: the date of the first start and any serial number, in
	/// registration.txt in App's data folder.
	/// </summary>
	public class Registration
	{
		/// <summary>Length of the evaluation period in days.</summary>
		public const int EvaluationDays = 30;

		private string path;

		public Registration()
		{
			path = App.DataPath("registration.txt");
		}

		/// <summary>
		/// Reads the stored registration (storing today as the first start when there is none)
		/// and sets App.RegistrationType, EvaluationDaysRemaining and SerialNumber; false when
		/// the stored data can't be read.
		/// </summary>
		public bool ValidateRegistration()
		{
			App.RegistrationType = RegistrationType.Demo;
			App.SerialNumber = "";
			App.EvaluationDaysRemaining = 0;
			string[] lines;
			try
			{
				if (!File.Exists(path))
					Write(DateTime.Today, "");
				lines = File.ReadAllLines(path);
				DateTime firstStart = DateTime.ParseExact(lines[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
				int used = (DateTime.Today - firstStart).Days;
				// A clock set back before the first start ends the evaluation.
				if (used >= 0)
					App.EvaluationDaysRemaining = Math.Max(0, EvaluationDays - used);
			}
			catch
			{
				return false;
			}
			if (lines.Length > 1 && lines[1] != "" && LicenceServer.CheckSerial(lines[1]))
			{
				App.RegistrationType = RegistrationType.Registered;
				App.SerialNumber = lines[1];
			}
			return true;
		}

		/// <summary>
		/// Asks the licence check about a cleaned serial number and stores it when accepted.
		/// </summary>
		public bool Register(string serialNumber)
		{
			if (!LicenceServer.CheckSerial(serialNumber))
				return false;
			string[] lines = File.ReadAllLines(path);
			File.WriteAllLines(path, new string[] {lines[0], serialNumber});
			return ValidateRegistration();
		}

		private void Write(DateTime firstStart, string serialNumber)
		{
			File.WriteAllLines(path, new string[] {firstStart.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), serialNumber});
		}
	}
}
