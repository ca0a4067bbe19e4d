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
		/// Backing delegate for ConvertValue; raised by lstLaps_ConvertValue with the lap list's
		/// sender passed through unchanged.
		/// </summary>
		private event System.EventHandler dg;
		private CalcImageKeypad keyPad;
		private DimensionalValueListBox lstLaps;
		private Timer timer;

		public DateTime StartDateTime;
		private TimeSpan elapsedTime;
		private TimeSpan displayTime;

		private Graphics graphics;
		private Rectangle timeRectangle;
		private Rectangle recHr;
		private Rectangle recMin;
		private Rectangle recSec;
		private Rectangle recMS;

		private int hr, min, sec;
		private int lastHr, lastMin, lastSec;

		public event System.EventHandler ConvertValue
		{
			add
			{
				dg += (System.EventHandler) value;
			}

			remove
			{
				dg -= (System.EventHandler) value;
			}
		}


		/// <summary>
		/// keyPad is null until the control is built, so resizes before then only reach the base
		/// class.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (keyPad != null) 
			{
				// Keeps the keypad pinned one pixel in from the right edge; the time area and lap
				// list then take the remaining width.
				keyPad.Left = Width - keyPad.Width - 1;
				timeRectangle.Width = keyPad.Left - 4;
				lstLaps.Width = Width - 8;
			}
			base.OnResize (e);
		}

		/// <summary>
		/// Disposes the tick timer and the Graphics it draws with; a null timer means the stopwatch
		/// is stopped and paints elapsedTime alone.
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
			// Time shown while running is the banked elapsedTime plus the span since
			// StartDateTime, e.g. 90 s banked plus 30 s now shows 000:02:00.
			displayTime = elapsedTime + (DateTime.Now - StartDateTime);
			DrawTime(displayTime, graphics, false);
		}

		/// <summary>
		/// Redraws only the fields whose value changed since the last call, unless forceDraw is
		/// set, to limit flicker on each tick.
		/// </summary>
		private void DrawTime(TimeSpan ts, Graphics g, bool forceDraw)
		{
			// Hours include whole days, so 1 day 2 hours shows as 026; the "000" format widens
			// past 999 hours.
			hr = ts.Days * 24 + ts.Hours;
			min = ts.Minutes;
			sec = ts.Seconds;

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
			e.Graphics.FillRectangle(App.Brushes.CaptionBlue, 1, 1, Width - 2, 13);
			e.Graphics.FillRectangle(App.Brushes.White, 1, 15, Width - 2, Height - 16);

			e.Graphics.DrawString(this.Text, App.Fonts.Regular8, App.Brushes.White, 4, 0);
			
			e.Graphics.DrawString(":", App.Fonts.Bold11, App.Brushes.Black, 54, 19);
			e.Graphics.DrawString(":", App.Fonts.Bold11, App.Brushes.Black, 84, 19);
			e.Graphics.DrawString("Lap Times", App.Fonts.Regular8, App.Brushes.Black, 4, 45);

			// A full repaint erases every field, so the time must be redrawn with forceDraw
			// regardless of the last values.
			if (timer == null) 
			{ 
				DrawTime(elapsedTime, e.Graphics, true);
			}
			else
			{
				DrawTime(displayTime, e.Graphics, true);
			}

			// Draws a one-pixel black border by filling just outside the lap list's bounds.
			e.Graphics.FillRectangle(App.Brushes.Black, lstLaps.Left - 1, lstLaps.Top - 1, lstLaps.Width + 2, lstLaps.Height + 2);

			base.OnPaint(e);
		}

		protected override void Dispose( bool disposing )
		{
			KillTimer();
			keyPad.Dispose();
			base.Dispose(disposing);
		}

		private void lstLaps_ConvertValue(object sender, EventArgs e)
		{
			if (dg != null) { dg(sender, e); }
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
			// Each lap line is written in its own try so one item that fails to convert or write
			// does not stop the rest.
			try
			{
				if (lstLaps.Items.Count > 0)
				{
					// Numbering is one-based for the file while the list index is zero-based.
					for (int i = 1; i <= lstLaps.Items.Count; i++)
					{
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
