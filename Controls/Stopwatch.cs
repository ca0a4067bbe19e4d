/*
 * Runs a stopwatch panel that adds up elapsed time across start and stop runs, shows it as hours,
 * minutes and seconds, and records lap totals in a numbered list. Keypad presses drive the state.
 * Start records StartDateTime and begins a 200 ms timer, Stop folds the current run into
 * elapsedTime, Lap appends the running total in seconds, and Reset clears both. While running,
 * each tick recomputes the total from the clock and redraws only the digit fields that changed,
 * using a Graphics held for the run, while OnPaint redraws everything. Convert requests from the
 * lap list go out through ConvertValue, and FormatAndSave writes the laps as numbered lines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Summary description for Stopwatch.
	/// </summary>
	public class Stopwatch : Control
	{
		/// <summary>
		/// Backing delegate for the public ConvertValue event; it is raised only from
		/// lstLaps_ConvertValue.
		/// </summary>
		private event System.EventHandler convertValue;
		private CalcImageKeypad keyPad;
		private DimensionalValueListBox lstLaps;
		private Timer timer;

		/// <summary>
		/// Wall-clock time at which the current run began; it is only meaningful while timer is
		/// non-null.
		/// </summary>
		public DateTime StartDateTime;
		/// <summary>
		/// Total of all finished runs since the last Reset; the run in progress is added on top of
		/// it and is stored here only at Stop.
		/// </summary>
		private TimeSpan elapsedTime;
		/// <summary>
		/// Total computed at the latest tick, so a repaint while running shows what the digits last
		/// showed instead of jumping ahead.
		/// </summary>
		private TimeSpan displayTime;

		/// <summary>
		/// Created on Start, used by every tick, and released by KillTimer.
		/// </summary>
		private Graphics graphics;
		private Rectangle timeRectangle;
		private Rectangle recHr;
		private Rectangle recMin;
		private Rectangle recSec;
		private Rectangle recMS;

		/// <summary>
		/// Values last computed and last drawn; DrawTime compares them so each tick repaints only
		/// the fields whose value changed.
		/// </summary>
		private int hr, min, sec;
		private int lastHr, lastMin, lastSec;

		public event System.EventHandler ConvertValue
		{
			add
			{
				convertValue += value;
			}

			remove
			{
				convertValue -= value;
			}
		}

		/// <summary>
		/// A stopwatch panel: caption bar, keypad at the right under it, the time digits and
		/// the lap list.
		/// </summary>
		public Stopwatch(Rectangle bounds, string caption)
		{
			this.Text = caption;
			this.BackColor = Color.White;
			// The digit boxes are fixed: hours at 20-54, minutes at 62-84 and seconds at 92-114,
			// leaving gaps where OnPaint draws the colons at x 54 and 84.
			this.recHr = new Rectangle(20, 19, 34, 20);
			this.recMin = new Rectangle(62, 19, 22, 20);
			this.recSec = new Rectangle(92, 19, 22, 20);
			this.timeRectangle = new Rectangle(1, 15, bounds.Width - 125, 28);

			this.keyPad = new CalcImageKeypad(this, KeypadIndex.Stopwatch, 15, bounds.Width - 121);
			this.keyPad.KeypadKeyPressed += new ImageKeypadEventHandler(keyPad_KeypadKeyPressed);

			this.lstLaps = new DimensionalValueListBox();
			this.lstLaps.NumberedList = true;
			this.lstLaps.AllowPastes = false;
			this.lstLaps.IntegralHeight = false;
			// The lap list sits 4 px inside each side, under the "Lap Times" label at y 45; for a
			// 236 x 120 panel it is 228 x 57 at (4, 59).
			this.lstLaps.Bounds = new Rectangle(4, 59, bounds.Width - 8, bounds.Height - 63);
			this.lstLaps.ConvertValue += new EventHandler(lstLaps_ConvertValue);
			this.Controls.Add(this.lstLaps);

			// Set last so OnResize lays out the keypad and the lap list.
			this.Bounds = bounds;
		}

		private void keyPad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			App.KeyClick();
			switch (e.Key)
			{
				case KeyCommands.KeyTimerStart:
					// Start while running changes nothing.
					if (timer == null)
					{
						// displayTime is seeded with the accumulated total, so a paint before the
						// first tick shows that total and not an older value.
						StartDateTime = DateTime.Now;
						displayTime = elapsedTime;
						graphics = CreateGraphics();
						timer = new Timer();
						// At 200 ms there are about five ticks a second, so the seconds field
						// changes within a fifth of a second of the clock.
						timer.Interval = 200;
						timer.Tick += new EventHandler(timer_Tick);
						timer.Enabled = true;
					}
					break;
				case KeyCommands.KeyTimerStop:
					if (timer != null)
					{
						// Adding the finished run before KillTimer lets a later Start resume from
						// the total: 10 s, stop, then 5 s more reads 15 s.
						elapsedTime += DateTime.Now - StartDateTime;
						KillTimer();
						// Only the digit area is repainted, and OnPaint then draws elapsedTime
						// with every field forced.
						Invalidate(timeRectangle);
					}
					break;
				case KeyCommands.KeyTimerLap:
					// A lap is the total so far, not the split since the previous lap. With 10 s
					// accumulated and 5.5 s into the current run it records 15.5 s; while stopped
					// it repeats elapsedTime.
					TimeSpan lap = elapsedTime;
					if (timer != null) { lap += DateTime.Now - StartDateTime; }
					lstLaps.Items.Add(new DimensionalValue(lap.TotalSeconds,
						App.QuantityTypes["Time"].UnitDefinitions["s"], false, 0, false));
					lstLaps.Refresh();
					break;
				case KeyCommands.KeyTimerReset:
					// Reset works whether running or stopped, since KillTimer does nothing when no
					// timer exists.
					KillTimer();
					elapsedTime = TimeSpan.Zero;
					lstLaps.Items.Clear();
					lstLaps.Refresh();
					Invalidate(timeRectangle);
					break;
			}
		}


		protected override void OnResize(EventArgs e)
		{
			// Layout waits until the keypad exists. The keypad is pinned 1 px from the right edge,
			// the digit area ends 4 px before it, and the lap list keeps 4 px margins.
			if (keyPad != null) 
			{
				keyPad.Left = Width - keyPad.Width - 1;
				timeRectangle.Width = keyPad.Left - 4;
				lstLaps.Width = Width - 8;
			}
			base.OnResize (e);
		}

		/// <summary>
		/// Releases the timer and the Graphics taken on Start; when no timer exists it leaves
		/// everything as it is.
		/// </summary>
		private void KillTimer()
		{
			if (timer != null)
			{
				timer.Dispose();
				timer = null;
				if (graphics != null) { graphics.Dispose(); }
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// The total is recomputed from the clock on each tick rather than by adding the
			// interval, so late or missed ticks add no error.
			displayTime = elapsedTime + (DateTime.Now - StartDateTime);
			DrawTime(displayTime, graphics, false);
		}

		private void DrawTime(TimeSpan ts, Graphics g, bool forceDraw)
		{
			// Hours include whole days, so the field does not wrap at 24: 1 day 2 h 3 min 4 s
			// draws as 026:03:04.
			hr = ts.Days * 24 + ts.Hours;
			min = ts.Minutes;
			sec = ts.Seconds;

			// forceDraw is needed after a full paint, because OnPaint has cleared the digit boxes
			// even where the values are unchanged.
			if (hr != lastHr || forceDraw) 
			{
				g.FillRectangle(App.Brushes.White, recHr); 
				g.DrawString(hr.ToString("000"), App.Fonts.Bold11, App.Brushes.Black, recHr);
			}
			if (min != lastMin || forceDraw) 
			{
				g.FillRectangle(App.Brushes.White, recMin); 
				g.DrawString(min.ToString("00"), App.Fonts.Bold11, App.Brushes.Black, recMin);
			}
			if (sec != lastSec || forceDraw) 
			{
				g.FillRectangle(App.Brushes.White, recSec); 
				g.DrawString(sec.ToString("00"), App.Fonts.Bold11, App.Brushes.Black, recSec);
			}

			lastHr = hr;
			lastMin = min;
			lastSec = sec;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A caption bar 13 px tall carries the caption in white, and everything below it is
			// filled white.
			e.Graphics.FillRectangle(App.Brushes.CaptionBlue, 1, 1, Width - 2, 13);
			e.Graphics.FillRectangle(App.Brushes.White, 1, 15, Width - 2, Height - 16);

			e.Graphics.DrawString(this.Text, App.Fonts.Regular8, App.Brushes.White, 4, 0);
			
			e.Graphics.DrawString(":", App.Fonts.Bold11, App.Brushes.Black, 54, 19);
			e.Graphics.DrawString(":", App.Fonts.Bold11, App.Brushes.Black, 84, 19);
			e.Graphics.DrawString("Lap Times", App.Fonts.Regular8, App.Brushes.Black, 4, 45);

			// When stopped it shows the accumulated total; when running it shows the value from
			// the last tick.
			if (timer == null) 
			{ 
				DrawTime(elapsedTime, e.Graphics, true);
			}
			else
			{
				DrawTime(displayTime, e.Graphics, true);
			}

			// Fills 1 px beyond the list on every side, so the list, drawn over it as a child
			// control, shows a black border.
			e.Graphics.FillRectangle(App.Brushes.Black, lstLaps.Left - 1, lstLaps.Top - 1, lstLaps.Width + 2, lstLaps.Height + 2);

			base.OnPaint(e);
		}

		protected override void Dispose( bool disposing )
		{
			// The timer is stopped before the keypad and base are disposed, so no tick draws on a
			// disposed control.
			KillTimer();
			keyPad.Dispose();
			base.Dispose(disposing);
		}

		private void lstLaps_ConvertValue(object sender, EventArgs e)
		{
			// Passes the list's sender and arguments on unchanged, and does nothing when there are
			// no subscribers.
			if (convertValue != null) { convertValue(sender, e); }
		}

		/// <summary>
		/// Update the display formats to reflect changes from Display Settings
		/// </summary>
		public void UpdateFormats()
		{
			lstLaps.UpdateFormats();
			lstLaps.Refresh();
		}

		/// <summary>
		/// Format the data and save it to the file sw.
		/// Constructs a list of labeled lines such as
		/// 1: x=2
		/// 2: x=5
		/// 3: x=7
		/// </summary>
		/// <param name="sw"></param>
		public void FormatAndSave(StreamWriter sw)
		{
			// Lines are numbered from 1 with two leading spaces, as "  1: " followed by the lap's
			// cleaned display text; an empty list writes nothing.
			try
			{
				if (lstLaps.Items.Count > 0)
				{
					for (int i = 1; i <= lstLaps.Items.Count; i++)
					{
						// A failure on one lap skips that line and goes on to the next, and the
						// outer catch swallows anything else.
						try
						{
							sw.WriteLine("  " + i.ToString() + ": " 
								+ DrawValue.CleanupDisplayText((DimensionalValue)lstLaps.Items[i-1]));
						}
						catch
						{ }
					}
				}
			}
			catch
			{ }
		}

	} // end class Stopwatch
} // end namespace Valsara.Advantage.Controls
