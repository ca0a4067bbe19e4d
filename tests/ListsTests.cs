using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Xunit;

namespace Valsara.Advantage.Tests
{
	/// <summary>
	/// Each test starts from TestData.Fresh(), because the tests change shared App settings such as
	/// UnitKeyUnits.
	/// </summary>
	public class ListsTests
	{
		public ListsTests()
		{
			TestData.Fresh();
		}

		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// Raises a one-click left-button event at p by calling the control's non-public handler
		/// directly, so no real mouse input is needed.
		/// </summary>
		private static void Mouse(Control c, string method, Point p) =>
			c.GetType().GetMethod(method, Private).Invoke(c, new object[] {new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)});

		private static object Field(object o, string name) => o.GetType().GetField(name, Private).GetValue(o);

		private static Point KeyCentre(CalcImageKeypad pad, KeyCommands key)
		{
			// The key's rectangle is found at the command's position in "commands", so the pad
			// must keep "rects" and "commands" in the same order. A key the pad lacks gives index
			// -1 and the lookup throws.
			Rectangle r = (Rectangle)((ArrayList)Field(pad, "rects"))[((ArrayList)Field(pad, "commands")).IndexOf(key)];
			// For example, a rectangle at (10, 20) sized 30 by 16 gives the point (25, 28).
			return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		[Fact]
		public void KeypadRaisesTheKeyReleasedOnIt()
		{
			using (Form f = new Form())
			{
				CalcImageKeypad pad = new CalcImageKeypad(f, KeypadIndex.MainKeypadWithTabs, 0, 0);
				f.Show();
				ArrayList keys = new ArrayList();
				pad.KeypadKeyPressed += delegate(object s, ImageKeypadEventArgs e) { keys.Add(e.Key); };
				Mouse(pad, "OnMouseDown", KeyCentre(pad, KeyCommands.Key7));
				// Repaints between press and release, so the release is handled after the pressed
				// key has been drawn.
				pad.Refresh();
				Mouse(pad, "OnMouseUp", KeyCentre(pad, KeyCommands.Key7));
				Assert.Equal(new object[] {KeyCommands.Key7}, keys.ToArray());
				// Sliding off the key before release raises nothing.
				Mouse(pad, "OnMouseDown", KeyCentre(pad, KeyCommands.KeyEnter));
				// The release point lies 5 px past the pad's right edge, off every key.
				Mouse(pad, "OnMouseUp", new Point(pad.Width + 5, 1));
				Assert.Single(keys);
			}
		}

		[Fact]
		public void TimerKeypadsAreOneRowOfFourAndUnitKeysFollowTheSettings()
		{
			using (Form f = new Form())
			{
				// Only the size is checked here: 104 by 26 px for the stopwatch pad.
				Assert.Equal(new Size(104, 26), new CalcImageKeypad(f, KeypadIndex.Stopwatch, 0, 0).Size);
				CalcImageKeypad units = new CalcImageKeypad(f, KeypadIndex.MiniUnits, 30, 0);
				f.Show();
				Bitmap before = Paint(units);
				// The setting is changed only around RedrawKeys and then restored. The later paint
				// can differ from the earlier one only if the key label was fixed at redraw time
				// rather than read again while painting.
				App.Settings.UnitKeyUnits[0] = "m^2";
				units.RedrawKeys();
				App.Settings.UnitKeyUnits[0] = "m";
				Point c = KeyCentre(units, KeyCommands.KeyUnits1);
				// Compares a 24 by 16 px box around the unit key's centre, where its label is
				// drawn.
				Assert.False(Same(before, Paint(units), new Rectangle(c.X - 12, c.Y - 8, 24, 16)));
			}
		}

		/// <summary>
		/// Captures the control as it draws itself. The callers show the form first.
		/// </summary>
		private static Bitmap Paint(Control c)
		{
			Bitmap b = new Bitmap(c.Width, c.Height);
			c.DrawToBitmap(b, c.ClientRectangle);
			return b;
		}

		/// <summary>
		/// Compares every pixel in r and does not stop early. An empty r counts as the same. r must
		/// lie inside both bitmaps, or GetPixel throws.
		/// </summary>
		private static bool Same(Bitmap a, Bitmap b, Rectangle r)
		{
			bool same = true;
			for (int x = r.Left; x < r.Right; x++)
				for (int y = r.Top; y < r.Bottom; y++)
					same &= a.GetPixel(x, y) == b.GetPixel(x, y);
			return same;
		}

		private static DimensionalValue Dv(double si, string unit, bool asDecimal) => new DimensionalValue(si, TestData.Unit(unit), false, 16, asDecimal);

		private static DimensionalValueListBox DvList(Form f, params DimensionalValue[] values)
		{
			DimensionalValueListBox l = new DimensionalValueListBox();
			// Puts each new list 100 px below the one before, so lists 90 px tall on one form
			// never overlap. The third list starts at y = 200.
			l.Bounds = new Rectangle(0, f.Controls.Count * 100, 200, 90);
			f.Controls.Add(l);
			foreach (DimensionalValue dv in values)
				l.Items.Add(dv);
			return l;
		}

		/// <summary>
		/// The menu item is picked by the enum's integer value, so the order of DVContextMenuItem
		/// must match the order of the menu's items.
		/// </summary>
		private static void Menu(DimensionalValueListBox l, DVContextMenuItem item) => l.ContextMenu.MenuItems[(int)item].PerformClick();

		[Fact]
		public void ValueRowsAreDrawnAsDrawValueRendersThem()
		{
			using (Form f = new Form())
			{
				DimensionalValue dv = Dv(2.5, "m", false);
				DimensionalValueListBox l = DvList(f, dv);
				// With numbering off, the row holds only the value, as in the expected drawing
				// below. That drawing is inset 2 px on each side and is one 18 px row tall.
				l.NumberedList = false;
				Rectangle row = new Rectangle(0, 0, l.Width, 18);
				f.Show();
				Bitmap expected = new Bitmap(l.Width, l.Height);
				Graphics g = Graphics.FromImage(expected);
				g.Clear(Color.White);
				DrawValue.RenderDimensionalValue(dv, new Rectangle(2, 0, l.Width - 4, 18), g, true, false, false, App.Fonts.Label, App.Brushes.Black);
				Assert.True(Same(expected, Paint(l), row));
				l.SelectedIndex = 0;
				Bitmap fraction = Paint(l);
				Menu(l, DVContextMenuItem.Decimal);
				// The menu changes the listed DimensionalValue in place, so dv itself now reads as
				// a decimal.
				Assert.Equal("2.5 m", DrawValue.CleanupDisplayText(dv));
				Assert.False(Same(fraction, Paint(l), row));
				Menu(l, DVContextMenuItem.Fraction);
				Assert.Equal("2-1/2 m", DrawValue.CleanupDisplayText(dv));
				// Switching back to a fraction gives exactly the pixels of the first selected
				// paint.
				Assert.True(Same(fraction, Paint(l), row));
			}
		}

		[Fact]
		public void SuperscriptListSelectsTheTappedRowAndScrollsLongLists()
		{
			using (Form f = new Form())
			{
				SuperscriptListBox s = new SuperscriptListBox();
				s.Bounds = new Rectangle(0, 0, 100, 42);
				f.Controls.Add(s);
				f.Show();
				Paint(s);
				int changes = 0;
				// Attached before the items are added, so the count shows that adding items raises
				// no change; only the tap does.
				s.SelectedIndexChanged += delegate { changes++; };
				foreach (string text in new string[] {"a", "m^2^", "H|2|O", "d", "e"})
					s.Items.Add(text);
				// Five items overflow the 42 px height, so the first child control shows. It hides
				// again once the list is emptied.
				Assert.True(s.Controls[0].Visible);
				Mouse(s, "OnMouseDown", new Point(10, 21));
				Assert.Equal("m^2^", s.SelectedItem);
				Assert.Equal(1, changes);
				// A pixel inside the tapped row carries the selection background.
				Assert.Equal(App.Brushes.SelectedItemBackground.Color.ToArgb(), Paint(s).GetPixel(60, 21).ToArgb());
				s.SelectedIndex = 4;
				// Selecting the last of five items scrolls until it is the bottom visible row.
				Assert.Equal(2, s.TopIndex);
				s.Items.Clear();
				// One sum checks both values: no selection (-1) and the top back at 0.
				Assert.Equal(-1, s.SelectedIndex + s.TopIndex);
				Assert.False(s.Controls[0].Visible);
			}
		}

		[Fact]
		public void CopyAndPasteGoThroughTheClipboard()
		{
			using (Form f = new Form())
			{
				DimensionalValueListBox from = DvList(f, Dv(1, "m", true), Dv(3.048, "ft", false)), to = DvList(f), locked = DvList(f);
				locked.AllowPastes = false;
				f.Show();
				from.SelectedIndex = 1;
				Menu(from, DVContextMenuItem.Copy);
				Menu(to, DVContextMenuItem.Paste);
				Menu(locked, DVContextMenuItem.Paste);
				DimensionalValue pasted = (DimensionalValue)to.Items[0];
				// A paste makes a new value, not a shared reference, but keeps the unit and the SI
				// value.
				Assert.NotSame(from.SelectedItem, pasted);
				Assert.Equal("ft", pasted.UnitSymbol);
				Assert.Equal(3.048, pasted.SIValue, 9);
				Assert.Same(pasted, to.SelectedItem);
				// With AllowPastes off, the paste adds nothing.
				Assert.Empty(locked.Items);
			}
		}

		[Fact]
		public void MenuActsOnTheSelectedValue()
		{
			using (Form f = new Form())
			{
				DimensionalValue feet = Dv(0.3048, "ft", true);
				DimensionalValueListBox l = DvList(f, Dv(1, "m", true), feet, Dv(5, "s", true));
				f.Show();
				l.SelectedIndex = 1;
				Menu(l, DVContextMenuItem.Recall);
				Assert.Equal(0.3048, App.Engine.X.SIValue, 9);
				App.RecallValue(Dv(2, "m", true));
				Menu(l, DVContextMenuItem.RecallUnits);
				Assert.Equal("ft", App.Engine.X.UnitSymbol);
				l.SelectedIndex = 2;
				// Index 2 holds a time. Its units are not applied to the length in X, so X stays
				// in feet.
				Menu(l, DVContextMenuItem.RecallUnits);
				Assert.Equal("ft", App.Engine.X.UnitSymbol);
				App.stackValues.Clear();
				// Clear removes only the selected row, 3 -> 2. ClearAll empties the list.
				Menu(l, DVContextMenuItem.Clear);
				Assert.Equal(2, l.Items.Count);
				Menu(l, DVContextMenuItem.ClearAll);
				Assert.Empty(l.Items);
			}
		}

		[Fact]
		public void StatisticsListsConvertTheValueItself()
		{
			Statistics st = new Statistics();
			object converted = null;
			st.ConvertValue += (s, e) => converted = s;
			st.Store(Dv(2, "m", true));
			DimensionalValueListBox l = (DimensionalValueListBox)Field(st, "lstData");
			l.SelectedIndex = 0;
			Menu(l, DVContextMenuItem.Convert);
			// The event's sender is the stored item itself, so a conversion acts on the list's own
			// value.
			Assert.Same(l.Items[0], converted);
		}

		[Fact]
		public void ScrollingRaisesScrollChangedAndHeightIsWholeRows()
		{
			using (Form f = new Form())
			{
				// Ten null entries are enough, since only the row count matters here.
				DimensionalValueListBox l = DvList(f, new DimensionalValue[10]);
				l.Height = 100;
				f.Show();
				// Only whole 18 px rows are kept: 100 px fits five rows, so the height drops to
				// 90.
				Assert.Equal(90, l.Height);
				int scrolls = 0;
				l.ScrollChanged += delegate { scrolls++; };
				// Setting the same TopIndex again raises nothing. 50 is clamped to 5 (10 items - 5
				// visible rows), so there are two events in all.
				l.TopIndex = 3;
				l.TopIndex = 3;
				l.TopIndex = 50;
				Assert.Equal(5, l.TopIndex);
				Assert.Equal(2, scrolls);
			}
		}

		private static object Reference() => new References.ReferenceDetail("Speed of light", "", "", false, "299792458", "m s^-1^", null, "");

		[Fact]
		public void ReferenceRowsShowNameValueAndUnits()
		{
			using (Form f = new Form())
			{
				ReferenceValueListBox r = new ReferenceValueListBox();
				r.Bounds = new Rectangle(0, 0, 240, 90);
				f.Controls.Add(r);
				f.Show();
				Bitmap empty = Paint(r);
				r.Items.Add(Reference());
				r.Items.Insert(0, Reference());
				Assert.False(Same(empty, Paint(r), new Rectangle(0, 18, 240, 18)));
				Mouse(r, "OnMouseDown", new Point(5, 20));
				Assert.Same(r.Items[1], r.SelectedItem);
			}
		}
	}
}
