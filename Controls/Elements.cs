/*
 * Holds a fixed table of chemical elements for the reference pages. A static array of Element
 * objects is built once and handed out through Items. Each Element answers the reference interface
 * with its name, its mass text and the fixed unit g/mol. GetReferenceDetails expands one element
 * into six display rows, and only the atomic mass row is marked for recall. Masses stay as text
 * all the way through, so bracketed mass numbers and trailing zeros reach callers exactly as
 * written in the table. Nothing changes an element after construction.
 */
using System;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// The 118 elements, sorted by symbol. Atomic masses are the standard atomic weights; a mass
	/// in brackets is the mass number of the longest-lived isotope. Nonmetals are the reactive
	/// nonmetals (halogens included) and Other holds the metalloids with At and Ts.
	/// </summary>
	public class Elements
	{
		/// <summary>
		/// The private constructor stops anyone from creating an instance. Everything the class
		/// offers is static, so callers reach the table only through Items.
		/// </summary>
		private Elements() {}

		/// <summary>
		/// The static field initializer builds this array once, when the type is first used. The
		/// atomic numbers are plain integer literals, which C# accepts for the byte parameter
		/// because each is a constant from 0 to 255. Items promises symbol order and nothing here
		/// re-sorts the array, so a new entry must go in its sorted place: "B" before "Ba", "Au"
		/// before "B". Each mass is written as text, either a number such as "58.933" or a
		/// bracketed mass number such as "[227]".
		/// </summary>
		private static Element[] items = new Element[] {
			new Element("Ac", "Actinium", 89, "[227]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Ag", "Silver", 47, "107.87", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Al", "Aluminium", 13, "26.982", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Am", "Americium", 95, "[243]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Ar", "Argon", 18, "39.948", ElementGroups.NobleGases, ElementStates.Gas),
			new Element("As", "Arsenic", 33, "74.922", ElementGroups.Other, ElementStates.Solid),
			new Element("At", "Astatine", 85, "[210]", ElementGroups.Other, ElementStates.Solid),
			new Element("Au", "Gold", 79, "196.97", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("B", "Boron", 5, "10.81", ElementGroups.Other, ElementStates.Solid),
			new Element("Ba", "Barium", 56, "137.33", ElementGroups.AlkalineEarthMetals, ElementStates.Solid),
			new Element("Be", "Beryllium", 4, "9.0122", ElementGroups.AlkalineEarthMetals, ElementStates.Solid),
			new Element("Bh", "Bohrium", 107, "[270]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Bi", "Bismuth", 83, "208.98", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Bk", "Berkelium", 97, "[247]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Br", "Bromine", 35, "79.904", ElementGroups.Nonmetals, ElementStates.Liquid),
			new Element("C", "Carbon", 6, "12.011", ElementGroups.Nonmetals, ElementStates.Solid),
			new Element("Ca", "Calcium", 20, "40.078", ElementGroups.AlkalineEarthMetals, ElementStates.Solid),
			new Element("Cd", "Cadmium", 48, "112.41", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Ce", "Cerium", 58, "140.12", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Cf", "Californium", 98, "[251]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Cl", "Chlorine", 17, "35.45", ElementGroups.Nonmetals, ElementStates.Gas),
			new Element("Cm", "Curium", 96, "[247]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Cn", "Copernicium", 112, "[285]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Co", "Cobalt", 27, "58.933", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Cr", "Chromium", 24, "51.996", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Cs", "Caesium", 55, "132.91", ElementGroups.AlkaliMetals, ElementStates.Solid),
			new Element("Cu", "Copper", 29, "63.546", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Db", "Dubnium", 105, "[268]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Ds", "Darmstadtium", 110, "[281]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Dy", "Dysprosium", 66, "162.50", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Er", "Erbium", 68, "167.26", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Es", "Einsteinium", 99, "[252]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Eu", "Europium", 63, "151.96", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("F", "Fluorine", 9, "18.998", ElementGroups.Nonmetals, ElementStates.Gas),
			new Element("Fe", "Iron", 26, "55.845", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Fl", "Flerovium", 114, "[289]", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Fm", "Fermium", 100, "[257]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Fr", "Francium", 87, "[223]", ElementGroups.AlkaliMetals, ElementStates.Solid),
			new Element("Ga", "Gallium", 31, "69.723", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Gd", "Gadolinium", 64, "157.25", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Ge", "Germanium", 32, "72.630", ElementGroups.Other, ElementStates.Solid),
			new Element("H", "Hydrogen", 1, "1.008", ElementGroups.Nonmetals, ElementStates.Gas),
			new Element("He", "Helium", 2, "4.0026", ElementGroups.NobleGases, ElementStates.Gas),
			new Element("Hf", "Hafnium", 72, "178.49", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Hg", "Mercury", 80, "200.59", ElementGroups.TransitionMetals, ElementStates.Liquid),
			new Element("Ho", "Holmium", 67, "164.93", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Hs", "Hassium", 108, "[269]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("I", "Iodine", 53, "126.90", ElementGroups.Nonmetals, ElementStates.Solid),
			new Element("In", "Indium", 49, "114.82", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Ir", "Iridium", 77, "192.22", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("K", "Potassium", 19, "39.098", ElementGroups.AlkaliMetals, ElementStates.Solid),
			new Element("Kr", "Krypton", 36, "83.798", ElementGroups.NobleGases, ElementStates.Gas),
			new Element("La", "Lanthanum", 57, "138.91", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Li", "Lithium", 3, "6.94", ElementGroups.AlkaliMetals, ElementStates.Solid),
			new Element("Lr", "Lawrencium", 103, "[266]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Lu", "Lutetium", 71, "174.97", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Lv", "Livermorium", 116, "[293]", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Mc", "Moscovium", 115, "[290]", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Md", "Mendelevium", 101, "[258]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Mg", "Magnesium", 12, "24.305", ElementGroups.AlkalineEarthMetals, ElementStates.Solid),
			new Element("Mn", "Manganese", 25, "54.938", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Mo", "Molybdenum", 42, "95.95", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Mt", "Meitnerium", 109, "[278]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("N", "Nitrogen", 7, "14.007", ElementGroups.Nonmetals, ElementStates.Gas),
			new Element("Na", "Sodium", 11, "22.990", ElementGroups.AlkaliMetals, ElementStates.Solid),
			new Element("Nb", "Niobium", 41, "92.906", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Nd", "Neodymium", 60, "144.24", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Ne", "Neon", 10, "20.180", ElementGroups.NobleGases, ElementStates.Gas),
			new Element("Nh", "Nihonium", 113, "[286]", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Ni", "Nickel", 28, "58.693", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("No", "Nobelium", 102, "[259]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Np", "Neptunium", 93, "[237]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("O", "Oxygen", 8, "15.999", ElementGroups.Nonmetals, ElementStates.Gas),
			new Element("Og", "Oganesson", 118, "[294]", ElementGroups.NobleGases, ElementStates.Solid),
			new Element("Os", "Osmium", 76, "190.23", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("P", "Phosphorus", 15, "30.974", ElementGroups.Nonmetals, ElementStates.Solid),
			new Element("Pa", "Protactinium", 91, "231.04", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Pb", "Lead", 82, "207.2", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Pd", "Palladium", 46, "106.42", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Pm", "Promethium", 61, "[145]", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Po", "Polonium", 84, "[209]", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Pr", "Praseodymium", 59, "140.91", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Pt", "Platinum", 78, "195.08", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Pu", "Plutonium", 94, "[244]", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Ra", "Radium", 88, "[226]", ElementGroups.AlkalineEarthMetals, ElementStates.Solid),
			new Element("Rb", "Rubidium", 37, "85.468", ElementGroups.AlkaliMetals, ElementStates.Solid),
			new Element("Re", "Rhenium", 75, "186.21", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Rf", "Rutherfordium", 104, "[267]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Rg", "Roentgenium", 111, "[282]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Rh", "Rhodium", 45, "102.91", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Rn", "Radon", 86, "[222]", ElementGroups.NobleGases, ElementStates.Gas),
			new Element("Ru", "Ruthenium", 44, "101.07", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("S", "Sulfur", 16, "32.06", ElementGroups.Nonmetals, ElementStates.Solid),
			new Element("Sb", "Antimony", 51, "121.76", ElementGroups.Other, ElementStates.Solid),
			new Element("Sc", "Scandium", 21, "44.956", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Se", "Selenium", 34, "78.971", ElementGroups.Nonmetals, ElementStates.Solid),
			new Element("Sg", "Seaborgium", 106, "[269]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Si", "Silicon", 14, "28.085", ElementGroups.Other, ElementStates.Solid),
			new Element("Sm", "Samarium", 62, "150.36", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Sn", "Tin", 50, "118.71", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Sr", "Strontium", 38, "87.62", ElementGroups.AlkalineEarthMetals, ElementStates.Solid),
			new Element("Ta", "Tantalum", 73, "180.95", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Tb", "Terbium", 65, "158.93", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Tc", "Technetium", 43, "[98]", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Te", "Tellurium", 52, "127.60", ElementGroups.Other, ElementStates.Solid),
			new Element("Th", "Thorium", 90, "232.04", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("Ti", "Titanium", 22, "47.867", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Tl", "Thallium", 81, "204.38", ElementGroups.OtherMetals, ElementStates.Solid),
			new Element("Tm", "Thulium", 69, "168.93", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Ts", "Tennessine", 117, "[294]", ElementGroups.Other, ElementStates.Solid),
			new Element("U", "Uranium", 92, "238.03", ElementGroups.ActinideSeries, ElementStates.Solid),
			new Element("V", "Vanadium", 23, "50.942", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("W", "Tungsten", 74, "183.84", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Xe", "Xenon", 54, "131.29", ElementGroups.NobleGases, ElementStates.Gas),
			new Element("Y", "Yttrium", 39, "88.906", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Yb", "Ytterbium", 70, "173.05", ElementGroups.LanthanideSeries, ElementStates.Solid),
			new Element("Zn", "Zinc", 30, "65.38", ElementGroups.TransitionMetals, ElementStates.Solid),
			new Element("Zr", "Zirconium", 40, "91.224", ElementGroups.TransitionMetals, ElementStates.Solid),
		};

		/// <summary>
		/// All elements, sorted by symbol.
		/// </summary>
		public static Element[] Items
		{
			// Returns the array itself, not a copy. Every caller shares the same instance and its
			// ordering, and an index yields the same Element object each time.
			get {return items;}
		}

		/// <summary>
		/// One element; its value is the atomic mass in g/mol.
		/// </summary>
		public class Element : References.IReferenceItem
		{
			/// <summary>
			/// Returned by Symbol and shown again as the value of the Symbol detail row.
			/// </summary>
			private string symbol;
			/// <summary>
			/// Read only through GetName and as the first argument of every detail row, so all six
			/// rows of an element carry the same name.
			/// </summary>
			private string name;
			/// <summary>
			/// A byte is enough for every atomic number in the table. The details turn it into text
			/// with ToString, so 26 becomes "26".
			/// </summary>
			private byte atomicNumber;
			/// <summary>
			/// Kept exactly as passed in, never parsed. "162.50" keeps its trailing zero and "[98]"
			/// keeps its brackets, both when shown and when returned by GetValue.
			/// </summary>
			private string atomicMass;
			/// <summary>
			/// Turned into display text by Names.GetName for the Group detail row; the reference
			/// interface methods do not expose it otherwise.
			/// </summary>
			private ElementGroups elementGroup;
			/// <summary>
			/// Turned into display text by Names.GetName for the State detail row, which always
			/// adds the room-temperature note.
			/// </summary>
			private ElementStates state;

			/// <summary>
			/// An element; atomicMass is in g/mol, in brackets for a mass number.
			/// </summary>
			public Element(string symbol, string name, byte atomicNumber, string atomicMass,
				ElementGroups elementGroup, ElementStates state)
			{
				// Stores each argument unchanged, with no checks. A mistyped symbol or an empty
				// mass string is kept exactly as given and appears as such in every detail row.
				this.symbol = symbol;
				this.name = name;
				this.atomicNumber = atomicNumber;
				this.atomicMass = atomicMass;
				this.elementGroup = elementGroup;
				this.state = state;
			}

			/// <summary>
			/// The chemical symbol.
			/// </summary>
			public string Symbol
			{
				// All six fields are assigned only in the constructor and have no setters, so an
				// element's data cannot change once the table is built.
				get {return this.symbol;}
			}

			/// <summary>
			/// The number of protons, 1 to 118.
			/// </summary>
			public byte AtomicNumber
			{
				// Read-only. The detail rows read the field directly rather than through this
				// property.
				get {return this.atomicNumber;}
			}

			/// <summary>
			/// The chemical family.
			/// </summary>
			public ElementGroups ElementGroup
			{
				// Read-only. It gives the enum value itself; the detail row shows the text from
				// Names.GetName.
				get {return this.elementGroup;}
			}

			/// <summary>
			/// The state at room temperature.
			/// </summary>
			public ElementStates State
			{
				// Read-only. Like ElementGroup, it gives the raw enum value rather than the
				// display text the details use.
				get {return this.state;}
			}

			/// <summary>
			/// Part of the reference interface: the full name from the table, such as "Silver" for
			/// Ag.
			/// </summary>
			public string GetName()
			{
				// Returns the stored name with no formatting.
				return this.name;
			}

			/// <summary>
			/// Part of the reference interface: the value recalled for this element is its atomic
			/// mass.
			/// </summary>
			public string GetValue()
			{
				// Returns the mass text unchanged, brackets included. Ac gives "[227]" and Ag
				// gives "107.87", so any caller reading it as a number sees the bracketed form for
				// synthetic and unstable elements.
				return this.atomicMass;
			}

			/// <summary>
			/// Part of the reference interface; the unit is the same for every element.
			/// </summary>
			public string GetUnits()
			{
				// The same text is passed to each detail row, so the value and its unit stay
				// paired wherever either is used.
				return "g/mol";
			}

			/// <summary>
			/// Name, symbol, atomic mass (recallable), atomic number, group and state.
			/// </summary>
			public References.ReferenceDetail[] GetReferenceDetails()
			{
				// The note starts empty and is filled only for bracketed masses. Tc with "[98]"
				// gets the note, while Pb with "207.2" keeps the empty one.
				string massNotes = "";
				// Only the first character is tested, so this relies on the table's convention
				// that a mass number is written with a leading "[".
				if (this.atomicMass.StartsWith("["))
					massNotes = "mass number of the longest-lived isotope";

				// Builds six rows in a fixed order: name, symbol, atomic mass, atomic number,
				// group and state. Each row repeats the element name, the mass text, "g/mol" and
				// the element itself, so any row leads back to the same recallable value. Only the
				// atomic mass row passes true and adds the unit to its text, as in "107.87 g/mol"
				// for Ag. Only the atomic mass and state rows can carry a note.
				return new References.ReferenceDetail[] {
					new References.ReferenceDetail(this.name, "Name", this.name, false, this.atomicMass, "g/mol", this, ""),
					new References.ReferenceDetail(this.name, "Symbol", this.symbol, false, this.atomicMass, "g/mol", this, ""),
					new References.ReferenceDetail(this.name, "Atomic mass", this.atomicMass + " g/mol", true, this.atomicMass, "g/mol", this, massNotes),
					new References.ReferenceDetail(this.name, "Atomic number", this.atomicNumber.ToString(), false, this.atomicMass, "g/mol", this, ""),
					new References.ReferenceDetail(this.name, "Group", Names.GetName(this.elementGroup), false, this.atomicMass, "g/mol", this, ""),
					new References.ReferenceDetail(this.name, "State", Names.GetName(this.state), false, this.atomicMass, "g/mol", this, "at room temperature")};
			}
		}
	}
}
