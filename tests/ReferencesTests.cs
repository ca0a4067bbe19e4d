/*
 * Tests the References control hosted alone on a 240×250 form. It is driven by reflected mouse
 * events at fixed coordinates, and its private lists and group boxes are read by reflection.
 * Recalls are checked in two places: App.Engine.X must hold the item's value in its own unit, and
 * the recent list keeps at most 20 entries, newest first. Further tests cover group filtering of
 * constants and elements, periodic table hit-testing, the details dialog and FormatAndSave output.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Forms;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class ReferencesTests : IDisposable
	{
		private readonly Form form = new Form { ClientSize = new Size(240, 250) };
		private readonly References refs;

		public ReferencesTests()
		{
			TestData.Fresh();
			App.stackValues.Clear();
			refs = new References { Bounds = new Rectangle(0, 0, 240, 250) };
			form.Controls.Add(refs);
			form.Show();
		}

		public void Dispose() => form.Dispose();

		private T Get<T>(string field) =>
			(T)typeof(References).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(refs);

		/// <summary>
		/// Simulates a left click by calling the protected OnMouseDown and OnMouseUp directly,
		/// bypassing the message queue.
		/// </summary>
		private static void Tap(Control c, int x, int y)
		{
			var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
			foreach (string m in new[] { "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
		}

		/// <summary>
		/// Tabs are 70 px wide, so x = tab*70+35 at y 9 hits the middle of tab 0, 1 or 2 (x 35,
		/// 105, 175). Tab 1 filters by constant group and the others by element group; a negative
		/// group leaves the filter alone.
		/// </summary>
		private ReferenceValueListBox Show(int tab, string list, int group)
		{
			Tap(Get<CalcImageTabs>("tabs"), tab * 70 + 35, 9);
			if (group >= 0)
				Get<SuperscriptListBox>(tab == 1 ? "cboConstantGroups" : "cboElementGroups").SelectedIndex = group;
			return Get<ReferenceValueListBox>(list);
		}

		/// <summary>
		/// Compares by ratio within one part in 10^12, so values such as 6.626e-34 are held to the
		/// same relative accuracy as large ones; surrounding square brackets are stripped before
		/// parsing. The unit must be the exact definition object that the lookup returns.
		/// </summary>
		private static void AssertX(string value, string units)
		{
			double expected = double.Parse(value.Trim('[', ']'));
			Assert.InRange(App.Engine.X.Value / expected, 1 - 1e-12, 1 + 1e-12);
			Assert.Same(DimensionalMath.GetUnitDefinition(units), App.Engine.X.UnitDefinition);
		}

		/// <summary>
		/// Position of the first item with that name, or -1.
		/// </summary>
		private static int IndexOf(ReferenceValueListBox list, string name) =>
			list.Items.Cast<References.IReferenceItem>().ToList().FindIndex(i => i.GetName() == name);

		[Fact]
		public void RecallPutsTheConstantInXAndKeepsTwentyRecent()
		{
			var list = Show(1, "lstConstants", (int)ConstantGroups.Universal);
			var recent = Get<ReferenceValueListBox>("lstRecent");
			list.SelectedIndex = IndexOf(list, "speed of light in vacuum");
			// Tapping Recall adds the selection to the recent list; recalling the same constant
			// again keeps the list at one entry.
			Tap(refs, 210, 25); // the Recall button
			Assert.Single(Get<ReferenceValueListBox>("lstRecent").Items);
			refs.Recall();
			Assert.Equal("m/s", App.Engine.X.UnitSymbol);
			AssertX("299792458", "m/s");
			Assert.Single(recent.Items);

			Show(1, "lstConstants", (int)ConstantGroups.All);
			// Twenty-five recalls overflow the 20-entry list: the oldest five drop off and the
			// last one, index 24, is first.
			for (int i = 0; i < 25; i++)
			{
				list.SelectedIndex = i;
				refs.Recall();
			}
			Assert.Equal(20, recent.Items.Count);
			Assert.Same(list.Items[24], recent.Items[0]);

			// Recalling from the recent tab neither adds nor reorders.
			Show(2, "lstRecent", -1).SelectedIndex = 5;
			Tap(refs, 60, 25); // its blank dropdown opens no group list
			Assert.False(Get<SuperscriptListBox>("cboElementGroups").Visible);
			var item = (References.IReferenceItem)recent.Items[5];
			refs.Recall();
			Assert.Same(item, recent.Items[5]);
			Assert.Equal(20, recent.Items.Count);
			AssertX(item.GetValue(), item.GetUnits());
		}

		[Fact]
		public void EveryGroupListsItsItemsAndEachRecallsInItsUnits()
		{
			// Every group, the first item of the full list left aside, must show exactly the items
			// of that group in the same order.
			var all = new Constants().Items.Skip(1).ToArray();
			foreach (ConstantGroups g in Enum.GetValues(typeof(ConstantGroups)))
			{
				var list = Show(1, "lstConstants", (int)g);
				var shown = list.Items.Cast<Constants.Constant>().ToArray();
				Assert.Equal(all.Where(c => g == ConstantGroups.All || c.Group == g).Select(c => c.GetName()), shown.Select(c => c.GetName()));
				Assert.True(shown.Length >= 2, g.ToString());
				foreach (var c in shown)
				{
					refs.Recall(c, false);
					AssertX(c.GetValue(), c.GetUnits());
				}
			}

			var numeric = Show(0, "lstElements", (int)ElementGroups.AllNumeric).Items.Cast<Elements.Element>();
			// The numeric view runs 1 to 118 in order, and the alphabetic view sorts symbols by
			// ordinal comparison.
			Assert.Equal(Enumerable.Range(1, 118), numeric.Select(e => (int)e.AtomicNumber));
			var alpha = Show(0, "lstElements", (int)ElementGroups.AllAlpha).Items.Cast<Elements.Element>().Select(e => e.Symbol).ToArray();
			Assert.Equal(118, alpha.Length);
			Assert.Equal(alpha.OrderBy(s => s, StringComparer.Ordinal), alpha);

			int total = 0;
			// Each group from AlkaliMetals to Other shows only its own elements, and together they
			// add up to all 118.
			for (var g = ElementGroups.AlkaliMetals; g <= ElementGroups.Other; g++)
			{
				var shown = Show(0, "lstElements", (int)g).Items.Cast<Elements.Element>().ToArray();
				Assert.All(shown, e => Assert.Equal(g, e.ElementGroup));
				total += shown.Length;
				if (g == ElementGroups.AlkaliMetals)
					Assert.Equal("Cs Fr K Li Na Rb", string.Join(" ", shown.Select(e => e.Symbol)));
				if (g == ElementGroups.NobleGases)
					Assert.Equal("Ar He Kr Ne Og Rn Xe", string.Join(" ", shown.Select(e => e.Symbol)));
				if (g == ElementGroups.LanthanideSeries || g == ElementGroups.ActinideSeries)
					Assert.Equal(15, shown.Length);
			}
			Assert.Equal(118, total);
		}

		[Fact]
		public void PeriodicTableTapSelectsAndRecallsTheAtomicMass()
		{
			Show(0, "lstElements", (int)ElementGroups.PeriodicTable);
			var table = Get<PeriodicTable>("periodicTable");
			Assert.True(table.Visible);
			Assert.Equal("H", table.SelectedElement.Symbol);
			// Each tap hits the centre of the element's cell; the recall gives its atomic mass in
			// g/mol.
			foreach (var (z, symbol, mass) in new[] { (26, "Fe", "55.845"), (43, "Tc", "98"), (71, "Lu", "174.97"), (118, "Og", "294") })
			{
				Rectangle cell = table.GetCellBounds(z);
				Tap(table, cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
				Assert.Equal(symbol, table.SelectedElement.Symbol);
				refs.Recall();
				AssertX(mass, "g/mol");
			}
			Assert.Equal("g/mol", App.Engine.X.UnitSymbol);
		}

		[Fact]
		public void DetailsDialogRecallsItsValue()
		{
			var list = Show(1, "lstConstants", (int)ConstantGroups.Universal);
			list.SelectedIndex = IndexOf(list, "Planck constant");
			int rows = 0;
			// The Details tap shows a modal dialog and returns only once it closes. So this timer
			// finds the dialog, presses its first int-tagged recall button, counts those buttons
			// and closes the dialog if the click did not.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.OfType<frmReferenceDetails>().FirstOrDefault();
				if (dialog == null)
					return;
				timer.Stop();
				var recall = dialog.Controls.OfType<Button>().Where(b => b.Tag is int).ToArray();
				rows = recall.Length;
				recall[0].PerformClick();
				if (dialog.Visible)
					dialog.Close();
			};
			timer.Start();
			Tap(refs, 160, 25); // the Details button
			timer.Dispose();

			// Planck constant has a single value row, and its recall also puts it first in the
			// recent list.
			Assert.Equal(1, rows);
			AssertX("6.62607015e-34", "J s");
			var recent = Get<ReferenceValueListBox>("lstRecent");
			Assert.Equal("Planck constant", ((References.IReferenceItem)recent.Items[0]).GetName());
		}

		[Fact]
		public void FormatAndSaveWritesTheRecentItems()
		{
			var list = Show(1, "lstConstants", (int)ConstantGroups.Universal);
			// With true both recalls land in the recent list, so the saved text has Planck
			// constant first, numbered from 1.
			refs.Recall((References.IReferenceItem)list.Items[IndexOf(list, "speed of light in vacuum")], true);
			refs.Recall((References.IReferenceItem)list.Items[IndexOf(list, "Planck constant")], true);
			string path = Path.GetTempFileName();
			using (var sw = new StreamWriter(path))
				refs.FormatAndSave(sw);
			Assert.Equal(new[] { "Recent:", "  1: Planck constant - 6.62607015e-34 J s", "  2: speed of light in vacuum - 299792458 m/s" },
				File.ReadAllLines(path));
			File.Delete(path);
		}
	}
}
