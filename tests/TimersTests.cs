/*
 * Tests the Timers control's stopwatches and countdown timers by hosting it in a shown form and
 * driving each panel's keypad with simulated key presses. Time passes through Wait, which pumps
 * messages so the timers can tick. Results are read from FormatAndSave output or from the
 * countdown's Remaining and caption.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Valsara.Advantage;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class TimersTests : IDisposable
	{
		private readonly Form form;
		private readonly Timers timers;

		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets fresh settings, an empty
		/// stack and its own form.
		/// </summary>
		public TimersTests()
		{
			TestData.Fresh();
			// With milliseconds off, lap times print as whole seconds, which lets the expected
			// text ignore timing jitter.
			App.Settings.DisplayMillisecondsOnTimeValues = false;
			App.stackValues.Clear();
			form = new Form { ClientSize = new Size(240, 260) };
			timers = new Timers { Bounds = new Rectangle(0, 0, 240, 260) };
			form.Controls.Add(timers);
			form.Show();
			Wait(50);
		}

		public void Dispose()
		{
			form.Dispose();
		}

		private static void Wait(int ms, Func<bool> until = null)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			// Stops at the time limit or as soon as until returns true. DoEvents runs pending
			// messages, timer ticks included, on this thread.
			while (clock.ElapsedMilliseconds < ms && (until == null || !until()))
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		private T[] Panels<T>() => timers.Controls.OfType<T>().ToArray();

		private static void Press(Control panel, params KeyCommands[] keys)
		{
			// Single fails the test if a panel holds no keypad or more than one.
			CalcImageKeypad keypad = panel.Controls.OfType<CalcImageKeypad>().Single();
			foreach (KeyCommands key in keys)
				TestData.Press(keypad, key);
		}

		private string Saved()
		{
			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter(ms);
			timers.FormatAndSave(sw);
			sw.Flush();
			// Carriage returns are stripped so expected strings can use \n alone.
			return System.Text.Encoding.UTF8.GetString(ms.ToArray()).Replace("\r", "");
		}

		[Fact]
		public void StopwatchTimesLapsAndResets()
		{
			Stopwatch sw = Panels<Stopwatch>()[0];
			Press(sw, KeyCommands.KeyTimerStart);
			Wait(1100);
			// Stop banks the time; a second Stop and a wait change nothing.
			Press(sw, KeyCommands.KeyTimerStop, KeyCommands.KeyTimerLap);
			Wait(300);
			Press(sw, KeyCommands.KeyTimerStop, KeyCommands.KeyTimerLap);
			// Start again adds to the banked time; Start while running does not restart it.
			Press(sw, KeyCommands.KeyTimerStart);
			Wait(1100);
			Press(sw, KeyCommands.KeyTimerStart, KeyCommands.KeyTimerLap);
			// Lap 3 is 1.1 s + 1.1 s = 2.2 s, shown as 0:00:02. The second stopwatch was never
			// used, so it lists no laps.
			Assert.Equal("Stop Watch 1 Laps:\n  1: 0:00:01 s\n  2: 0:00:01 s\n  3: 0:00:02 s\n"
				+ "Stop Watch 2 Laps:\n", Saved());

			// Reset stops, clears the laps and the time.
			Press(sw, KeyCommands.KeyTimerReset);
			Wait(300);
			Press(sw, KeyCommands.KeyTimerLap);
			Assert.Equal("Stop Watch 1 Laps:\n  1: 0:00:00 s\nStop Watch 2 Laps:\n", Saved());
		}

		[Fact]
		public void CountdownSetsFromXCountsDownAndAlertsAtZero()
		{
			CalcImageTabs tabs = Panels<CalcImageTabs>().Single();
			Stopwatch[] watches = Panels<Stopwatch>();
			CountdownTimer[] countdowns = Panels<CountdownTimer>();
			// OnMouseDown is protected, so reflection is used to simulate a tap on the tab strip.
			MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);

			// The second tab of the strip shows the countdown timers.
			mouseDown.Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 66 + 10, 5, 0) });
			Assert.True(countdowns.All(c => c.Visible) && watches.All(w => !w.Visible));

			CountdownTimer cd = countdowns[0];
			// The caption is kept so the alert text and its clearing can be checked against it.
			string caption = cd.Text;
			// A plain number counts as seconds, a length is ignored, a time gives its seconds.
			App.RecallValue(new DimensionalValue(5, TestData.Unit("DEC"), false, 0, true));
			Press(cd, KeyCommands.KeyTimerSet);
			Assert.Equal(TimeSpan.FromSeconds(5), cd.Remaining);
			App.RecallValue(new DimensionalValue(7, TestData.Unit("m"), false, 0, true));
			Press(cd, KeyCommands.KeyTimerSet);
			Assert.Equal(TimeSpan.FromSeconds(5), cd.Remaining);
			App.RecallValue(new DimensionalValue(2, TestData.Unit("s"), false, 0, false));
			Press(cd, KeyCommands.KeyTimerSet);
			Assert.Equal(TimeSpan.FromSeconds(2), cd.Remaining);

			// Stop holds the remaining time; Reset returns to the set time.
			Press(cd, KeyCommands.KeyTimerStart);
			Wait(300);
			Press(cd, KeyCommands.KeyTimerStop);
			TimeSpan held = cd.Remaining;
			// From 2 s, about 0.3 s of running leaves about 1.7 s; the range allows for timer
			// slack.
			Assert.InRange(held.TotalSeconds, 1.3, 1.9);
			Wait(200);
			Assert.Equal(held, cd.Remaining);
			Press(cd, KeyCommands.KeyTimerReset);
			Assert.Equal(TimeSpan.FromSeconds(2), cd.Remaining);

			// At zero it stops and the caption says so; Reset clears the alert.
			Press(cd, KeyCommands.KeyTimerStart);
			// Waits at most 4 s but returns early once the caption changes.
			Wait(4000, () => cd.Text != caption);
			Assert.Equal(caption + " - Time is up", cd.Text);
			Assert.Equal(TimeSpan.Zero, cd.Remaining);
			Press(cd, KeyCommands.KeyTimerReset);
			Assert.Equal(caption, cd.Text);

			// x = 10 falls in the first tab, bringing the stopwatches back.
			mouseDown.Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0) });
			Assert.True(watches.All(w => w.Visible) && countdowns.All(c => !c.Visible));
		}
	}
}
