/*
 * Part of the main form: it writes the active tab's values out as plain text, prints that text
 * through a temporary file, keeps the tab and mini-tab menu check marks in step with the
 * selection, and passes unit-conversion requests from each view to ConvertUnitsOfValue with a tag
 * naming the source. For printing, a handler writes Temp.Txt and reopens it into the streamToPrint
 * field, and pd_PrintPage then reads that shared stream page by page. The selectedTab field drives
 * both the text export and the menu check marks. The financial solver set and its menu items are
 * built the first time that menu opens.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Forms;
using Valsara.Advantage.Solvers;

namespace Valsara.Advantage.Forms
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	public partial class frmMain : Form
	{
		/// <summary>
		/// Holds two handles and two integer ids, all of which start at zero.
		/// </summary>
		public class PROCESS_INFORMATION
		{ 
			public IntPtr hProcess = System.IntPtr.Zero;
			public IntPtr hThread = System.IntPtr.Zero;
			public int dwProcessID = 0;
			public int dwThreadID = 0;
		} 
		/// <summary>
		/// Writes a heading and then one indented line per value for the tab held in selectedTab,
		/// then flushes the writer; a tab value with no case writes nothing before the flush.
		/// </summary>
		private void SaveCurrentValues(StreamWriter sw)
		{
			switch (selectedTab)
			{
				case MainTabTypes.Keypad :
					sw.WriteLine("Stack:");
					foreach (DimensionalValue value in App.stackValues)
					{
						sw.WriteLine("  " + DrawValue.CleanupDisplayText(value));
					}
					break; 
				case MainTabTypes.Solver :
					sw.WriteLine(solverControl.SelectedSolver.Name + ":");
					// Fields is indexed up to GetUpperBound(0) inclusive, so every array slot is
					// visited; a field whose read throws is skipped and the loop goes on to the
					// next one.
					for (int t = 0; t <= solverControl.SelectedSolver.Fields.GetUpperBound(0); t++)
					{
						try
						{
							SolverField f = solverControl.SelectedSolver.Fields[t];
							DimensionalValue value = f.DimensionalValue;
							// A field with no value still gets a line, ending in the name and a
							// colon, so the printout lists every field.
							if (value != null)
							{
								sw.WriteLine("  " 
									+ f.Name + ": " 
									+ DrawValue.CleanupDisplayText(value));
							}
							else
							{
								sw.WriteLine("  " 
									+ f.Name + ":");
							}
						}
						catch {}
					}
					break; 
				case MainTabTypes.Financial :
					sw.WriteLine(financialControl.SelectedSolver.Name + ":");
					for (int t = 0; t <= financialControl.SelectedSolver.Fields.GetUpperBound(0); t++)
					{
						try
						{
							SolverField f = financialControl.SelectedSolver.Fields[t];
							DimensionalValue value = f.DimensionalValue;
							if (value != null)
							{
								sw.WriteLine("  " 
									+ f.Name + ": " 
									+ DrawValue.CleanupDisplayText(value));
							}
							else
							{
								sw.WriteLine("  " 
									+ f.Name + ":");
							}
						}
						catch {}
					}					
					break; 
				case MainTabTypes.Tape :
					sw.WriteLine("Tape:");
					// The counter is 1-based and the item index is t - 1; the first exception (for
					// example, an item that is not a DimensionalValue) ends the tape listing.
					for (int t= 1; t <= tapeDVList.Items.Count; t++)
					{
						try
						{
							DimensionalValue value = (DimensionalValue) tapeDVList.Items[t - 1];
							if (value != null)
							{
								sw.WriteLine("  " 
									+ DrawValue.CleanupDisplayText(value));
							}
						}
						catch
						{
							break;
						}
					}
					break; 
				case MainTabTypes.Memory :
					sw.WriteLine("Memory:");
					// When the list is empty, ClearMemoryValues runs first, because the loop below
					// indexes by slot number up to MemoryStackSize rather than by Items.Count.
					if (memoryDVList.Items.Count == 0)
					{
						ClearMemoryValues();
					}
					// Each line carries its 1-based slot number, so gaps stay visible: a null in
					// slot 2 with values in slots 1 and 3 prints "1:" and "3:". Indexing past the
					// end of the list throws, and the catch stops the loop.
					for (int t = 1; t <= App.Settings.MemoryStackSize; t++)
					{
						try
						{
							DimensionalValue value = (DimensionalValue) memoryDVList.Items[t - 1];
							if (value != null)
							{
								sw.WriteLine("  " 
									+ t.ToString() + ": " 
									+ DrawValue.CleanupDisplayText(value));
							}
						}
						catch
						{
							break;
						}
					}
					break; 
				// Statistics, timers and references format their own contents into the same
				// writer.
				case MainTabTypes.Statistics :
					sw.WriteLine("Statistics:");
					statisticsControl.FormatAndSave(sw);
					break; 
				case MainTabTypes.Timers :
					sw.WriteLine("Timers:");
					timersControl.FormatAndSave(sw);
					break; 
				case MainTabTypes.Reference :
					sw.WriteLine("References:");
					referencesControl.FormatAndSave(sw);
					break; 
			}
			sw.Flush();
			
		}
		private void miPrint_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The writer must be closed before the reader opens the same file, otherwise the
				// text may still be buffered; it is closed when writing fails too.
				using (StreamWriter sw = new StreamWriter("Temp.Txt"))
				{
					sw.WriteLine(App.Title);
					sw.WriteLine("_________");
					SaveCurrentValues(sw);
				}
				// streamToPrint is a field because pd_PrintPage reads from it; PrintDocument.Print
				// raises PrintPage before it returns, so closing the stream in the finally block
				// happens after all pages have been drawn.
				streamToPrint = new StreamReader("Temp.Txt");
				try
				{
					printFont = new Font("Arial", 10);
					PrintDocument pd = new PrintDocument();
					pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
					System.Windows.Forms.PrintDialog ppd = new System.Windows.Forms.PrintDialog();
					ppd.Document = pd;
					DialogResult result = ppd.ShowDialog();
					if (result == DialogResult.OK)
					{
						pd.Print();
					}
				}

				finally
				{
					streamToPrint.Close();
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("An error occurred printing - " + ex.Message);
			}		
			// Runs whether printing succeeded or failed; File.Delete does nothing if the file was
			// never created.
			File.Delete("Temp.Txt");
			return;			
		}
		/// <summary>
		/// Same flow as miPrint_Click, except the temporary file is filled by SaveAllCurrentValues
		/// instead of only the current tab.
		/// </summary>
		private void miPrintAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				using (StreamWriter sw = new StreamWriter("Temp.Txt"))
				{
					sw.WriteLine(App.Title);
					sw.WriteLine("_________");
					SaveAllCurrentValues(sw);
				}
				streamToPrint = new StreamReader("Temp.Txt");
				try
				{
					printFont = new Font("Arial", 10);
					PrintDocument pd = new PrintDocument();
					pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
					System.Windows.Forms.PrintDialog ppd = new System.Windows.Forms.PrintDialog();
					ppd.Document = pd;
					DialogResult result = ppd.ShowDialog();
					if (result == DialogResult.OK)
					{
						pd.Print();
					}
				}

				finally
				{
					streamToPrint.Close();
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("An error occurred printing - " + ex.Message);
			}		
			File.Delete("Temp.Txt");
			return;			
		}
		/// <summary>
		/// Called once per page; each call continues reading streamToPrint from wherever the
		/// previous page stopped.
		/// </summary>
		private void pd_PrintPage(object sender, PrintPageEventArgs ev)
		{
			float linesPerPage = 0;
			float yPos = 0;
			int count = 0;
			float leftMargin = ev.MarginBounds.Left;
			float topMargin = ev.MarginBounds.Top;
			string line=null;
			//calculate # of lines per page
			linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);
           
			//print each line withing imageable area
			while(count < linesPerPage && ((line = streamToPrint.ReadLine()) != null))
			{
				yPos = topMargin + (count * printFont.GetHeight(ev.Graphics));
				ev.Graphics.DrawString(line, printFont, Brushes.Black, leftMargin, yPos, new StringFormat());
				count++;
			}

			// A non-null line means the page filled before the stream ran out, so another page is
			// requested; an empty file leaves line null and prints a single blank page.
			if(line != null)
				ev.HasMorePages = true;
			else
				ev.HasMorePages = false;
		}

		/// <summary>
		/// Each mini-tab handler sets the mini tab, repaints the strip, and then refreshes the menu
		/// check marks from the new selection.
		/// </summary>
		private void miTabMiniUnits_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			miniTabs.SelectedTab = CalcMiniTabIndexes.Units;
			miniTabs.Invalidate();
			UpdateMiniTabMenuCheckedState();
		}

		private void miTabMiniMath_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			miniTabs.SelectedTab = CalcMiniTabIndexes.Math;
			miniTabs.Invalidate();
			UpdateMiniTabMenuCheckedState();
		}

		private void miTabMiniKeypad_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			miniTabs.SelectedTab = CalcMiniTabIndexes.Minikeypad;
			miniTabs.Invalidate();
			UpdateMiniTabMenuCheckedState();
		}

		private void miTabKeypad_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Keypad;
			tabs.Invalidate();
			// The selectedTab field is copied back from the tab control after the assignment;
			// SaveCurrentValues and UpdateTabMenuCheckedState read that field, not the control.
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miTabSolver_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Solver;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miTabTape_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Tape;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miTabMemory_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Memory;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miTabStatistics_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Statistics;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miTabTimers_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Timers;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miTabReferences_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Reference;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		private void miMiniKeypad_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			ToggleMiniKeypad();
		}

		/// <summary>
		/// Clears all eight tab items and then checks only the one matching selectedTab, so at most
		/// one item is checked.
		/// </summary>
		private void UpdateTabMenuCheckedState()
		{
			miTabKeypad.Checked = false;
			miTabSolver.Checked = false;
			miTabFinancial.Checked = false;
			miTabStatistics.Checked = false;
			miTabTimers.Checked = false;
			miTabReferences.Checked = false;
			miTabTape.Checked = false;
			miTabMemory.Checked = false;
			switch (selectedTab)
			{
				case MainTabTypes.Keypad :
					miTabKeypad.Checked = true;
					break; 
				case MainTabTypes.Solver :
					miTabSolver.Checked = true;
					break; 
				case MainTabTypes.Statistics :
					miTabStatistics.Checked = true;
					break; 
				case MainTabTypes.Timers :
					miTabTimers.Checked = true;
					break; 
				case MainTabTypes.Reference :
					miTabReferences.Checked = true;
					break; 
				case MainTabTypes.Financial :
					miTabFinancial.Checked = true;
					break; 
				case MainTabTypes.Tape :
					miTabTape.Checked = true;
					break; 
				case MainTabTypes.Memory :
					miTabMemory.Checked = true;
					break; 
			}
		}
		private void UpdateMiniTabMenuCheckedState()
		{
			miTabMiniUnits.Checked = false;
			miTabMiniMath.Checked = false;
			miTabMiniKeypad.Checked = false;
			switch (miniTabs.SelectedTab)
			{
				case CalcMiniTabIndexes.Units :
					miTabMiniUnits.Checked = true;
					break; 
				case CalcMiniTabIndexes.Math :
					miTabMiniMath.Checked = true;
					break; 
				case CalcMiniTabIndexes.Minikeypad :
					miTabMiniKeypad.Checked = true;
					break; 
			}
		}
		private void UpdateMiniCheckMenu()
		{
			// DisplayMiniKeypad is indexed by the integer value of the MainTabTypes member, so it
			// needs an entry for each tab value.
			miMiniKeypad.Checked = App.Settings.DisplayMiniKeypad[(int) selectedTab];
		}		
		private void unitsListBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					HidePanelDialog();
					break;					
			}
		}
		private void handleUnitButtonOptionsClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			DisplayUnitsSettings();
		}
		private void handleEntryOptionsClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			ShowEntryOptionsDialog();
		}
		private void handleExchangeRateClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			ShowExchangeRateDialog();
		}

		private void handlePreferencesClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			ShowPreferencesDialog();
		}
		private void handleDefaultDecimalDisplayClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			ShowDefaultDecimalDisplayDialog();
		}
		private void handleSetTabOrderClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.ShowTabOrderDialog();
		}
		private void handleExitClick(object sender, System.EventArgs e)
		{
			Close();
		}

		protected override void OnActivated(EventArgs e)
		{
			// The call is guarded, so no focus change happens while displayMain is null.
			if (displayMain != null)
			{
				displayMain.Focus();
			}

			base.OnActivated(e);
		}
		
		private void ResetFocusToMainDisplay(object sender, System.EventArgs e)
		{
			displayMain.Focus();
		}

		private void memoryDVList_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			// SelectedItem can be null, and the cast then yields null; the action runs only while
			// the popup is shown.
			DimensionalValue forAction = (DimensionalValue)memoryDVList.SelectedItem;
			if (popupVisible)
			{
				ProcessMemoryAction(forAction);
			}
		}

		private void memoryDVList_ScrollChanged(object sender, System.EventArgs e)
		{
			// Moves the pad up by the scrolled-off rows so it lines up with the list; with
			// ItemHeight 20 and TopIndex 3, Top becomes -60.
			memoryListPad.Top = 0 - (memoryListPad.ItemHeight * memoryDVList.TopIndex);
		}

		private void tapeDVList_ConvertValue(object sender, System.EventArgs e)
		{
			// In all the ConvertValue handlers, the sender is the DimensionalValue to convert, not
			// the control, and the UnitConvertTypes argument tells ConvertUnitsOfValue which view
			// it came from.
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.Tape);
			}
		}

		private void memoryDVList_ConvertValue(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.Memory);
			}
		}

		private void statisticsControl_ConvertValue(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.Statistics);
			}
		}
	

		private void timersControl_ConvertValue(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.Timers);
			}
		}
		public void solver_ConvertValue(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.Solver);
			}
		}
	
		private void miSolvers_Select(object sender, System.EventArgs e)
		{
			// The solver controls are created the first time the menu is selected; later
			// selections find them already built.
			if (solverControl == null)
			{
				InitSolverControls();
			}
		}

		private void solverControl_SolverSelected(object sender, EventArgs e)
		{
		 	SetSelectedSolverMenuCheck();	
		}

		public void financial_ConvertValue(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.Financial);
			}
		}
		/// <summary>
		/// Order matters here: the keypad exists before the SolverSet that is given it, and
		/// financialControl must be assigned before PopulateFinancialMenuItems and
		/// SetSelectedFinancialMenuCheck, since both read from it.
		/// </summary>
		private void InitFinancialControls()
		{
			financialKeypad = new CalcImageKeypad(this, KeypadIndex.Financial, GetTabsTop(), 0);
			financialKeypad.Text = "Financial";
			financialKeypad.KeypadKeyPressed += new ImageKeypadEventHandler(this.HandleKeyToggleKeypadPressed);
			financialKeypad.GotFocus += new System.EventHandler(this.GeneralGotFocus);
			financialKeypad.LostFocus += new System.EventHandler(this.GeneralLostFocus);
			Controls.Add(financialKeypad);
			
			financialControl = new SolverSet(financialKeypad, SolverSetTypes.Financial,
				App.Settings.DefaultFinancial, new Solvers [] { Solvers.TipCalculator,
							   Solvers.FinInvestFutureVal,
							   Solvers.FinInvestRequiredOneTime,
							   Solvers.FinInvestRequiredPeriodic,
							   Solvers.FinLoanGeneral,
							   Solvers.FinLoanMonthlyPay});
			financialControl.SolverSelected += new EventHandler(this.financialControl_SolverSelected);
			financialControl.ConvertValue += new EventHandler(this.financial_ConvertValue);
			Controls.Add(financialControl);
			PopulateFinancialMenuItems();
			SetSelectedFinancialMenuCheck();
		}

		private void miFinancial_Select(object sender, System.EventArgs e)
		{
			if (financialControl == null)
			{
				InitFinancialControls();
			}
		}

		private void financialControl_SolverSelected(object sender, EventArgs e)
		{
			SetSelectedFinancialMenuCheck();	
		}
		private void PopulateFinancialMenuItems()
		{
			Solvers [] solverTypes = financialControl.SolverTypes;
			// Each menu item carries its index i into SolverTypes; solvers with an empty name get
			// no item, but the rest keep their original indexes.
			for (int i = 0; i < solverTypes.Length; i++)
			{
				string s = Names.GetName(solverTypes[i]);
				if (s != "")
				{
					CalcMenuItem mi = new CalcMenuItem(s, i);
					mi.Click += new EventHandler(financialControl.HandleMenuItem_Click);
					miFinancial.MenuItems.Add(mi);
				}
			}
		}

		/// <summary>
		/// Matches menu items to the selected solver by display text, so every item whose text
		/// equals the solver's name is checked and all others are cleared.
		/// </summary>
		public void SetSelectedFinancialMenuCheck()
		{
			string s = Names.GetName(financialControl.SelectedSolver.SolverType);
			foreach(MenuItem mi in miFinancial.MenuItems)
			{
				if (mi.Text == s)
				{
					mi.Checked = true;
				}
				else
				{
					mi.Checked = false;
				}
			}
		}

		private void miTabFinancial_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			tabs.SelectedTab = MainTabTypes.Financial;
			tabs.Invalidate();
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}
		/// <summary>
		/// Does nothing if the financial controls were never built; each solver saves on its own,
		/// and one that throws does not stop the rest.
		/// </summary>
		public void SaveFinancial()
		{
			if (financialControl != null)
			{
				foreach (SolverBaseControl sc in financialControl.Solvers)
				{
					if (sc != null)
					{
						try
						{
							sc.SaveValues();
						}
						catch
						{
						}
					}
				}
			}
		}

		private void displayMain_ConvertValue(object sender, System.EventArgs e)
		{
			if (sender != null)
			{
				ConvertUnitsOfValue((DimensionalValue) sender, UnitConvertTypes.MainDisplayPopup);
			}
		}

		private void handleTopMostClick(object sender, System.EventArgs e)
		{
			App.KeyClick();
			// The new state goes to the saved setting, the form and the menu item; the options
			// menu item is updated only if it exists.
			bool b = !App.WinSettings.TopMost;
			App.WinSettings.TopMost = b;
			this.TopMost = b;
			miTopMost.Checked = b;
			if (miOptionsTopMost != null)
			{
				miOptionsTopMost.Checked = b;
			}
		}
		private void unitsListBox_Click(object sender, System.EventArgs e)
		{
			App.KeyClick();
			// While loadingUnitsLists is set, clicks are ignored; otherwise the unit is looked up
			// in UnitDefinitions by the selected item's text, so that text has to match a key.
			if (!loadingUnitsLists)
			{
				selectedUnitDefinition = quantityTypeForUnitMenu.UnitDefinitions[unitsListBox.SelectedItem.ToString()];
				ProcessUnitSelection();
			}
		}
	}
}
