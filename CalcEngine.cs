using System;
using System.Globalization;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage
{
	/// <summary>
	/// The RPN calculator: X entry, the stack (App.stackValues, X first), arithmetic with units,
	/// the math and unit keys.
	/// </summary>
	/// <remarks>
	/// Rules: a plain number carries the Number quantity's DEC unit. Digits start an entry that
	/// replaces X after Enter or CE and lifts the stack otherwise; pi, RND and recalled values
	/// always lift it. Trigonometric keys take an Angle value by its SI radians and a plain
	/// number as radians; inverse trigonometric keys give degrees. A unit key shows ft, in, s,
	/// min and hr values as fractions or h:mm:ss and every other unit as a decimal; on an entry
	/// of one typed part it keeps the entry going (so 3 in . 1 . 4 types 3-1/4"), except for s
	/// and min, whose h.mm.ss parts would not read as the number typed.
	/// </remarks>
	public class CalcEngine
	{
		/// <summary>Raised with a copy of each entry and result as sender, for the tape.</summary>
		public event EventHandler TapeEntry;
		/// <summary>Raised with X as sender when KeyConvertUnits asks for a conversion.</summary>
		public event EventHandler ConvertValue;
		/// <summary>Raised when an operation is refused; the engine is sender, Message says why.</summary>
		public event EventHandler Error;

		/// <summary>Why the last operation was refused.</summary>
		public string Message = "";

		// Set by Enter, CE and C: the next typed digit replaces X instead of lifting the stack.
		private bool liftDisabled;
		private static Random random = new Random();
		private static readonly double[] lanczos = new double[] {0.99999999999980993, 676.5203681218851,
			-1259.1392167224028, 771.32342877765313, -176.61502916214059, 12.507343278686905,
			-0.13857109526572012, 9.9843695780195716e-6, 1.5056327351493116e-7};

		/// <summary>
		/// The value in X (an entry in progress counts as its typed value); null when the stack
		/// is empty.
		/// </summary>
		public DimensionalValue X
		{
			get {return (App.stackValues.Count > 0) ? (DimensionalValue)App.stackValues[0] : null;}
		}

		/// <summary>Handles a key of any calculator keypad.</summary>
		public void HandleKeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			ProcessKey(e.Key);
		}

		/// <summary>Carries out one key.</summary>
		public void ProcessKey(KeyCommands key)
		{
			Message = "";
			if (key >= KeyCommands.Key0 && key <= KeyCommands.Key9)
				TypeText(((int)key).ToString());
			else if (key >= KeyCommands.KeyUnits1 && key <= KeyCommands.KeyUnits16)
				ApplyUnit(App.Settings.UnitKeyUnits[key - KeyCommands.KeyUnits1]);
			else
			{
				switch (key)
				{
					case KeyCommands.KeyDecimal:
					case KeyCommands.KeyEEX:
						TypeText(key == KeyCommands.KeyEEX ? "X" : App.NumberDecimalSeparator);
						break;
					case KeyCommands.KeyToggleSign:
						ToggleSign();
						break;
					case KeyCommands.KeyBackspace:
						if (X != null && X.Editable && X.EditText.Length > 0)
							Edit(X, X.EditText.Substring(0, X.EditText.Length - 1));
						else
							ClearEntry();
						break;
					case KeyCommands.KeyCE:
						ClearEntry();
						break;
					case KeyCommands.KeyClearC:
						App.stackValues.Clear();
						liftDisabled = false;
						break;
					case KeyCommands.KeyEnter:
						if (X != null)
						{
							FinishEntry();
							App.stackValues.Insert(0, X.Copy());
							liftDisabled = true;
						}
						break;
					case KeyCommands.KeySwapXandY:
					case KeyCommands.KeyRollStackDown:
						FinishEntry();
						if (App.stackValues.Count > 1)
						{
							object x = App.stackValues[0];
							App.stackValues.RemoveAt(0);
							App.stackValues.Insert(key == KeyCommands.KeySwapXandY ? 1 : App.stackValues.Count, x);
						}
						liftDisabled = false;
						break;
					case KeyCommands.KeyPI:
					case KeyCommands.KeyRND:
						FinishEntry();
						App.stackValues.Insert(0, Plain(key == KeyCommands.KeyPI ? Math.PI : random.NextDouble()));
						Done(0);
						break;
					case KeyCommands.KeyConvertUnits:
						FinishEntry();
						if (X != null && ConvertValue != null)
							ConvertValue(X, EventArgs.Empty);
						break;
					case KeyCommands.KeyAdd:
					case KeyCommands.KeySubtract:
					case KeyCommands.KeyMultiply:
					case KeyCommands.KeyDivide:
					case KeyCommands.KeyYToTheXPower:
					case KeyCommands.KeyMOD:
					case KeyCommands.KeyPercent:
						Binary(key);
						break;
					case KeyCommands.KeySquare:
					case KeyCommands.KeySquareRoot:
					case KeyCommands.KeyLog:
					case KeyCommands.Key10ToTheXPower:
					case KeyCommands.KeyLn:
					case KeyCommands.KeyEToTheXPower:
					case KeyCommands.KeyInverse:
					case KeyCommands.KeyFactorial:
					case KeyCommands.KeySIN:
					case KeyCommands.KeyCOS:
					case KeyCommands.KeyTAN:
					case KeyCommands.KeyASIN:
					case KeyCommands.KeyACOS:
					case KeyCommands.KeyATAN:
					case KeyCommands.KeySINH:
					case KeyCommands.KeyCOSH:
					case KeyCommands.KeyTANH:
					case KeyCommands.KeyASINH:
					case KeyCommands.KeyACOSH:
					case KeyCommands.KeyATANH:
					case KeyCommands.Key2X:
					case KeyCommands.Key3X:
					case KeyCommands.KeyXDividedBy2:
					case KeyCommands.KeyXDividedBy3:
					case KeyCommands.KeyFloor:
					case KeyCommands.KeyCeiling:
					case KeyCommands.KeyTruncate:
					case KeyCommands.KeyGamma:
					case KeyCommands.KeyERF:
					case KeyCommands.KeyJ0:
					case KeyCommands.KeyY0:
					case KeyCommands.KeyI0:
					case KeyCommands.KeyK0:
					case KeyCommands.KeyJ1:
					case KeyCommands.KeyY1:
					case KeyCommands.KeyI1:
					case KeyCommands.KeyK1:
						Unary(key);
						break;
				}
			}
			Redraw();
		}

		/// <summary>Puts a copy of the value in X, finishing any entry and lifting the stack.</summary>
		public void RecallValue(DimensionalValue value)
		{
			FinishEntry();
			DimensionalValue copy = value.Copy();
			copy.Editable = false;
			copy.EditText = null;
			if (copy.UnitDefinition == null)
				copy.UnitDefinition = App.QuantityTypes["Number"].UnitDefinitions["DEC"];
			App.stackValues.Insert(0, copy);
			liftDisabled = false;
			Redraw();
		}

		/// <summary>
		/// Ends the entry in X (if one is being typed), hands it to the tape and redraws X.
		/// </summary>
		public void FinishEntry()
		{
			DimensionalValue x = X;
			if (x == null || !x.Editable)
				return;
			x.Editable = false;
			x.EditText = null;
			Tape(x);
			Redraw();
		}

		/// <summary>
		/// Shows X as a decimal or as a fraction (h:mm:ss for time). An entry of more than one
		/// typed part is finished first, as its parts would read differently.
		/// </summary>
		public void SetDisplayAsDecimal(bool asDecimal)
		{
			DimensionalValue x = X;
			if (x == null)
				return;
			if (x.Editable && (x.EditPosition > 0 || x.EditText.IndexOf("X") >= 0))
				FinishEntry();
			x.DisplayAsDecimal = asDecimal;
			Redraw();
		}

		private void Redraw()
		{
			if (App.MainDisplay != null)
				App.MainDisplay.Invalidate();
		}

		private void Tape(DimensionalValue dv)
		{
			if (TapeEntry != null)
				TapeEntry(dv.Copy(), EventArgs.Empty);
		}

		private void Refuse(string message)
		{
			Message = message;
			if (Error != null)
				Error(this, EventArgs.Empty);
		}

		private static DimensionalValue Plain(double value)
		{
			return new DimensionalValue(value, App.QuantityTypes["Number"].UnitDefinitions["DEC"], false, 0, true);
		}

		private static QuantityType Quantity(DimensionalValue dv)
		{
			return (dv.UnitDefinition == null) ? App.QuantityTypes["Number"] : dv.UnitDefinition.QuantityType;
		}

		// No dimensions: a Number or a Percent.
		private static bool IsDimensionless(DimensionalValue dv)
		{
			foreach (float d in Quantity(dv).Dimensions)
			{
				if (d != 0)
					return false;
			}
			return true;
		}

		private static bool IsTime(string symbol)
		{
			return symbol == "s" || symbol == "min" || symbol == "hr";
		}

		#region Entry
		// Adds a digit, the decimal separator or the exponent mark to the entry in X, starting one
		// when X is not being typed. The separator moves to the next part in fraction, feet-inch
		// and time entry (up to the form's part count) and is the decimal point in decimal entry.
		private void TypeText(string text)
		{
			DimensionalValue x = X;
			if (x == null || !x.Editable)
			{
				x = new DimensionalValue(0, App.QuantityTypes["Number"].UnitDefinitions["DEC"], true, 0, true);
				x.EditText = "";
				if (liftDisabled && App.stackValues.Count > 0)
					App.stackValues[0] = x;
				else
					App.stackValues.Insert(0, x);
				liftDisabled = false;
			}
			string t = x.EditText;
			bool exponent = t.IndexOf("X") >= 0;
			if (text == "X")
			{
				if (exponent || x.EntryPartCount > 1)
					return;
				if (t == "" || t == App.NegativeSign)
					t += "1";
			}
			else if (text == App.NumberDecimalSeparator)
			{
				if (x.EntryPartCount == 1 ? (exponent || x.EditPosition > 0) : (x.EditPosition >= x.EntryPartCount - 1))
					return;
			}
			Edit(x, t + text);
		}

		// Sets the typed text and the value it stands for.
		private void Edit(DimensionalValue x, string text)
		{
			x.EditText = text;
			string[] parts = text.Split(App.NumberDecimalSeparator.ToCharArray());
			if (x.EntryPartCount == 1)
			{
				string[] p = text.Split('X');
				double exp = (p.Length > 1) ? PartNumber(p[1]) : 0;
				x.SetValueForCurrentUnits(PartNumber(p[0]) * Math.Pow(10, exp), false);
				return;
			}
			double[] n = new double[4];
			for (int i = 0; i < parts.Length; i++)
				n[i] = Math.Abs(PartNumber(parts[i]));
			double sign = parts[0].StartsWith(App.NegativeSign) ? -1 : 1;
			if (IsTime(x.UnitSymbol))
			{
				double secondFraction = (parts.Length > 3) ? PartNumber("0" + App.NumberDecimalSeparator + parts[3]) : 0;
				x.SIValue = sign * (n[0] * 3600 + n[1] * 60 + n[2] + secondFraction);
				return;
			}
			int wholePart = (x.UnitSymbol == "ft") ? 1 : 0;
			double v = n[wholePart] + n[wholePart + 1] / ((n[wholePart + 2] > 0) ? n[wholePart + 2] : x.fd);
			if (wholePart == 1)
				v = n[0] + v / 12;
			x.SetValueForCurrentUnits(sign * v, false);
		}

		// A typed number; "" and a lone sign count as 0.
		private static double PartNumber(string part)
		{
			string s = part.Replace(App.NegativeSign, "-").Replace(App.NumberDecimalSeparator, ".");
			bool negative = s.StartsWith("-");
			s = "0" + s.TrimStart('-');
			if (s.EndsWith("."))
				s += "0";
			double v = Double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
			return negative ? -v : v;
		}

		// +/- changes the sign of the typed number (or of its exponent once EEX is typed), or
		// negates a finished X.
		private void ToggleSign()
		{
			DimensionalValue x = X;
			if (x == null)
				return;
			if (!x.Editable)
			{
				DimensionalValue r = x.Copy();
				r.SetValueForCurrentUnits(-x.Value, false);
				Result(1, r);
				return;
			}
			string t = x.EditText;
			int start = t.IndexOf("X") + 1;
			if (t.Substring(start).StartsWith(App.NegativeSign))
				t = t.Remove(start, App.NegativeSign.Length);
			else
				t = t.Insert(start, App.NegativeSign);
			Edit(x, t);
		}

		// CE: X becomes 0, replaced by the next typed digit.
		private void ClearEntry()
		{
			if (App.stackValues.Count == 0)
				return;
			App.stackValues[0] = Plain(0);
			liftDisabled = true;
		}

		// A unit key: a plain number takes the unit (the number typed is in it), a value of the
		// same quantity is converted, any other is refused.
		private void ApplyUnit(string symbol)
		{
			UnitDefinition ud;
			try
			{
				ud = DimensionalMath.GetUnitDefinition(symbol);
			}
			catch (ArgumentException)
			{
				Refuse("Unknown unit: " + symbol);
				return;
			}
			DimensionalValue x = X;
			if (x == null)
			{
				Refuse("Enter a value before its unit.");
				return;
			}
			bool asDecimal = !(IsTime(ud.Symbol) || ud.Symbol == "ft" || ud.Symbol == "in");
			if (Quantity(x) == App.QuantityTypes["Number"])
			{
				bool wasEntry = x.Editable;
				double v = x.Value;
				x.UnitDefinition = ud;
				x.DisplayAsDecimal = asDecimal;
				x.SetValueForCurrentUnits(v, false);
				if (!wasEntry)
					Done(0);
				else if (x.EditPosition > 0 || x.EditText.IndexOf("X") >= 0 || ud.Symbol == "s" || ud.Symbol == "min")
					FinishEntry();
			}
			else if (Quantity(x) == ud.QuantityType)
			{
				FinishEntry();
				DimensionalValue r = x.Copy();
				r.SetUnitsForCurrentValue(ud);
				r.DisplayAsDecimal = asDecimal;
				Result(1, r);
			}
			else
				Refuse("X is a " + Quantity(x).Name + " value; " + ud.Symbol + " is a unit of " + ud.QuantityType.Name + ".");
		}
		#endregion

		#region Operations
		// Replaces the values used with the result, unless it is not a number.
		private void Result(int used, DimensionalValue r)
		{
			if (Double.IsNaN(r.SIValue) || Double.IsInfinity(r.SIValue))
			{
				Refuse("The result is not a number.");
				return;
			}
			App.stackValues.RemoveRange(0, used);
			App.stackValues.Insert(0, r);
			Done(0);
		}

		private void Done(int index)
		{
			liftDisabled = false;
			Tape((DimensionalValue)App.stackValues[index]);
		}

		private void Binary(KeyCommands key)
		{
			FinishEntry();
			if (App.stackValues.Count < 2)
			{
				Refuse("This needs two values, in X and Y.");
				return;
			}
			DimensionalValue x = X;
			DimensionalValue y = (DimensionalValue)App.stackValues[1];
			DimensionalValue r = y.Copy();
			bool sameQuantity = Quantity(x) == Quantity(y);
			switch (key)
			{
				case KeyCommands.KeyAdd:
				case KeyCommands.KeySubtract:
					if (!sameQuantity)
					{
						Refuse("Can't add or subtract " + Quantity(x).Name + " and " + Quantity(y).Name + " values.");
						return;
					}
					// X counts as a difference, so 20 °C + 5 °C is 25 °C.
					double d = x.SIValue - ((x.UnitDefinition == null) ? 0 : x.UnitDefinition.Offset);
					r.SIValue = y.SIValue + ((key == KeyCommands.KeyAdd) ? d : -d);
					break;
				case KeyCommands.KeyMultiply:
					r = DimensionalMath.Multiply(y, x);
					break;
				case KeyCommands.KeyDivide:
					r = DimensionalMath.Divide(y, x);
					break;
				case KeyCommands.KeyMOD:
					if (IsDimensionless(x))
						r.SetValueForCurrentUnits(Mod(y.Value, x.Value), false);
					else if (sameQuantity)
						r.SIValue = Mod(y.SIValue, x.SIValue);
					else
					{
						Refuse("MOD needs X to be a plain number or of Y's quantity.");
						return;
					}
					break;
				default:
					if (!IsDimensionless(x))
					{
						Refuse("X must be a plain number.");
						return;
					}
					if (key == KeyCommands.KeyPercent)
					{
						// HP style: Y stays, X becomes X percent of Y.
						r.SIValue = y.SIValue * x.Value / 100;
						Result(1, r);
						return;
					}
					r = Power(y, x.SIValue);
					break;
			}
			Result(2, r);
		}

		private static double Mod(double y, double x)
		{
			return y - x * Math.Floor(y / x);
		}

		// y^p: the unit's dimensions are multiplied by p (m^2 ^ 0.5 is m).
		private static DimensionalValue Power(DimensionalValue y, double p)
		{
			UnitDefinition ud = (y.UnitDefinition == null) ? App.QuantityTypes["Number"].UnitDefinitions["DEC"] : y.UnitDefinition;
			float[] dims = new float[10];
			for (int i = 0; i < 10; i++)
				dims[i] = (float)(ud.QuantityType.Dimensions[i] * p);
			UnitDefinition result = DimensionalMath.UnitFor(dims, Math.Pow(ud.Factor, p), null);
			return new DimensionalValue(Math.Pow(y.SIValue, p), result, false, y.fd, true);
		}

		private void Unary(KeyCommands key)
		{
			FinishEntry();
			DimensionalValue x = X;
			if (x == null)
			{
				Refuse("There is no value in X.");
				return;
			}
			DimensionalValue r = x.Copy();
			double a = x.SIValue;
			switch (key)
			{
				case KeyCommands.KeySquare:
					r = DimensionalMath.Multiply(x, x);
					break;
				case KeyCommands.KeySquareRoot:
					r = Power(x, 0.5);
					break;
				case KeyCommands.KeyInverse:
					r = DimensionalMath.Divide(Plain(1), x);
					break;
				case KeyCommands.Key2X:
				case KeyCommands.Key3X:
				case KeyCommands.KeyXDividedBy2:
				case KeyCommands.KeyXDividedBy3:
					double[] scale = new double[] {2, 3, 0.5, 1.0 / 3};
					r.SetValueForCurrentUnits(x.Value * scale[key - KeyCommands.Key2X], false);
					break;
				case KeyCommands.KeyFloor:
					r.SetValueForCurrentUnits(Math.Floor(x.Value), false);
					break;
				case KeyCommands.KeyCeiling:
					r.SetValueForCurrentUnits(Math.Ceiling(x.Value), false);
					break;
				case KeyCommands.KeyTruncate:
					r.SetValueForCurrentUnits((x.Value < 0) ? Math.Ceiling(x.Value) : Math.Floor(x.Value), false);
					break;
				default:
					bool angle = Quantity(x) == App.QuantityTypes["Angle"];
					bool trig = key >= KeyCommands.KeySIN && key <= KeyCommands.KeyTAN;
					if (!IsDimensionless(x) && !(trig && angle))
					{
						Refuse("X must be a plain number" + (trig ? " or an angle." : "."));
						return;
					}
					if (key >= KeyCommands.KeyASIN && key <= KeyCommands.KeyATAN)
					{
						double rad = (key == KeyCommands.KeyASIN) ? Math.Asin(a) : (key == KeyCommands.KeyACOS) ? Math.Acos(a) : Math.Atan(a);
						r = new DimensionalValue(rad, App.QuantityTypes["Angle"].UnitDefinitions["deg"], false, 0, true);
					}
					else
						r = Plain(Function(key, a));
					break;
			}
			Result(1, r);
		}

		// The math keys of a plain number (trigonometric ones of radians).
		private static double Function(KeyCommands key, double a)
		{
			switch (key)
			{
				case KeyCommands.KeyLog:			return Math.Log10(a);
				case KeyCommands.Key10ToTheXPower:	return Math.Pow(10, a);
				case KeyCommands.KeyLn:				return Math.Log(a);
				case KeyCommands.KeyEToTheXPower:	return Math.Exp(a);
				case KeyCommands.KeyFactorial:		return Gamma(a + 1);
				case KeyCommands.KeyGamma:			return Gamma(a);
				case KeyCommands.KeyERF:			return Erf(a);
				case KeyCommands.KeySIN:			return Math.Sin(a);
				case KeyCommands.KeyCOS:			return Math.Cos(a);
				case KeyCommands.KeyTAN:			return Math.Tan(a);
				case KeyCommands.KeySINH:			return Math.Sinh(a);
				case KeyCommands.KeyCOSH:			return Math.Cosh(a);
				case KeyCommands.KeyTANH:			return Math.Tanh(a);
				case KeyCommands.KeyASINH:			return Math.Log(a + Math.Sqrt(a * a + 1));
				case KeyCommands.KeyACOSH:			return Math.Log(a + Math.Sqrt(a * a - 1));
				case KeyCommands.KeyATANH:			return 0.5 * Math.Log((1 + a) / (1 - a));
			}
			// Bessel keys: J0 Y0 I0 K0 J1 Y1 I1 K1 in turn.
			int k = key - KeyCommands.KeyJ0;
			return Bessel(k % 4, k / 4, a);
		}

		// Lanczos approximation (g = 7, 9 terms) with the reflection formula below 1/2.
		private static double Gamma(double x)
		{
			if (x <= 0 && x == Math.Floor(x))
				return Double.NaN;
			if (x < 0.5)
				return Math.PI / (Math.Sin(Math.PI * x) * Gamma(1 - x));
			x -= 1;
			double sum = lanczos[0];
			for (int i = 1; i < 9; i++)
				sum += lanczos[i] / (x + i);
			double t = x + 7.5;
			return Math.Sqrt(2 * Math.PI) * Math.Exp((x + 0.5) * Math.Log(t) - t) * sum;
		}

		// erf(x) = 2/sqrt(pi) e^-x^2 sum 2^n x^(2n+1) / (1*3*...*(2n+1)); all terms are positive.
		private static double Erf(double x)
		{
			if (Math.Abs(x) > 6)
				return Math.Sign(x);
			double term = x;
			double sum = x;
			for (int n = 1; Math.Abs(term) > 1e-17 * Math.Abs(sum); n++)
			{
				term *= 2 * x * x / (2 * n + 1);
				sum += term;
			}
			return 2 / Math.Sqrt(Math.PI) * Math.Exp(-x * x) * sum;
		}

		// Bessel functions of order n (0 or 1) from their integral forms:
		// J = 1/pi int0^pi cos(n t - x sin t), I = 1/pi int0^pi e^(x cos t) cos(n t),
		// Y = 1/pi int0^pi sin(x sin t - n t) - 1/pi int0^inf (e^(n t) + (-1)^n e^(-n t)) e^(-x sinh t),
		// K = int0^inf e^(-x cosh t) cosh(n t). kind: 0 J, 1 Y, 2 I, 3 K.
		private static double Bessel(int kind, int n, double x)
		{
			switch (kind)
			{
				case 0:
					return Simpson(0, n, x, Math.PI) / Math.PI;
				case 2:
					return Simpson(2, n, x, Math.PI) / Math.PI;
			}
			if (x <= 0)
				return Double.NaN;
			if (kind == 3)
				return Simpson(3, n, x, Math.Log(1 + 50 / x + Math.Sqrt((1 + 50 / x) * (1 + 50 / x) - 1)));
			return (Simpson(1, n, x, Math.PI) - Simpson(4, n, x, Math.Log(50 / x + Math.Sqrt(2500 / (x * x) + 1)))) / Math.PI;
		}

		// Simpson's rule over [0, b] of the integrand of that kind.
		private static double Simpson(int kind, int n, double x, double b)
		{
			int steps = 4000;
			double h = b / steps;
			double sum = 0;
			for (int i = 0; i <= steps; i++)
			{
				double t = i * h;
				double f;
				switch (kind)
				{
					case 0:		f = Math.Cos(n * t - x * Math.Sin(t)); break;
					case 1:		f = Math.Sin(x * Math.Sin(t) - n * t); break;
					case 2:		f = Math.Exp(x * Math.Cos(t)) * Math.Cos(n * t); break;
					case 3:		f = Math.Exp(-x * Math.Cosh(t)) * Math.Cosh(n * t); break;
					default:	f = (Math.Exp(n * t) + ((n == 0) ? 1 : -1) * Math.Exp(-n * t)) * Math.Exp(-x * Math.Sinh(t)); break;
				}
				sum += f * ((i == 0 || i == steps) ? 1 : (i % 2 == 1) ? 4 : 2);
			}
			return sum * h / 3;
		}
		#endregion
	}
}
