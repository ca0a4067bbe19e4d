using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// A countdown timer panel drawn like the Stopwatch: caption bar, keypad (Set, Start, Stop,
	/// Reset) at the right under it and the time digits. At zero it stops, turns the caption
	/// red and sounds, without a dialog.
	/// </summary>
	public class CountdownTimer : Control
	{
		private CalcImageKeypad keyPad;
		private Timer timer;
		private Graphics graphics;
		private string caption;

		private TimeSpan setTime;
		private TimeSpan remaining;
		private DateTime endDateTime;
		private int lastSeconds = -1;

		private Rectangle timeRectangle;
		private Rectangle recHr;
		private Rectangle recMin;
		private Rectangle recSec;

		/// <summary>
		/// A countdown timer with the given bounds and caption.
		/// </summary>
		public CountdownTimer(Rectangle bounds, string caption)
		{
			this.caption = caption;
			this.Text = caption;
			this.BackColor = Color.White;
			this.recHr = new Rectangle(20, 19, 34, 20);
			this.recMin = new Rectangle(62, 19, 22, 20);
			this.recSec = new Rectangle(92, 19, 22, 20);
			this.keyPad = new CalcImageKeypad(this, KeypadIndex.CountdownTimer, 15, 0);
			// Pinned one pixel in from the right edge, as the Stopwatch keeps its keypad.
			this.keyPad.Left = bounds.Width - this.keyPad.Width - 1;
			this.timeRectangle = new Rectangle(1, 15, this.keyPad.Left - 4, 28);
			this.keyPad.KeypadKeyPressed += new ImageKeypadEventHandler(keyPad_KeypadKeyPressed);

			this.Bounds = bounds;
		}

		/// <summary>
		/// The time left: counted from the end time while running, else the stopped value.
		/// </summary>
		public TimeSpan Remaining
		{
			get
			{
				if (timer == null) { return remaining; }
				TimeSpan left = endDateTime - DateTime.Now;
				return (left < TimeSpan.Zero) ? TimeSpan.Zero : left;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			if (keyPad != null)
			{
				keyPad.Left = Width - keyPad.Width - 1;
				timeRectangle.Width = keyPad.Left - 4;
			}
			base.OnResize(e);
		}

		private void keyPad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			App.KeyClick();
			switch (e.Key)
			{
				case KeyCommands.KeyTimerSet:
					// X gives the time: a time value's SI seconds, or a plain number as seconds.
					DimensionalValue x = App.Engine.X;
					if (x == null) { break; }
					string quantity = x.UnitDefinition.QuantityType.Name;
					if ((quantity != "Time" && quantity != "Number") || x.SIValue < 0) { break; }
					KillTimer();
					setTime = TimeSpan.FromSeconds(x.SIValue);
					ResetTime();
					break;
				case KeyCommands.KeyTimerStart:
					if (timer == null && remaining > TimeSpan.Zero)
					{
						endDateTime = DateTime.Now + remaining;
						graphics = CreateGraphics();
						timer = new Timer();
						timer.Interval = 200;
						timer.Tick += new EventHandler(timer_Tick);
						timer.Enabled = true;
					}
					break;
				case KeyCommands.KeyTimerStop:
					if (timer != null)
					{
						remaining = Remaining;
						KillTimer();
						Invalidate(timeRectangle);
					}
					break;
				case KeyCommands.KeyTimerReset:
					KillTimer();
					ResetTime();
					break;
			}
		}

		/// <summary>
		/// Back to the set time, clearing a time-up caption.
		/// </summary>
		private void ResetTime()
		{
			remaining = setTime;
			this.Text = caption;
			Invalidate();
		}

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
			TimeSpan left = Remaining;
			if (left > TimeSpan.Zero)
			{
				DrawTime(left, graphics, false);
				return;
			}
			remaining = TimeSpan.Zero;
			KillTimer();
			this.Text = caption + " - Time is up";
			Invalidate();
			System.Media.SystemSounds.Exclamation.Play();
		}

		/// <summary>
		/// Draws the time in whole seconds, rounded up so the last second shows as 1; only when
		/// the shown second changes unless forceDraw is set.
		/// </summary>
		private void DrawTime(TimeSpan ts, Graphics g, bool forceDraw)
		{
			int seconds = (int)Math.Ceiling(ts.TotalSeconds);
			if (seconds == lastSeconds && !forceDraw) { return; }
			lastSeconds = seconds;

			g.FillRectangle(App.Brushes.White, recHr);
			g.DrawString((seconds / 3600).ToString("000"), App.Fonts.Bold11, App.Brushes.Black, recHr);
			g.FillRectangle(App.Brushes.White, recMin);
			g.DrawString((seconds / 60 % 60).ToString("00"), App.Fonts.Bold11, App.Brushes.Black, recMin);
			g.FillRectangle(App.Brushes.White, recSec);
			g.DrawString((seconds % 60).ToString("00"), App.Fonts.Bold11, App.Brushes.Black, recSec);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The caption bar turns red when the time is up.
			if (this.Text == caption)
			{
				e.Graphics.FillRectangle(App.Brushes.CaptionBlue, 1, 1, Width - 2, 13);
			}
			else
			{
				e.Graphics.FillRectangle(App.Brushes.Red, 1, 1, Width - 2, 13);
			}
			e.Graphics.FillRectangle(App.Brushes.White, 1, 15, Width - 2, Height - 16);

			e.Graphics.DrawString(this.Text, App.Fonts.Regular8, App.Brushes.White, 4, 0);

			e.Graphics.DrawString(":", App.Fonts.Bold11, App.Brushes.Black, 54, 19);
			e.Graphics.DrawString(":", App.Fonts.Bold11, App.Brushes.Black, 84, 19);

			DrawTime(Remaining, e.Graphics, true);

			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing)
		{
			KillTimer();
			keyPad.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Update the display formats to reflect changes from Display Settings; the digits have
		/// no format settings, so this only repaints.
		/// </summary>
		public void UpdateFormats()
		{
			Invalidate();
		}
	}
}
