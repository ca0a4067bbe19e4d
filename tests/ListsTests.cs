using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class ListsTests
	{
		public ListsTests()
		{
			TestData.Fresh();
		}

		private static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
		}

		private static void Mouse(Control c, string method, Point p)
		{
			Call(c, method, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
		}

		private static Point KeyCentre(CalcImageKeypad pad, KeyCommands key)
		{
			FieldInfo fc = typeof(CalcImageKeypad).GetField("commands", BindingFlags.NonPublic | BindingFlags.Instance);
			FieldInfo fr = typeof(CalcImageKeypad).GetField("rects", BindingFlags.NonPublic | BindingFlags.Instance);
			int i = ((ArrayList)fc.GetValue(pad)).IndexOf(key);
			Rectangle r = (Rectangle)((ArrayList)fr.GetValue(pad))[i];
			return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		[Fact]
		public void KeypadRaisesTheKeyReleasedOnIt()
		{
			using (Form f = new Form())
			{
				CalcImageKeypad pad = new CalcImageKeypad(f, KeypadIndex.MainKeypadWithTabs, 0, 0);
				f.Show();
				Assert.True(pad.Width <= 240);
				ArrayList keys = new ArrayList();
				pad.KeypadKeyPressed += delegate(object s, ImageKeypadEventArgs e) { keys.Add(e.Key); };
				Mouse(pad, "OnMouseDown", KeyCentre(pad, KeyCommands.Key7));
				pad.Refresh();
				Mouse(pad, "OnMouseUp", KeyCentre(pad, KeyCommands.Key7));
				Assert.Equal(new object[] {KeyCommands.Key7}, keys.ToArray());
				// Sliding off the key, or off every key, before release raises nothing.
				Mouse(pad, "OnMouseDown", KeyCentre(pad, KeyCommands.KeyEnter));
				Mouse(pad, "OnMouseUp", KeyCentre(pad, KeyCommands.KeyAdd));
				Mouse(pad, "OnMouseDown", KeyCentre(pad, KeyCommands.KeyAdd));
				Mouse(pad, "OnMouseUp", new Point(pad.Width + 5, 1));
				Assert.Single(keys);
			}
		}

		[Fact]
		public void TimerKeypadsAreOneRowOfFourAndUnitKeysFollowTheSettings()
		{
			using (Form f = new Form())
			{
				CalcImageKeypad watch = new CalcImageKeypad(f, KeypadIndex.Stopwatch, 0, 0);
				Assert.Equal(new Size(120, 26), watch.Size);
				CalcImageKeypad units = new CalcImageKeypad(f, KeypadIndex.MiniUnits, 30, 0);
				f.Show();
				Bitmap before = new Bitmap(units.Width, units.Height);
				units.DrawToBitmap(before, new Rectangle(Point.Empty, units.Size));
				App.Settings.UnitKeyUnits[0] = "m^2";
				units.RedrawKeys();
				Bitmap after = new Bitmap(units.Width, units.Height);
				units.DrawToBitmap(after, new Rectangle(Point.Empty, units.Size));
				Point c = KeyCentre(units, KeyCommands.KeyUnits1);
				bool changed = false;
				for (int x = c.X - 12; x < c.X + 12; x++)
					for (int y = c.Y - 8; y < c.Y + 8; y++)
						changed |= before.GetPixel(x, y) != after.GetPixel(x, y);
				Assert.True(changed);
				App.Settings.UnitKeyUnits[0] = "m";
			}
		}
	}
}
