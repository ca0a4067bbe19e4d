using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage
{
	/// <summary>
	/// Program-wide state: settings, shared fonts, brushes and images, culture text, registration
	/// state, the quantity types and the calculator stack.
	/// </summary>
	public partial class App
	{
		private App() {}

		/// <summary>
		/// Folder that holds the settings, registration and data files; a test may point it
		/// elsewhere before anything is read.
		/// </summary>
		public static string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValsaraAdvantage");

		/// <summary>
		/// Full path of a file in DataFolder; the folder is created when missing.
		/// </summary>
		public static string DataPath(string fileName)
		{
			if (!Directory.Exists(DataFolder))
				Directory.CreateDirectory(DataFolder);
			return Path.Combine(DataFolder, fileName);
		}

		#region Settings
		/// <summary>
		/// User settings, saved by SaveSettings and read back by LoadSettings.
		/// </summary>
		public class Settings
		{
			private Settings() {}
			/// <summary>Number of memory registers (at least 10).</summary>
			public static int MemoryStackSize = 10;
			/// <summary>Show the mini keypad area, per main tab (indexed by MainTabTypes).</summary>
			public static bool[] DisplayMiniKeypad = new bool[] {true, true, true, true, true, true, true, true, true};
			/// <summary>Geometry solver shown first.</summary>
			public static Enums.Solvers DefaultSolver = Enums.Solvers.Circle;
			/// <summary>Financial solver shown first.</summary>
			public static Enums.Solvers DefaultFinancial = Enums.Solvers.TipCalculator;
			/// <summary>Hide a zero inch count in feet-inch display.</summary>
			public static bool RemoveZeroInches = false;
			/// <summary>Show milliseconds on h:mm:ss values.</summary>
			public static bool DisplayMillisecondsOnTimeValues = false;
			/// <summary>Currency code of the default currency unit.</summary>
			public static string DefaultCurrencyCode = "USD";
			/// <summary>Ask before clearing lists.</summary>
			public static bool ConfirmClears = true;
			/// <summary>How decimal display precision is counted.</summary>
			public static DisplayPrecisionMethods PrecisionMethod = DisplayPrecisionMethods.DecimalPlaces;
			/// <summary>Decimal places or significant figures shown.</summary>
			public static int PrecisionDigits = 4;
			/// <summary>Denominator that fraction display rounds to.</summary>
			public static int DefaultFractionDenominator = 16;
			/// <summary>Unit symbols given by the unit keys KeyUnits1 to KeyUnits16.</summary>
			public static string[] UnitKeyUnits = new string[] {"m", "cm", "mm", "km", "in", "ft", "yd", "mi", "kg", "lb", "L", "gal", "s", "hr", "deg", "°C"};
			/// <summary>Value of one unit of each currency of UnitTables.CurrencyCodes, in US dollars.</summary>
			public static double[] ExchangeRates = new double[] {1, 1.08, 1.27, 0.0067, 0.73, 0.66, 1.12};
			/// <summary>Main tabs (MainTabTypes values) in strip order.</summary>
			public static int[] MainTabOrder = new int[] {(int)MainTabTypes.Keypad, (int)MainTabTypes.Solver,
				(int)MainTabTypes.Financial, (int)MainTabTypes.Tape, (int)MainTabTypes.Memory, (int)MainTabTypes.Statistics,
				(int)MainTabTypes.Timers, (int)MainTabTypes.Reference};
			/// <summary>Unit system of default units.</summary>
			public static UnitSystems UnitSystem = UnitSystems.SI;
			/// <summary>Sound a click on each key.</summary>
			public static bool KeyClickSound = false;
		}

		/// <summary>
		/// Window settings, saved with the settings.
		/// </summary>
		public class WinSettings
		{
			private WinSettings() {}
			/// <summary>Keep the main window above others.</summary>
			public static bool TopMost = false;
		}

		/// <summary>
		/// Writes Settings and WinSettings to settings.txt in DataFolder, one "Class.Field=value"
		/// line each; arrays are comma-separated.
		/// </summary>
		public static void SaveSettings()
		{
			StreamWriter sw = new StreamWriter(DataPath("settings.txt"));
			foreach (Type t in new Type[] {typeof(Settings), typeof(WinSettings)})
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					object v = f.GetValue(null);
					string s;
					if (v is Array)
					{
						ArrayList items = new ArrayList();
						foreach (object o in (Array)v)
							items.Add(Convert.ToString(o, CultureInfo.InvariantCulture));
						s = String.Join(",", (string[])items.ToArray(typeof(string)));
					}
					else
						s = Convert.ToString(v, CultureInfo.InvariantCulture);
					sw.WriteLine(t.Name + "." + f.Name + "=" + s);
				}
			}
			sw.Close();
		}

		/// <summary>
		/// Reads settings.txt when present; unknown or unreadable lines keep their defaults.
		/// </summary>
		public static void LoadSettings()
		{
			string path = DataPath("settings.txt");
			if (File.Exists(path))
			{
				StreamReader sr = new StreamReader(path);
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					try
					{
						int eq = line.IndexOf('=');
						string name = line.Substring(0, eq);
						Type t = name.StartsWith("WinSettings.") ? typeof(WinSettings) : typeof(Settings);
						FieldInfo f = t.GetField(name.Substring(name.IndexOf('.') + 1));
						f.SetValue(null, ParseSetting(f.FieldType, line.Substring(eq + 1)));
					}
					catch {}
				}
				sr.Close();
			}
			UnitTables.ApplyExchangeRates();
		}

		private static object ParseSetting(Type type, string text)
		{
			if (type.IsArray)
			{
				string[] parts = text.Split(',');
				Array a = Array.CreateInstance(type.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++)
					a.SetValue(ParseSetting(type.GetElementType(), parts[i]), i);
				return a;
			}
			if (type.IsEnum)
				return Enum.Parse(type, text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		#endregion

		#region Fonts, brushes and images
		/// <summary>
		/// Shared fonts; not to be disposed by users.
		/// </summary>
		public class Fonts
		{
			private Fonts() {}
			/// <summary>Solver and label values.</summary>
			public static Font Label = new Font("Tahoma", 9F, FontStyle.Regular);
			/// <summary>Small text beside label values.</summary>
			public static Font LabelSuper = new Font("Tahoma", 6F, FontStyle.Regular);
			/// <summary>Small plain text.</summary>
			public static Font Regular8 = new Font("Tahoma", 8F, FontStyle.Regular);
			/// <summary>Plain text.</summary>
			public static Font Regular9 = new Font("Tahoma", 9F, FontStyle.Regular);
			/// <summary>Button captions.</summary>
			public static Font Bold9 = new Font("Tahoma", 9F, FontStyle.Bold);
			/// <summary>Stopwatch digits.</summary>
			public static Font Bold11 = new Font("Tahoma", 11F, FontStyle.Bold);
			/// <summary>Version and address lines.</summary>
			public static Font MemberLabel = new Font("Tahoma", 8F, FontStyle.Bold);
		}

		/// <summary>
		/// Shared brushes; not to be disposed by users.
		/// </summary>
		public class Brushes
		{
			private Brushes() {}
			/// <summary>Caption bars.</summary>
			public static SolidBrush CaptionBlue = new SolidBrush(Color.FromArgb(0, 51, 153));
			/// <summary>The part being edited.</summary>
			public static SolidBrush Red = new SolidBrush(Color.Red);
			/// <summary>Normal text.</summary>
			public static SolidBrush Black = new SolidBrush(Color.Black);
			/// <summary>Backgrounds.</summary>
			public static SolidBrush White = new SolidBrush(Color.White);
			/// <summary>Values being edited, notices.</summary>
			public static SolidBrush Blue = new SolidBrush(Color.Blue);
			/// <summary>Background of a selected row or label.</summary>
			public static SolidBrush SelectedItemBackground = new SolidBrush(Color.FromArgb(198, 214, 255));
		}

		/// <summary>
		/// The colour that App.ImageAttributes.Transparent leaves out when drawing.
		/// </summary>
		public static readonly Color TransparentColor = Color.Magenta;

		/// <summary>
		/// Shared images, drawn at start.
		/// </summary>
		public class Images
		{
			private Images() {}
			/// <summary>Main tab icons, 16 by 16.</summary>
			public static Bitmap Keypad = Icon("#");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Solver = Icon("S");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Tape = Icon("T");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Memory = Icon("M");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Sigma = Icon("Σ");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Timer = Icon("t");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Book = Icon("R");
			/// <summary>Main tab icon.</summary>
			public static Bitmap Financial = Icon("$");
			/// <summary>Dropdown arrow, normal.</summary>
			public static Bitmap ArrowDDBlack = Arrow(Color.Black);
			/// <summary>Dropdown arrow, pressed.</summary>
			public static Bitmap ArrowDDWhite = Arrow(Color.White);

			/// <summary>
			/// A new image each call, which the caller disposes. The named art is not shipped, so
			/// each name gives a blank placeholder of its size.
			/// </summary>
			public static Image GetImage(string name)
			{
				Bitmap b = (name == "AboutScientific.gif") ? new Bitmap(236, 150) : new Bitmap(212, 50);
				Graphics g = Graphics.FromImage(b);
				g.Clear(Color.White);
				g.Dispose();
				return b;
			}

			private static Bitmap Icon(string text)
			{
				Bitmap b = new Bitmap(16, 16);
				Graphics g = Graphics.FromImage(b);
				g.Clear(TransparentColor);
				// No smoothing, so no edge pixels take the transparent colour's tint.
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				g.DrawString(text, Fonts.Bold9, Brushes.Black, new RectangleF(0, 0, 16, 16), sf);
				g.Dispose();
				return b;
			}

			private static Bitmap Arrow(Color color)
			{
				Bitmap b = new Bitmap(7, 4);
				Graphics g = Graphics.FromImage(b);
				g.Clear(TransparentColor);
				SolidBrush brush = new SolidBrush(color);
				g.FillPolygon(brush, new Point[] {new Point(0, 0), new Point(7, 0), new Point(3, 4)});
				brush.Dispose();
				g.Dispose();
				return b;
			}
		}

		/// <summary>
		/// Image attributes for drawing with TransparentColor left out.
		/// </summary>
		public class ImageAttributes
		{
			private ImageAttributes() {}
			/// <summary>Leaves TransparentColor out.</summary>
			public static System.Drawing.Imaging.ImageAttributes Transparent = MakeTransparent();

			private static System.Drawing.Imaging.ImageAttributes MakeTransparent()
			{
				System.Drawing.Imaging.ImageAttributes a = new System.Drawing.Imaging.ImageAttributes();
				a.SetColorKey(TransparentColor, TransparentColor);
				return a;
			}
		}

		/// <summary>
		/// Drawing helpers for buttons.
		/// </summary>
		public class DrawUtilities
		{
			private DrawUtilities() {}
			/// <summary>
			/// Four 5 by 5 corner bitmaps for a rounded button: background outside the curve,
			/// TransparentColor inside; drawBorder adds a black curve.
			/// </summary>
			public static void GetButtonCorners(out Bitmap tl, out Bitmap tr, out Bitmap br, out Bitmap bl, SolidBrush background, bool drawBorder)
			{
				tl = Corner(0, 0, background, drawBorder);
				tr = Corner(-5, 0, background, drawBorder);
				br = Corner(-5, -5, background, drawBorder);
				bl = Corner(0, -5, background, drawBorder);
			}

			private static Bitmap Corner(int x, int y, SolidBrush background, bool drawBorder)
			{
				Bitmap b = new Bitmap(5, 5);
				Graphics g = Graphics.FromImage(b);
				g.FillRectangle(background, 0, 0, 5, 5);
				SolidBrush inside = new SolidBrush(TransparentColor);
				g.FillEllipse(inside, x, y, 10, 10);
				inside.Dispose();
				if (drawBorder)
				{
					Pen p = new Pen(Color.Black);
					g.DrawEllipse(p, x, y, 9, 9);
					p.Dispose();
				}
				g.Dispose();
				return b;
			}
		}
		#endregion

		#region Text, culture and feedback
		/// <summary>Window title and product name.</summary>
		public static string Title = "Scientific Calculator";

		/// <summary>Version text from the assembly.</summary>
		public static string ProductVersion()
		{
			Version v = Assembly.GetExecutingAssembly().GetName().Version;
			return "Version " + v.Major + "." + v.Minor + "." + v.Build;
		}

		/// <summary>Decimal separator of the current culture.</summary>
		public static string NumberDecimalSeparator
		{
			get {return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;}
		}

		/// <summary>Negative sign of the current culture.</summary>
		public static string NegativeSign
		{
			get {return CultureInfo.CurrentCulture.NumberFormat.NegativeSign;}
		}

		/// <summary>Field separator of the statistics data file.</summary>
		public static string DataSeperator = "\t";

		/// <summary>Currency unit text for a currency code.</summary>
		public static string FormatCurrencySymbolWithCode(string code)
		{
			return code;
		}

		/// <summary>Sounds a click when the KeyClickSound setting is on.</summary>
		public static void KeyClick()
		{
			if (Settings.KeyClickSound)
				System.Media.SystemSounds.Asterisk.Play();
		}

		private static Stack cursors = new Stack();

		/// <summary>Shows the wait cursor until the matching PopCursor.</summary>
		public static void PushCursor()
		{
			cursors.Push(Cursor.Current);
			Cursor.Current = Cursors.WaitCursor;
		}

		/// <summary>Restores the cursor saved by PushCursor.</summary>
		public static void PopCursor()
		{
			if (cursors.Count > 0)
				Cursor.Current = (Cursor)cursors.Pop();
		}
		#endregion

		#region Registration state
		/// <summary>Set by Registration.ValidateRegistration.</summary>
		public static RegistrationType RegistrationType = RegistrationType.Demo;
		/// <summary>Days left in the evaluation period.</summary>
		public static int EvaluationDaysRemaining = 0;
		/// <summary>Serial number of a registered copy.</summary>
		public static string SerialNumber = "";
		#endregion

		#region Quantities and the stack
		/// <summary>The quantity types by name, built from UnitTables.</summary>
		public static QuantityTypesCollection QuantityTypes = UnitTables.Load();

		/// <summary>The RPN stack, X first.</summary>
		public static ArrayList stackValues = new ArrayList();

		/// <summary>The main display control.</summary>
		public static Control MainDisplay;

		/// <summary>The calculator.</summary>
		public static CalcEngine Engine = new CalcEngine();

		/// <summary>Puts a copy of the value in X, lifting the stack.</summary>
		public static void RecallValue(DimensionalValue value)
		{
			Engine.RecallValue(value);
		}
		#endregion
	}
}
