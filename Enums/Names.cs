/*
 * Maps enum values from the Enums namespace to the text, unit symbols, colors, brushes and bitmaps
 * the interface shows, each through a switch with a fallback for values it does not list. The
 * class holds no state, and its overloads share the names GetName and GetBareName, with the
 * overload picked by the enum type passed in. Some results are read from App at call time (the
 * currency symbol, shared brushes and images), so App must be set up before those calls. Most
 * string lookups fall back to an empty string, but GetName(ElementStates) falls back to "Solid"
 * and GetName(MainTabTypes) to "None".
 */
using System;
using System.Drawing;

namespace Valsara.Advantage.Enums
{
	/// <summary>
	/// Summary description for Names.
	/// </summary>
	public class Names
	{
		/// <summary>
		/// The private constructor stops instances; every member is static.
		/// </summary>
		private Names() {}

		/// <summary>
		/// Display name shown to the user; unknown solvers give an empty string.
		/// </summary>
		public static string GetName(Solvers solver)
		{
			// Geometric solvers return plain names, while the financial ones use a "Category -
			// detail" form, e.g. FinLoanMonthlyPay gives "Loan - Monthly Payments".
			switch (solver)
			{
				case Solvers.Circle:						return "Circle";
				case Solvers.Cone:							return "Cone";
				case Solvers.Cube:							return "Cube";
				case Solvers.Cylinder:						return "Cylinder";
				case Solvers.RectangularBox:				return "Rectangular Box";
				case Solvers.Sphere:						return "Sphere";
				case Solvers.TriangleRight:					return "Triangle - Right";
				case Solvers.TriangleOblique:				return "Triangle - Oblique";

				case Solvers.TipCalculator:					return "Tip Calculator";
				case Solvers.FinInvestFutureVal:			return "Investment - Future Value";
				case Solvers.FinInvestRequiredOneTime:		return "Investment - Required One-time";
				case Solvers.FinInvestRequiredPeriodic:		return "Investment - Required Periodic";
				case Solvers.FinLoanGeneral:				return "Loan - General";
				case Solvers.FinLoanMonthlyPay:				return "Loan - Monthly Payments";

				default:									return "";
			}
		}

		/// <summary>
		/// Space-free form of each solver name, which does not always match its display name;
		/// unknown solvers give an empty string.
		/// </summary>
		public static string GetBareName(Solvers solver)
		{
			// Bare names are written out by hand, not derived from GetName: "Investment - Future
			// Value" becomes "InvestmentFutureValue", but "Loan - General" becomes
			// "FinLoanGeneral". A new solver therefore needs an entry in both switches.
			switch (solver)
			{
				case Solvers.Circle:						return "Circle";
				case Solvers.Cone:							return "Cone";
				case Solvers.Cube:							return "Cube";
				case Solvers.Cylinder:						return "Cylinder";
				case Solvers.RectangularBox:				return "RectangularBox";
				case Solvers.Sphere:						return "Sphere";
				case Solvers.TriangleOblique:				return "TriangleOblique";
				case Solvers.TriangleRight:					return "TriangleRight";

				case Solvers.TipCalculator:					return "TipCalculator";
				case Solvers.FinInvestFutureVal:			return "InvestmentFutureValue";
				case Solvers.FinInvestRequiredOneTime:		return "FinInvestRequiredOneTime";
				case Solvers.FinInvestRequiredPeriodic:		return "FinInvestRequiredPeriodic";
				case Solvers.FinLoanGeneral:				return "FinLoanGeneral";
				case Solvers.FinLoanMonthlyPay:				return "FinLoanMonthlyPay";

				default:									return "";
			}
		}

		/// <summary>
		/// Multi-word dimensions are split with a space, e.g. SubstanceAmount gives "Substance
		/// Amount"; unlisted values give an empty string.
		/// </summary>
		public static string GetName(Dimensions dimension) 
		{ 
			switch (dimension)
			{
				case Dimensions.Mass:				return "Mass";
				case Dimensions.Length:				return "Length";
				case Dimensions.Temperature:		return "Temperature";
				case Dimensions.SubstanceAmount:	return "Substance Amount";
				case Dimensions.ElectricCurrent:	return "Electric Current";
				case Dimensions.LuminousIntensity:	return "Luminous Intensity";
				case Dimensions.PlaneAngle:			return "Plane Angle";
				case Dimensions.SolidAngle:			return "Solid Angle";
				case Dimensions.Time:				return "Time";
				case Dimensions.Currency:			return "Currency";
				default:							return "";
			}
		}

		/// <summary>
		/// SI and English tables return unit symbols; any other symbol type falls to single-letter
		/// dimension codes.
		/// </summary>
		public static string GetBaseUnitSymbol(Dimensions dimension, UnitSymbolType unitSymbolType) 
		{ 
			// Only Base and English are matched by name. For example, Temperature gives "K" under
			// Base and "°R" under English, while Time gives "s" under both.
			if (unitSymbolType == UnitSymbolType.Base)
			{
				switch (dimension)
				{
					case Dimensions.Mass:				return "kg";
					case Dimensions.Length:				return "m";
					case Dimensions.Temperature:		return "K";
					case Dimensions.SubstanceAmount:	return "mol";
					case Dimensions.ElectricCurrent:	return "A";
					case Dimensions.LuminousIntensity:	return "cd";
					case Dimensions.PlaneAngle:			return "rad";
					case Dimensions.SolidAngle:			return "sr";
					case Dimensions.Time:				return "s";
					// Currency has no fixed symbol and follows the default currency setting.
					case Dimensions.Currency:			return App.FormatCurrencySymbolWithCode(App.Settings.DefaultCurrencyCode);
					default:							return "";
				}
			}

			else if (unitSymbolType == UnitSymbolType.English)
			{
				switch (dimension)
				{
					case Dimensions.Mass:				return "lb";
					case Dimensions.Length:				return "ft";
					case Dimensions.Temperature:		return "°R";
					case Dimensions.SubstanceAmount:	return "lbmole";
					case Dimensions.ElectricCurrent:	return "A";
					case Dimensions.LuminousIntensity:	return "cd";
					case Dimensions.PlaneAngle:			return "rad";
					case Dimensions.SolidAngle:			return "sr";
					case Dimensions.Time:				return "s";
					// English uses the same currency symbol as Base. It is built from App.Settings
					// on every call, so a changed default currency shows up on the next call.
					case Dimensions.Currency:			return App.FormatCurrencySymbolWithCode(App.Settings.DefaultCurrencyCode);
					default:							return "";
				}
			}

			// if none of the above
			else
			{
				// These codes differ only by case in places: "s" is substance amount but "t" is
				// time, and "a" is plane angle but "A" is solid angle. Any comparison of them must
				// keep case.
				switch (dimension)
				{
					case Dimensions.Mass:				return "M";
					case Dimensions.Length:				return "L";
					case Dimensions.Temperature:		return "T";
					case Dimensions.SubstanceAmount:	return "s";
					case Dimensions.ElectricCurrent:	return "C";
					case Dimensions.LuminousIntensity:	return "I";
					case Dimensions.PlaneAngle:			return "a";
					case Dimensions.SolidAngle:			return "A";
					case Dimensions.Time:				return "t";
					case Dimensions.Currency:			return "c";
					default:							return "";
				}
			}
		}

		/// <summary>
		/// Labels are in sentence case; an unlisted group gives an empty string.
		/// </summary>
		public static string GetName(ConstantGroups constantGroup) 
		{ 
			switch (constantGroup)
			{
				case ConstantGroups.All:				return "All";
				case ConstantGroups.AdoptedValues:		return "Adopted values";
				case ConstantGroups.AtomicAndNuclear:	return "Atomic and nuclear";
				case ConstantGroups.Electromagnetic:	return "Electromagnetic";
				case ConstantGroups.EnergyEquivalents:	return "Energy equivalents";
				case ConstantGroups.NonSIUnits:			return "Non-SI units";
				case ConstantGroups.PhysicoChemical:	return "Physico-chemical";
				case ConstantGroups.Universal:			return "Universal";
				case ConstantGroups.XrayValues:			return "X-ray values";
				default:								return "";
			}
		}


		/// <summary>
		/// The two All entries differ only in their ordering text in parentheses. The value named
		/// Other is shown as "Other nonmetals", not as "Other".
		/// </summary>
		public static string GetName(ElementGroups elementGroup) 
		{ 
			switch (elementGroup)
			{
				case ElementGroups.PeriodicTable:		return "Periodic Table";
				case ElementGroups.AllAlpha:			return "All (alphabetical)";
				case ElementGroups.AllNumeric:			return "All (by atomic number)";
				case ElementGroups.AlkaliMetals:		return "Alkali metals";
				case ElementGroups.AlkalineEarthMetals:	return "Alkaline earth metals";
				case ElementGroups.TransitionMetals:	return "Transition metals";
				case ElementGroups.LanthanideSeries:	return "Lanthanide series";
				case ElementGroups.ActinideSeries:		return "Actinide series";
				case ElementGroups.OtherMetals:			return "Other metals";
				case ElementGroups.Nonmetals:			return "Nonmetals";
				case ElementGroups.NobleGases:			return "Noble gases";
				case ElementGroups.Other:				return "Other nonmetals";
				default:								return "";
			}
		}

		/// <summary>
		/// Ungrouped values such as PeriodicTable or the All lists get a white background.
		/// </summary>
		public static Color BackgroundColor(ElementGroups elementGroup) 
		{ 
			// Each chemical group listed in GetName(ElementGroups) has its own color here, so a
			// new group needs an entry in both methods.
			switch (elementGroup)
			{
				case ElementGroups.AlkaliMetals:		return Color.Orange;
				case ElementGroups.AlkalineEarthMetals:	return Color.Yellow;
				case ElementGroups.TransitionMetals:	return Color.Violet;
				case ElementGroups.LanthanideSeries:	return Color.PeachPuff;
				case ElementGroups.ActinideSeries:		return Color.PaleVioletRed;
				case ElementGroups.OtherMetals:			return Color.MediumAquamarine;
				case ElementGroups.Nonmetals:			return Color.Lime;
				case ElementGroups.NobleGases:			return Color.LightSteelBlue;
				case ElementGroups.Other:				return Color.Khaki;
				default:								return Color.White;
			}
		}

		/// <summary>
		/// Liquid is drawn in caption blue and gas in red. The brushes come from App.Brushes rather
		/// than being made here.
		/// </summary>
		public static SolidBrush ForegroundColorBrush(ElementStates elementState)
		{
			switch (elementState)
			{
				case ElementStates.Liquid: return App.Brushes.CaptionBlue;
				case ElementStates.Gas:    return App.Brushes.Red;
				// Anything other than liquid or gas is drawn as a solid, matching GetName's Solid
				// default.
				default:                   return App.Brushes.Black;
			}
		}

		/// <summary>
		/// Any state that is not liquid or gas is named "Solid", which matches the black brush
		/// ForegroundColorBrush gives the same cases.
		/// </summary>
		public static string GetName(ElementStates elementState)
		{
			switch (elementState)
			{
				case ElementStates.Liquid:	return "Liquid";
				case ElementStates.Gas:		return "Gas";
				default:					return "Solid";
			}
		}


		/// <summary>
		/// Get the 16 by 16 bitmap for this main tab.
		/// </summary>
		/// <param name="mainTabType"></param>
		/// <returns></returns>
		public static Bitmap GetMainTabBitmap(MainTabTypes mainTabType)
		{
			// Some image names differ from the tab names, e.g. Statistics uses Sigma and Reference
			// uses Book.
			switch (mainTabType)
			{
				case MainTabTypes.Keypad:       return App.Images.Keypad;
				case MainTabTypes.Solver:       return App.Images.Solver;
				case MainTabTypes.Tape:         return App.Images.Tape;
				case MainTabTypes.Memory:       return App.Images.Memory;
				case MainTabTypes.Statistics:   return App.Images.Sigma;
				case MainTabTypes.Timers:       return App.Images.Timer;
				case MainTabTypes.Reference:    return App.Images.Book;
				case MainTabTypes.Financial:    return App.Images.Financial;
				// A blank 2 by 2 bitmap, so callers never receive null.
				default:                        return new Bitmap(2,2);
			}
		}

		public static string GetName(MainTabTypes mainTabType)
		{
			// An unknown tab gives "None" rather than the empty string the other GetName overloads
			// return.
			switch (mainTabType)
			{
				case MainTabTypes.Keypad:		return "Main Keypad";
				case MainTabTypes.Solver:		return "Solvers";
				case MainTabTypes.Tape:			return "Tape";
				case MainTabTypes.Memory:		return "Memory";
				case MainTabTypes.Statistics:	return "Statistics";
				case MainTabTypes.Timers:		return "Timers";
				case MainTabTypes.Reference:	return "References";
				case MainTabTypes.Financial:	return "Financial";
				default:						return "None";
			}
		}
	} // end class Names
} // end namespace Valsara.Advantage.Enums
