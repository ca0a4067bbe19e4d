/*
 * Hosts two tab pages in one control: a pair of stopwatches or a pair of countdown timers, all
 * four created up front and stacked under the tab strip. A tab click stores the selected index,
 * swaps which pair is visible and reruns OnResize. OnResize decides whether the visible pair fits
 * below the tabs. If it does not, a vertical scrollbar is created once and later reused or hidden,
 * and scrollBar_ValueChanged moves the pair up by the bar's value. Stopwatch convert requests pass
 * on through ConvertValue with the sender kept in SelectedDVObject, and FormatAndSave writes both
 * stopwatches' laps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Valsara.Advantage.Enums;


namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Summary description for dummyTimers.
	/// </summary>
	public class dummyTimers
	{
		public dummyTimers()
		{
		}
	}
	/// <summary>
	/// Summary description for Timers.
	/// </summary>
	public class Timers : Control
	{
		/// <summary>
		/// Width reserved on the right while the scrollbar shows; it is also taken off the panels'
		/// width.
		/// </summary>
		protected const int scrollbarWidth = 13;

		private event System.EventHandler convertValue;
		private Stopwatch stopwatch1;
		private Stopwatch stopwatch2;
		private CountdownTimer countdownTimer1;
		private CountdownTimer countdownTimer2;
		private CalcImageTabs tabs;
		protected VScrollBar scrollBar;
		/// <summary>
		/// Holds the sender of the last convert request forwarded to subscribers.
		/// </summary>
		private DimensionalValue dvSelected;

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
		/// 0 selects the stopwatch page, and any other value selects the countdown page.
		/// </summary>
		private int selectedTab = 0;

		public Timers()
		{
			this.tabs = new CalcImageTabs(this, TabTypes.Timers, 0, 0, 2, DrawTabs.TopTabWidth(TabTypes.Timers), true, 0);
			this.tabs.MouseDown += new MouseEventHandler(tabs_MouseDown);
			this.Controls.Add(this.tabs);

			// The second panel of each pair sits 2 px below the first: with tabs.Bottom at 20,
			// stopwatch 1 is at 22 and stopwatch 2 at 146.
			this.stopwatch1 = new Stopwatch(new Rectangle(2, this.tabs.Bottom+2, 236, 120),"Stopwatch 1");
			this.stopwatch1.ConvertValue += new System.EventHandler(stopwatch_ConvertValue);
			this.Controls.Add(this.stopwatch1);
			this.stopwatch2 = new Stopwatch(new Rectangle(2, this.tabs.Bottom+4+this.stopwatch1.Height, 236, 120),"Stopwatch 2");
			this.stopwatch2.ConvertValue += new System.EventHandler(stopwatch_ConvertValue);
			this.Controls.Add(this.stopwatch2);

			this.countdownTimer1 = new CountdownTimer(new Rectangle(2, this.tabs.Bottom+2, 236, 52), "Countdown Timer 1"); 
			this.Controls.Add(this.countdownTimer1);
			this.countdownTimer2 = new CountdownTimer(new Rectangle(2, this.tabs.Bottom+4+this.countdownTimer1.Height, 236, 52), "Countdown Timer 2"); 
			this.Controls.Add(this.countdownTimer2);

			// Only the stopwatch pair starts visible, matching selectedTab 0.
			this.countdownTimer1.Visible = false;
			this.countdownTimer2.Visible = false;

			this.BackColor = Color.White;

		}

		/// <summary>
		/// Each child is checked for null, because the scrollbar exists only after a resize has
		/// needed it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (this.stopwatch1 != null)
			{
				this.stopwatch1.Dispose();
			}
			if (this.stopwatch2 != null)
			{
				this.stopwatch2.Dispose();
			}
			if (this.countdownTimer1 != null)
			{
				this.countdownTimer1.Dispose();
			}
			if (this.countdownTimer2 != null)
			{
				this.countdownTimer2.Dispose();
			}
			if (this.tabs != null)
			{
				this.tabs.Dispose();
			}
			if (this.scrollBar != null)
			{
				this.scrollBar.Dispose();
			}
			base.Dispose( disposing );
		}


		public DimensionalValue SelectedDVObject { get { return this.dvSelected; } }

		protected override void OnResize(EventArgs e)
		{
			bool drawScrollbar;
			if (this.selectedTab == 0) 
			{
				// The pair needs two heights plus 6 px of gaps: two 120 px stopwatches need 246 px
				// below the tab strip, and two 52 px countdown timers need 110 px.
				drawScrollbar = (this.stopwatch1.Height * 2 + 6 > this.Height - this.tabs.Height);
			}
			else
			{
				drawScrollbar = (this.countdownTimer1.Height * 2 + 6 > this.Height - this.tabs.Height);
			}

			if (drawScrollbar) 
			{
				if (scrollBar == null) 
				{
					scrollBar = new System.Windows.Forms.VScrollBar();
					scrollBar.Minimum = 0;

					if (this.selectedTab == 0) 
					{
						// With Height 200, tabs.Bottom 20 and 120 px stopwatches, Maximum is 240 -
						// 200 + 20 + 50 = 110; with LargeChange 40 the highest value a user can
						// scroll to is 110 - 40 + 1 = 71.
						scrollBar.Maximum = this.stopwatch1.Height * 2 - this.Height + this.tabs.Bottom + 50;
					}
					else
					{
						scrollBar.Maximum = this.countdownTimer1.Height * 2 - this.Height + this.tabs.Bottom + 50;
					}

					scrollBar.Value = 0;
					scrollBar.LargeChange = 40;
					scrollBar.SmallChange = 10;
					// The bar runs from just below the tabs to the bottom, along the right edge.
					scrollBar.Bounds = new Rectangle(
						this.Width - scrollbarWidth, this.tabs.Bottom + 1,
						scrollbarWidth, this.Height - this.tabs.Bottom);
					scrollBar.Visible = true;
					// The handler is attached only here, where the bar is created, so it is never
					// added twice.
					scrollBar.ValueChanged +=new EventHandler(scrollBar_ValueChanged);
					this.Controls.Add(scrollBar);
				}
				else
				{
					scrollBar.Height = this.Height - this.tabs.Bottom;
					// Resetting to zero on every resize keeps the panel offsets consistent with
					// the new range; the panels are placed again even when the value was zero.
					scrollBar.Value = 0;
					this.scrollBar_ValueChanged(scrollBar, EventArgs.Empty);

					if (this.selectedTab == 0) 
					{
						scrollBar.Maximum = this.stopwatch1.Height * 2 - this.Height + this.tabs.Bottom + 50;
					}
					else
					{
						scrollBar.Maximum = this.countdownTimer1.Height * 2 - this.Height + this.tabs.Bottom + 50;
					}
				
					scrollBar.Visible = true;
				}

				scrollBar.Left = this.Width - scrollbarWidth;
			}
				
			else
			{
				// The bar is kept but hidden, with its value zeroed, so that a later reuse starts
				// at the top.
				if (this.scrollBar != null)
				{
					scrollBar.Value = 0;
					scrollBar.Visible = false;
				}

				// Without scrolling, the visible pair is stacked directly under the tabs.
				if (this.selectedTab == 0) 
				{
					this.stopwatch1.Top = this.tabs.Bottom+2;
					this.stopwatch2.Top = this.stopwatch1.Bottom+2;
				}
				else
				{
					this.countdownTimer1.Top = this.tabs.Bottom+2;
					this.countdownTimer2.Top = this.countdownTimer1.Bottom+2;
				}
			}

			// Panels sit at x 2 with 2 px on each side: a 240 px control gives 236 px panels, or
			// 223 px with the bar. Only the visible pair is resized, and the other pair picks up
			// the width when a tab switch reruns OnResize.
			int newWidth = this.Width - 4;

			if (drawScrollbar) { newWidth -= scrollbarWidth; }

			if (this.selectedTab == 0) 
			{
				this.stopwatch1.Width = newWidth;
				this.stopwatch2.Width = newWidth;
			}
			else
			{
				this.countdownTimer1.Width = newWidth;
				this.countdownTimer2.Width = newWidth;
			}

			base.OnResize (e);
		}

		protected virtual void scrollBar_ValueChanged(object sender, EventArgs e)
		{
			if (this.selectedTab == 0) 
			{
				// The first panel moves up by the scroll value, and the second stays 2 px below
				// it.
				this.stopwatch1.Top = this.tabs.Bottom + 2 - this.scrollBar.Value;
				this.stopwatch2.Top = this.stopwatch1.Bottom + 2;
			}
			else
			{
				this.countdownTimer1.Top = this.tabs.Bottom + 2 - this.scrollBar.Value;
				this.countdownTimer2.Top = this.countdownTimer1.Bottom + 2;
			}
		}

		private void tabs_MouseDown(object sender, MouseEventArgs e)
		{
			App.KeyClick();
			this.selectedTab = this.tabs.SelectedTab;
			this.UpdateTabs();
		}


		private void UpdateTabs()
		{
			if (this.selectedTab == 0) 
			{
				this.countdownTimer1.Visible = false;
				this.countdownTimer2.Visible = false;
				this.stopwatch1.Visible = true;
				this.stopwatch2.Visible = true;
			}
			else
			{
				this.stopwatch1.Visible = false;
				this.stopwatch2.Visible = false;
				this.countdownTimer1.Visible = true;
				this.countdownTimer2.Visible = true;
			}
			// Layout is rerun because the two pages differ in height, so whether a scrollbar is
			// needed can change with the tab.
			this.OnResize(new EventArgs());
		}

		private void stopwatch_ConvertValue(object sender, EventArgs e)
		{

			if (this.convertValue != null)
			{ 
				// The sender is stored before forwarding so that handlers reading SelectedDVObject
				// see it; nothing is stored without subscribers.
				this.dvSelected = (DimensionalValue)sender;
				this.convertValue(sender, e); 
			}
		}


		/// <summary>
		/// Update the display formats to reflect changes from Display Settings
		/// </summary>
		public void UpdateFormats()
		{
			this.stopwatch1.UpdateFormats();
			this.stopwatch1.Refresh();
			this.stopwatch2.UpdateFormats();
			this.stopwatch2.Refresh();
			this.countdownTimer1.UpdateFormats();
			this.countdownTimer1.Refresh();
			this.countdownTimer2.UpdateFormats();
			this.countdownTimer2.Refresh();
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
			// Writes a header and the laps for each stopwatch, but nothing for the countdown
			// timers; an exception silently ends the rest of the output.
			try
			{
				sw.WriteLine("Stop Watch 1 Laps:");
				this.stopwatch1.FormatAndSave(sw);

				sw.WriteLine("Stop Watch 2 Laps:");
				this.stopwatch2.FormatAndSave(sw);
			}
			catch
			{ }
		}

	} // end class Timers
} // end namespace
