/*
 * Tests the Statistics control on a form of its own. Values go in through Store, results are read
 * from the text report that FormatAndSave writes, and a timer answers the question dialogs by
 * clicking like a user. Clears are set to need confirmation, and App.MainDisplay gets a bare
 * control first. Cases cover the computed figures, units that clash with the stored data,
 * clearing, and saving then reading back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Forms;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class StatisticsTests : IDisposable
	{
		private readonly Form form = new Form();
		private readonly Statistics stats = new Statistics();
		/// <summary>
		/// The current answering timer, kept so a new Answer call or Dispose can stop one still
		/// waiting.
		/// </summary>
		private Timer answering;

		public StatisticsTests()
		{
			TestData.Fresh();
			App.Settings.ConfirmClears = true;
			App.MainDisplay = new Control();
			stats.Bounds = new System.Drawing.Rectangle(0, 0, 240, 300);
			form.Controls.Add(stats);
			form.Show();
		}

		public void Dispose()
		{
			answering?.Stop();
			form.Dispose();
		}

		private static DimensionalValue V(double si, string unit)
		{
			return new DimensionalValue(si, TestData.Unit(unit), true, 0, true);
		}

		private void Store(params double[] metres)
		{
			foreach (double m in metres)
				stats.Store(V(m, "m"));
		}

		private static string Report(Statistics s)
		{
			// The writer is flushed before the bytes are read, and carriage returns are dropped so
			// lines split on \n alone.
			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter(ms);
			s.FormatAndSave(sw);
			sw.Flush();
			return System.Text.Encoding.UTF8.GetString(ms.ToArray()).Replace("\r", "");
		}

		private string Line(string label)
		{
			// The line whose label is followed by a colon and two spaces, or null when the report
			// has none.
			return Report(stats).Split('\n').FirstOrDefault(l => l.StartsWith(label + ":  "));
		}

		/// <summary>
		/// Answers the question dialogs in turn like a user: a button text, or a unit symbol to
		/// pick before OK. Returns the captions of the dialogs answered.
		/// </summary>
		private List<string> Answer(params string[] choices)
		{
			List<string> captions = new List<string>();
			Queue<string> todo = new Queue<string>(choices);
			// Dialogs already answered are skipped, so one still visible while closing is not
			// answered twice.
			HashSet<Form> done = new HashSet<Form>();
			answering?.Stop();
			Timer t = answering = new Timer { Interval = 30 };
			t.Tick += (s, e) =>
			{
				Form f = Application.OpenForms.OfType<frmQuestion>().FirstOrDefault(q => q.Visible && !done.Contains(q));
				if (f == null || todo.Count == 0) return;
				done.Add(f);
				captions.Add(f.Text);
				string choice = todo.Dequeue();
				ListBox units = f.Controls.OfType<ListBox>().FirstOrDefault();
				// A choice that is an item in the dialog's list is selected and then confirmed
				// with OK.
				if (units != null && units.Items.Contains(choice))
				{
					units.SelectedItem = choice;
					choice = "OK";
				}
				f.Controls.OfType<Button>().First(b => b.Text == choice).PerformClick();
				if (todo.Count == 0) t.Stop();
			};
			t.Start();
			return captions;
		}

		[Fact]
		public void StoredLengthsGiveTheirStatisticsAndReport()
		{
			Store(2, 4, 6);
			// Values 2, 4, 6 m: squared deviations from 4 add to 8, giving variance 8/2 = 4 and
			// deviation 2; divided by 3 instead, 2.6667.
			string[] expected = {
				"Number of values:  3 DEC", "Min:  2 m", "Max:  6 m", "Range:  4 m", "Sum:  12 m", "Mean:  4 m",
				"Median:  4 m", "Sum of Sqr Devs:  8 m^2", "Variance:  4 m^2", "Standard Deviation:  2 m",
				"Population Variance:  2.6667 m^2", "Data:", "  1: 2 m", "  3: 6 m" };
			string report = Report(stats);
			foreach (string line in expected)
				Assert.Contains(line + "\n", report);
		}

		[Fact]
		public void ZeroMakesTheGeometricMeanZeroAndARepeatIsTheMode()
		{
			// With 0 and 4 the geometric mean is 0 and the median is the midpoint, 2; a mode
			// appears only once a value repeats.
			Store(0, 4);
			Assert.Equal("Geometric Mean:  0 m", Line("Geometric Mean"));
			Assert.Equal("Mode:  ", Line("Mode")); // no repeat: no mode
			Assert.Equal("Median:  2 m", Line("Median"));
			Store(4);
			Assert.Equal("Mode:  4 m", Line("Mode"));
		}

		[Theory]
		[InlineData("Clear Current List and Add", null, "1 DEC", "5 kg", "5 kg")]
		[InlineData("Change Current Value Units", "cm", "3 DEC", "5 m", "500 cm")]
		[InlineData("Change Current Value Units", "Cancel", "2 DEC", "4 m", "5 kg")]
		[InlineData("Cancel", null, "2 DEC", "4 m", "5 kg")]
		public void MassAfterLengthsAsksWhatToDo(string choice, string unitChoice, string count, string max, string massShown)
		{
			Store(2, 4);
			DimensionalValue mass = V(5, "kg");
			// The first dialog is the store error; choosing to change units opens a second,
			// Invalid Units dialog.
			List<string> asked = unitChoice == null ? Answer(choice) : Answer(choice, unitChoice);
			stats.Store(mass);
			Assert.Equal(unitChoice == null ? new[] {"Statistics Store Error"} : new[] {"Statistics Store Error", "Invalid Units"}, asked);
			Assert.Equal("Number of values:  " + count, Line("Number of values"));
			Assert.Equal("Max:  " + max, Line("Max"));
			// Only the cm choice changes the mass: its SI amount 5 reads as 5 m, which is also the
			// new Max. Clearing first leaves just the mass, and either Cancel stores nothing.
			Assert.Equal(massShown, DrawValue.CleanupDisplayText(mass));
		}

		[Fact]
		public void ClearAsksWhenConfirmingAndOtherwiseClears()
		{
			Store(2, 4, 6);
			List<string> asked = Answer("Cancel");
			stats.Clear();
			Assert.Equal(new[] {"Confirm Statistics Clear"}, asked);
			Assert.Equal("Number of values:  3 DEC", Line("Number of values"));
			((DimensionalValueListBox)typeof(Statistics).GetField("lstData", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(stats)).SelectedIndex = 0; // the user picks the first row
			// With row 0 (2 m) selected, Clear Selected Item removes only that row, so Min becomes
			// 4 m.
			Answer("Clear Selected Item");
			stats.Clear();
			Assert.Equal("Min:  4 m", Line("Min"));
			Answer("Clear All");
			stats.Clear();
			Assert.Equal("", Report(stats));
			Store(2);
			// Without confirmation Clear asks nothing and empties the data at once.
			App.Settings.ConfirmClears = false;
			asked = Answer("Cancel");
			stats.Clear();
			Assert.Empty(asked);
			Assert.Equal("", Report(stats));
		}

		[Fact]
		public void SavedDataReadsBackTheSameValues()
		{
			stats.Store(V(2, "m"));
			// 4.5·0.3048 SI is 4.5 ft; the reload must keep both the amount and the unit.
			stats.Store(V(4.5 * 0.3048, "ft"));
			string path = App.DataPath("statistics.txt");
			stats.SaveData(path);
			Statistics read = new Statistics();
			form.Controls.Add(read);
			read.ReadData(path);
			Assert.Contains("  2: 4.5 ft\n", Report(read));
			Assert.Equal(Report(stats), Report(read));
		}
	}
}
