/*
 * Holds a fixed table of physical constants and formats them for the reference lists. The
 * constructor builds the table once into Items; each row is a Constant carrying its group, name,
 * symbol, value text, units text and uncertainty. Constant.GetReferenceDetails turns one row into
 * five detail lines and passes the unconverted value and units with each one. MarkupNumber and
 * MarkupUnits rewrite e-notation and unit powers into the caret form used by DrawText. Values stay
 * strings throughout; no number is parsed here.
 */
using System;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Physical constants from CODATA 2018, by group. Items[0] is a placeholder that the lists
	/// skip. Units are written so DimensionalMath.GetUnitDefinition can read them (T is written as
	/// V s m^-2, so J/T is A m^2; F is C/V; S is ohm^-1).
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// Indexed by position; entry 0 is the placeholder, so real constants start at index 1.
		/// </summary>
		private Constant[] items;

		/// <summary>
		/// Builds the table of constants.
		/// </summary>
		public Constants()
		{
			// Local aliases for the groups, used only by the table rows below.
			ConstantGroups a = ConstantGroups.AdoptedValues;
			ConstantGroups n = ConstantGroups.AtomicAndNuclear;
			ConstantGroups e = ConstantGroups.Electromagnetic;
			ConstantGroups q = ConstantGroups.EnergyEquivalents;
			ConstantGroups s = ConstantGroups.NonSIUnits;
			ConstantGroups p = ConstantGroups.PhysicoChemical;
			ConstantGroups u = ConstantGroups.Universal;
			ConstantGroups x = ConstantGroups.XrayValues;

			// group, name, symbol (^sup^ |sub|), value, units, standard uncertainty
			this.items = new Constant[] {
				new Constant(ConstantGroups.All, "", "", "0", "", ""),
				new Constant(a, "standard acceleration of gravity", "g|n|", "9.80665", "m/s^2", "exact"),
				new Constant(a, "standard atmosphere", "atm", "101325", "Pa", "exact"),
				new Constant(a, "standard-state pressure", "p°", "100000", "Pa", "exact"),
				new Constant(a, "conventional value of Josephson constant", "K|J-90|", "483597.9e9", "Hz/V", "exact"),
				new Constant(a, "conventional value of von Klitzing constant", "R|K-90|", "25812.807", "ohm", "exact"),
				new Constant(n, "electron mass", "m|e|", "9.1093837015e-31", "kg", "0.0000000028e-31"),
				new Constant(n, "proton mass", "m|p|", "1.67262192369e-27", "kg", "0.00000000051e-27"),
				new Constant(n, "neutron mass", "m|n|", "1.67492749804e-27", "kg", "0.00000000095e-27"),
				new Constant(n, "fine-structure constant", "α", "7.2973525693e-3", "", "0.0000000011e-3"),
				new Constant(n, "Rydberg constant", "R|∞|", "10973731.568160", "m^-1", "0.000021"),
				new Constant(n, "Bohr radius", "a|0|", "5.29177210903e-11", "m", "0.00000000080e-11"),
				new Constant(n, "classical electron radius", "r|e|", "2.8179403262e-15", "m", "0.0000000013e-15"),
				new Constant(e, "elementary charge", "e", "1.602176634e-19", "C", "exact"),
				new Constant(e, "magnetic flux quantum", "Φ|0|", "2.067833848e-15", "V s", "exact"),
				new Constant(e, "conductance quantum", "G|0|", "7.748091729e-5", "ohm^-1", "exact"),
				new Constant(e, "Josephson constant", "K|J|", "483597.8484e9", "Hz/V", "exact"),
				new Constant(e, "von Klitzing constant", "R|K|", "25812.80745", "ohm", "exact"),
				new Constant(e, "Bohr magneton", "μ|B|", "9.2740100783e-24", "A m^2", "0.0000000028e-24"),
				new Constant(e, "nuclear magneton", "μ|N|", "5.0507837461e-27", "A m^2", "0.0000000015e-27"),
				new Constant(q, "electron volt", "eV", "1.602176634e-19", "J", "exact"),
				new Constant(q, "atomic mass constant energy equivalent", "m|u|c^2^", "1.49241808560e-10", "J", "0.00000000045e-10"),
				new Constant(q, "electron mass energy equivalent", "m|e|c^2^", "510998.95000", "eV", "0.00015"),
				new Constant(q, "hartree-electron volt relationship", "E|h|", "27.211386245988", "eV", "0.000000000053"),
				new Constant(q, "electron volt-hertz relationship", "(1 eV)/h", "2.417989242e14", "Hz", "exact"),
				new Constant(q, "electron volt-kelvin relationship", "(1 eV)/k", "1.160451812e4", "K", "exact"),
				new Constant(s, "unified atomic mass unit", "u", "1.66053906660e-27", "kg", "0.00000000050e-27"),
				new Constant(s, "atomic unit of energy (hartree)", "E|h|", "4.3597447222071e-18", "J", "0.0000000000085e-18"),
				new Constant(s, "atomic unit of time", "ħ/E|h|", "2.4188843265857e-17", "s", "0.0000000000047e-17"),
				new Constant(s, "natural unit of length", "ƛ|C|", "3.8615926796e-13", "m", "0.0000000012e-13"),
				new Constant(s, "natural unit of time", "ħ/m|e|c^2^", "1.28808866819e-21", "s", "0.00000000039e-21"),
				new Constant(p, "Avogadro constant", "N|A|", "6.02214076e23", "mol^-1", "exact"),
				new Constant(p, "Boltzmann constant", "k", "1.380649e-23", "J/K", "exact"),
				new Constant(p, "Faraday constant", "F", "96485.33212", "C/mol", "exact"),
				new Constant(p, "molar gas constant", "R", "8.314462618", "J/mol K", "exact"),
				new Constant(p, "Stefan-Boltzmann constant", "σ", "5.670374419e-8", "W m^-2 K^-4", "exact"),
				new Constant(p, "molar volume of ideal gas (273.15 K, 101.325 kPa)", "V|m|", "22.41396954e-3", "m^3/mol", "exact"),
				new Constant(p, "molar mass constant", "M|u|", "0.99999999965e-3", "kg/mol", "0.00000000030e-3"),
				new Constant(p, "first radiation constant", "c|1|", "3.741771852e-16", "W m^2", "exact"),
				new Constant(p, "second radiation constant", "c|2|", "1.438776877e-2", "m K", "exact"),
				new Constant(p, "Wien wavelength displacement law constant", "b", "2.897771955e-3", "m K", "exact"),
				new Constant(u, "speed of light in vacuum", "c", "299792458", "m/s", "exact"),
				new Constant(u, "Planck constant", "h", "6.62607015e-34", "J s", "exact"),
				new Constant(u, "reduced Planck constant", "ħ", "1.054571817e-34", "J s", "exact"),
				new Constant(u, "Newtonian constant of gravitation", "G", "6.67430e-11", "m^3 kg^-1 s^-2", "0.00015e-11"),
				new Constant(u, "vacuum magnetic permeability", "μ|0|", "1.25663706212e-6", "N/A^2", "0.00000000019e-6"),
				new Constant(u, "vacuum electric permittivity", "ε|0|", "8.8541878128e-12", "C/V m", "0.0000000013e-12"),
				new Constant(u, "characteristic impedance of vacuum", "Z|0|", "376.730313668", "ohm", "0.000000057"),
				new Constant(u, "Planck length", "l|P|", "1.616255e-35", "m", "0.000018e-35"),
				new Constant(u, "Planck mass", "m|P|", "2.176434e-8", "kg", "0.000024e-8"),
				new Constant(x, "Cu x unit", "xu(CuKα|1|)", "1.00207697e-13", "m", "0.00000028e-13"),
				new Constant(x, "Mo x unit", "xu(MoKα|1|)", "1.00209952e-13", "m", "0.00000053e-13"),
				new Constant(x, "Angstrom star", "Å*", "1.00001495e-10", "m", "0.00000090e-10"),
				new Constant(x, "lattice parameter of silicon", "a", "5.431020511e-10", "m", "0.000000089e-10"),
				new Constant(x, "lattice spacing of ideal Si (220)", "d|220|", "1.920155716e-10", "m", "0.000000032e-10"),
				new Constant(x, "molar volume of silicon", "V|m|(Si)", "1.205883199e-5", "m^3/mol", "0.000000060e-5"),
			};
		}

		/// <summary>
		/// All constants; entry 0 is a placeholder.
		/// </summary>
		public Constant[] Items
		{
			// Returns the array itself, not a copy, so a change to an entry is seen by every
			// reader.
			get {return this.items;}
		}

		/// <summary>
		/// A number such as 6.62607015e-34 as text for DrawText: 6.62607015×10^-34^.
		/// </summary>
		public static string MarkupNumber(string number)
		{
			// Looks for the first 'e'; a string without one, such as "299792458", is returned
			// unchanged.
			int e = number.IndexOf('e');
			if (e < 0)
				return number;
			// "483597.9e9" becomes "483597.9×10^9^", and a sign after the e stays inside the
			// carets, as in "×10^-34^". A word such as "exact" would be split at its 'e', which is
			// why GetReferenceDetails keeps it out.
			return number.Substring(0, e) + "×10^" + number.Substring(e + 1) + "^";
		}

		/// <summary>
		/// Units such as m^3 kg^-1 as text for DrawText: each power is closed by a caret.
		/// </summary>
		public static string MarkupUnits(string units)
		{
			// Walks the string once, copying each character and tracking whether a power is open.
			string text = "";
			bool power = false;
			for (int i = 0; i < units.Length; i++)
			{
				char c = units[i];
				// A space or slash ends an open power, and the closing caret goes in before that
				// character: "m^3 kg^-1 s^-2" becomes "m^3^ kg^-1^ s^-2^", with the last power
				// closed after the loop.
				if (power && (c == ' ' || c == '/'))
				{
					text += "^";
					power = false;
				}
				else if (c == '^')
					power = true;
				// The opening caret is copied as well, so each power ends up between two carets.
				text += c;
			}
			// A power that runs to the end, as in "N/A^2", is closed here, giving "N/A^2^".
			// Strings with no caret, such as "J/mol K", come back unchanged.
			if (power)
				text += "^";
			return text;
		}

		/// <summary>
		/// One physical constant; its value is recalled in its units.
		/// </summary>
		public class Constant : References.IReferenceItem
		{
			/// <summary>
			/// All six fields are set once in the constructor and have no setters.
			/// </summary>
			private ConstantGroups group;
			private string name;
			private string symbol;
			/// <summary>
			/// The value is kept as written, such as "1.602176634e-19", and is passed unparsed to
			/// every detail line.
			/// </summary>
			private string value;
			private string units;
			private string uncertainty;

			/// <summary>
			/// A constant; uncertainty is "exact" or the standard uncertainty in the same units.
			/// </summary>
			public Constant(ConstantGroups group, string name, string symbol, string value, string units,
				string uncertainty)
			{
				this.group = group;
				this.name = name;
				this.symbol = symbol;
				this.value = value;
				this.units = units;
				this.uncertainty = uncertainty;
			}

			/// <summary>
			/// The group the constant is listed under.
			/// </summary>
			public ConstantGroups Group
			{
				get {return this.group;}
			}

			public string GetName()
			{
				return this.name;
			}

			/// <summary>
			/// Returns the stored text without markup, so the e-notation is kept.
			/// </summary>
			public string GetValue()
			{
				return this.value;
			}

			public string GetUnits()
			{
				return this.units;
			}

			/// <summary>
			/// Name, symbol, value (recallable), units and standard uncertainty.
			/// </summary>
			public References.ReferenceDetail[] GetReferenceDetails()
			{
				// "exact" is shown as it is. Any other uncertainty gets number markup plus the
				// constant's units: "0.00015e-11" with "m^3 kg^-1 s^-2" gives "0.00015×10^-11^
				// m^3^ kg^-1^ s^-2^".
				string uncertaintyText = this.uncertainty;
				if (uncertaintyText != "exact")
					uncertaintyText = MarkupNumber(uncertaintyText) + " " + MarkupUnits(this.units);

				// Builds five lines in a fixed order, each carrying the raw value, units and this
				// constant; only the Value line is flagged true. Empty units show as "none", as
				// for the fine-structure constant.
				return new References.ReferenceDetail[] {
					new References.ReferenceDetail(this.name, "Name", this.name, false, this.value, this.units, this, ""),
					new References.ReferenceDetail(this.name, "Symbol", this.symbol, false, this.value, this.units, this, ""),
					new References.ReferenceDetail(this.name, "Value", MarkupNumber(this.value), true, this.value, this.units, this, ""),
					new References.ReferenceDetail(this.name, "Units", (this.units == "") ? "none" : MarkupUnits(this.units), false, this.value, this.units, this, ""),
					new References.ReferenceDetail(this.name, "Uncertainty", uncertaintyText, false, this.value, this.units, this, "CODATA 2018")};
			}
		}
	}
}
