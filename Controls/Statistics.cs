/*
 * A Windows Forms control that keeps a list of measured values and a second list of fifteen
 * statistics derived from them, showing one list at a time under a tab strip. Values arrive
 * through Store or ReadData, and every change runs through RefreshItems, which recalculates in
 * UpdateCalculatedValues and then redraws. The results list is filled by position (count, minimum,
 * maximum, range, sum, mean, geometric mean, median, mode, average absolute deviation, sum of
 * squared deviations, variance, standard deviation, population variance, population standard
 * deviation). DrawResultLabels and FormatAndSave depend on that same order. SaveData and ReadData
 * persist the values as delimited text lines.
 */
#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

#endregion

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Control that collects values and shows statistics calculated from them.
	/// </summary>
	public class Statistics : System.Windows.Forms.Control
	{
        #region Dispose method

        /// <summary>
        /// Disposes the three child controls that the constructor created and added, then lets the
        /// base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.lstData != null) this.lstData.Dispose();
            if (this.lstResults != null) this.lstResults.Dispose();
            if (this.tabs != null) this.tabs.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Events
		/// <summary>
		/// Raised after a mouse press on the tab strip, with the control as sender and the mouse
		/// arguments passed on.
		/// </summary>
		public event EventHandler SelectedTabChanged;
		/// <summary>
		/// Cached copy of tabs.SelectedTab, set in the constructor and on tab clicks. UpdateTabs
		/// and DrawResultLabels read this cache, while ItemCount, SelectedDVObject, Recall and
		/// RefreshItems read tabs.SelectedTab directly.
		/// </summary>
		private int selectedTab = 0;
        /// <summary>
        /// Re-raised from both list boxes with the value to convert as sender.
        /// </summary>
        public event EventHandler ConvertValue;

        #endregion
        #region DataValues

        /// <summary>
        /// Holds the stored values. Store adds them as non-editable copies, and ReadData adds them
        /// directly.
        /// </summary>
        private DimensionalValueListBox lstData;
        /// <summary>
        /// Holds the fifteen computed results in the fixed order that UpdateCalculatedValues
        /// creates them.
        /// </summary>
        private DimensionalValueListBox lstResults;
        private CalcImageTabs tabs;

        #endregion
		/// <summary>
		/// Builds the tab strip and both lists, then selects the first tab. UpdateTabs runs the
		/// first calculation, which returns at once while the data list is empty.
		/// </summary>
		public Statistics()
		{
            tabs = new CalcImageTabs(this, Enums.TabTypes.Statistics, 0, 0, 
                2, DrawTabs.TopTabWidth(Enums.TabTypes.Statistics), true, 0);
            tabs.MouseDown += new MouseEventHandler(this.tabs_MouseDown);
			this.Controls.Add(this.tabs);
            this.lstData = new DimensionalValueListBox();
            this.lstData.AllowPastes = false;
            this.lstData.ConvertValue += new EventHandler(FireConvertValue);
            this.lstData.IntegralHeight = false;
			// The data list fills the whole area below the tabs. Width and Height are the
			// control's size at construction, and OnResize recomputes the bounds later.
			this.lstData.Bounds = new Rectangle(0, this.tabs.Bottom, this.Width, this.Height - this.tabs.Height);
			this.Controls.Add(this.lstData);
            this.lstResults = new DimensionalValueListBox();
            this.lstResults.AllowPastes = false;
			this.lstResults.BackColor = Color.White;
            this.lstResults.NumberedList = false;
            // Scrolling the results list moves its rows, so the painted captions are redrawn to
            // stay level with them.
            this.lstResults.ScrollChanged += new EventHandler(this.lstResults_ScrollChanged);
            this.lstResults.ConvertValue += new EventHandler(FireConvertValue);
            this.lstResults.IntegralHeight = false;
			// The results list starts 105 pixels in and 6 pixels below the tabs. This leaves a
			// strip on the left where DrawResultLabels paints the row captions. These numbers must
			// stay equal to the ones in OnResize and DrawResultLabels.
			this.lstResults.Bounds = new Rectangle(
				105, this.tabs.Bottom + 6, 
				this.Width - 105, 
                this.Height - this.tabs.Height - 6);
			this.Controls.Add(this.lstResults);
			this.BackColor = Color.White;
			this.tabs.SelectedTab = 0;
			this.selectedTab = this.tabs.SelectedTab;
			this.UpdateTabs();
        }

		#region Properties and Methods

		#region Mouse down region

		/// <summary>
		/// Copies the tab strip's current selection into the cache, switches the visible list and
		/// notifies listeners. Any exception, including one from a SelectedTabChanged handler, is
		/// swallowed here.
		/// </summary>
		private void tabs_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				App.KeyClick();
				this.selectedTab = this.tabs.SelectedTab;
				UpdateTabs();
                if (this.SelectedTabChanged != null) SelectedTabChanged(this, e);
			}
			catch{}
		}

		/// <summary>
		/// Reapplies value formatting in both lists and repaints them, whether or not they are
		/// visible.
		/// </summary>
		public void UpdateFormats()
		{
            lstData.UpdateFormats();
			lstData.Refresh();
            lstResults.UpdateFormats();
			lstResults.Refresh();
		}

		/// <summary>
		/// The Values tab shows the data list, and every other tab shows the results list.
		/// RefreshItems then recalculates, so the results are current when they appear.
		/// </summary>
		private void UpdateTabs()
		{
			if (this.selectedTab == (int)Enums.StatTabs.Values)
			{
				this.lstData.Visible = true;
                this.lstResults.Visible = false;
			}
			else
			{
                this.lstData.Visible = false;
                this.lstResults.Visible = true;
			}
			this.RefreshItems();
		}

		#endregion

        /// <summary>
        /// Repeats the constructor's layout for the new size, then recalculates and redraws the
        /// captions.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.lstData.Bounds = new Rectangle(0, this.tabs.Bottom, this.Width, 
                this.Height - this.tabs.Height);
            this.lstResults.Bounds = new Rectangle(
                105, this.tabs.Bottom + 6, 
                this.Width - 105,
                this.Height - this.tabs.Height - 6);
            this.RefreshItems();
            base.OnResize(e);
        }

        /// <summary>
        /// Captions are painted before base.OnPaint, so any Paint event handlers draw after them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.DrawResultLabels(e.Graphics);
            base.OnPaint(e);
        }

		#region Clear, Store and Recall Values
		/// <summary>
		/// Calculates various values of the data in the lstData and updates
		/// the lstResults values accordingly. If values are added or removed
		/// from the lstResults listbox, the lstResults.Items.Clear() method
		/// should be used to prepare the lstResults list for calculation.
		/// </summary>
		private void UpdateCalculatedValues()
		{
			try
			{
				// types of quantities must all be the same to do any calculations on a 
				// data set so if there aren't any values here we can't calculate averages 
				// and whatnot.
				if (this.lstData.Items.Count == 0) return;
                // Kept as a double so that the mean and variance divisions are done in floating
                // point.
                double count = this.lstData.Items.Count;
				// Use the first value unit type as the default unit type.
				DimensionalValue firstDescr = (DimensionalValue)this.lstData.Items[0];
                // Used only for its unit definition, the square of the first value's unit. The sum
                // of squares, variance and population variance take that unit.
                DimensionalValue squared = DimensionalMath.Multiply(firstDescr, firstDescr);
				// Result items are created only when the results list is empty. Otherwise the
				// existing items are reused by position and keep the units they were given at
				// creation. Callers clear lstResults when the data's units change so that new
				// items are built.
				bool purgeResults = this.lstResults.Items.Count <= 0;
				int resultIndex = 0;
				if (purgeResults)
				{
					//cntDescr
					DimensionalValue cnt = new DimensionalValue();
					// The count is a plain decimal number, not a quantity in the data's units.
					cnt.UnitDefinition = App.QuantityTypes["Number"].UnitDefinitions["DEC"];
					cnt.Editable = false;
                    this.lstResults.Items.Add(cnt);
				}
				// Each block advances resultIndex and then reads index minus one. The count lands
				// at position 0, and so on up to the population standard deviation at position 14.
				resultIndex ++;
                DimensionalValue cntDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				cntDescr.SIValue = count;
				if (purgeResults)
				{
					//minDescr
					DimensionalValue min = new DimensionalValue();
					min.UnitDefinition = firstDescr.UnitDefinition;
					min.Editable = false;
                    this.lstResults.Items.Add(min);
				}
				resultIndex ++;
                DimensionalValue minDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//maxDescr
					DimensionalValue max = new DimensionalValue ();
					max.UnitDefinition = firstDescr.UnitDefinition;
					max.Editable = false;
                    this.lstResults.Items.Add(max);
				}
				resultIndex ++;
                DimensionalValue maxDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//rngDescr
					DimensionalValue rng = new DimensionalValue();
					rng.UnitDefinition = firstDescr.UnitDefinition;
					rng.Editable = false;
                    this.lstResults.Items.Add(rng);
				}
				resultIndex ++;
                DimensionalValue rngDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//sumDescr
					DimensionalValue sum = new DimensionalValue();
					sum.UnitDefinition = firstDescr.UnitDefinition;
					sum.Editable = false;
                    this.lstResults.Items.Add(sum);
				}
				resultIndex ++;
                DimensionalValue sumDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//avgDescr
					DimensionalValue avg = new DimensionalValue();
					avg.UnitDefinition = firstDescr.UnitDefinition;
					avg.Editable = false;
                    this.lstResults.Items.Add(avg);
				}
				resultIndex ++;
                DimensionalValue avgDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//geoAvgDescr
					DimensionalValue geoAvg = new DimensionalValue();
					geoAvg.UnitDefinition = firstDescr.UnitDefinition;
					geoAvg.Editable = false;
                    this.lstResults.Items.Add(geoAvg);
				}
				resultIndex ++;
                DimensionalValue geoAvgDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//medDescr
					DimensionalValue med = new DimensionalValue();
					med.UnitDefinition = firstDescr.UnitDefinition;
					med.Editable = false;
                    this.lstResults.Items.Add(med);
				}
				resultIndex ++;
                DimensionalValue medDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//modeDescr
					DimensionalValue mode = new DimensionalValue();
					mode.UnitDefinition = firstDescr.UnitDefinition;
					mode.Editable = false;
                    this.lstResults.Items.Add(mode);
				}
				resultIndex ++;
                DimensionalValue modeDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//aadevDescr
					DimensionalValue aadev = new DimensionalValue();
					aadev.UnitDefinition = firstDescr.UnitDefinition;
					aadev.Editable = false;
                    this.lstResults.Items.Add(aadev);
				}
				resultIndex ++;
                DimensionalValue aadevDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//ssqDescr
					DimensionalValue ssq = new DimensionalValue();
					ssq.UnitDefinition = squared.UnitDefinition;
					ssq.Editable = false;
                    this.lstResults.Items.Add(ssq);
				}
				resultIndex ++;
                DimensionalValue ssqDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//varDescr
					DimensionalValue var = new DimensionalValue();
					var.UnitDefinition = squared.UnitDefinition;
					var.Editable = false;
                    this.lstResults.Items.Add(var);
				}
				resultIndex ++;
                DimensionalValue varDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//stdDescr
					DimensionalValue std = new DimensionalValue();
					std.UnitDefinition = firstDescr.UnitDefinition;
					std.Editable = false;
                    this.lstResults.Items.Add(std);
				}
				resultIndex ++;
                DimensionalValue stdDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//pvarDescr
					DimensionalValue pvar = new DimensionalValue();
					pvar.UnitDefinition = squared.UnitDefinition;
					pvar.Editable = false;
                    this.lstResults.Items.Add(pvar);
				}
				resultIndex ++;
                DimensionalValue pvarDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];
				if (purgeResults)
				{
					//pstdDescr
					DimensionalValue pstd = new DimensionalValue();
					pstd.UnitDefinition = firstDescr.UnitDefinition;
					pstd.Editable = false;
                    this.lstResults.Items.Add(pstd);
				}
				resultIndex ++;
                DimensionalValue pstdDescr = (DimensionalValue)this.lstResults.Items[resultIndex-1];

				double tempSum = 0;
				// Seeds chosen so that the first value always replaces both extremes.
				double tempMax = double.MinValue;
				double tempMin = double.MaxValue;
				double tempAvg = 0;

				// Loop through each defined value in the set.
				// Sum, min, max and avg are calculated here.
                foreach (DimensionalValue dv in this.lstData.Items)
				{
					tempSum += dv.SIValue;
					// The sum takes the largest fraction denominator among the data: denominators
					// 8 and 16 give 16. The sum item is reused, so its denominator only grows
					// until the results list is cleared.
					if (sumDescr.fractionDenominator < dv.fractionDenominator) 
						sumDescr.fractionDenominator = dv.fractionDenominator;
					//If no current maximum or difference is greater, set new max.
					if (dv.SIValue > tempMax) tempMax = dv.SIValue;
					//If no current minimum or difference is greater, set new min.
					if (dv.SIValue < tempMin) tempMin = dv.SIValue;
				}
				//Write out sum and avg to controls.
				sumDescr.SIValue = tempSum;
				maxDescr.SIValue = tempMax;
				minDescr.SIValue = tempMin;
				rngDescr.SIValue = tempMax - tempMin;
                // At least one value is present here, so count is never zero. For values 2, 4 and
                // 9: sum 15, minimum 2, maximum 9, range 7, mean 5.
                tempAvg = tempSum / count;
				avgDescr.SIValue = tempAvg;

				// The following calculations need the avg to already be calculated.
                geoAvgDescr.SIValue = this.GeometricMean();
                // For 2, 4 and 9 with mean 5, the absolute deviations 3, 1 and 4 give 8/3, about
                // 2.667.
                aadevDescr.SIValue = this.AverageAbsoluteDeviations(tempAvg);
                ssqDescr.SIValue = this.SumOfSquaresOfDeviations(tempAvg);
				double tempVarDescr = 0;
				double tempPvarDescr = 0;
				// Sample variance divides by n-1 and stays 0 for a single value. Population
				// variance divides by n. For 2, 4 and 9 the sum of squares is 9+1+16 = 26, the
				// variance is 13 with standard deviation about 3.606, and the population variance
				// is about 8.667.
				if (count > 1) tempVarDescr = ssqDescr.SIValue / (count - 1);
				if (count > 0) tempPvarDescr = ssqDescr.SIValue / (count);
				varDescr.SIValue = tempVarDescr;
				stdDescr.SIValue = Math.Sqrt(tempVarDescr);
				pvarDescr.SIValue = tempPvarDescr;
                pstdDescr.SIValue = Math.Sqrt(tempPvarDescr);

				// Calculate the median value. Do this by first converting the arraylist
				// into one that has the values ordered by size.
				int k = this.lstData.Items.Count;
				ArrayList l = this.GetOrderedListOfData();
				DimensionalValue cValue, dValue;
				// For an even count of 4, k becomes 2 and the median is the mean of sorted items 1
				// and 2. For an odd count of 3, k becomes 2 and the median is sorted item 1 alone.
				if (k % 2 == 0)
				{
					k/=2;
					cValue = (DimensionalValue)l[k-1];
					dValue = (DimensionalValue)l[k];
					medDescr.SIValue = (cValue.SIValue + dValue.SIValue) / 2;
				}
				else
				{
					k = (k+1)/2;
					cValue = (DimensionalValue)l[k-1];
					medDescr.SIValue = cValue.SIValue;
				}

				// Calculate the mode.
                double tMode = this.GetMode();
                // GetMode returns double.MinValue when no value repeats. In that case the mode
                // shows 0 and its unit is removed. A later repeat restores the unit from the
                // median item.
                if (tMode > double.MinValue)
                {
                    if (modeDescr.UnitDefinition == null)
                        modeDescr.UnitDefinition = medDescr.UnitDefinition;
                    modeDescr.SIValue = tMode;
                }
                else
                {
                    modeDescr.SIValue = 0;
                    modeDescr.UnitDefinition = null;
                }
            }
			catch {}
		}

        /// <summary>
        /// Insertion sort by SI value. Each value is placed before the first element strictly
        /// greater than it, so equal values keep their list order. For 5, 2, 5 the list grows as
        /// [5], then [2, 5], then [2, 5, 5], with the second 5 placed after the first.
        /// </summary>
        private ArrayList GetOrderedListOfData()
        {
            // Sort the array list for the purpose of calculating the median.
            ArrayList numList = new ArrayList();

            foreach (DimensionalValue cValue in this.lstData.Items)
            {
                int insertAtIndex = 0;
                foreach (DimensionalValue c2Value in numList)
                {
                    if (cValue.SIValue < c2Value.SIValue) break;
                    insertAtIndex++;
                }
                numList.Insert(insertAtIndex, cValue);
            }
            return numList;
        }

        /// <summary>
        /// Takes the n-th root of the product of all SI values. For 2, 4 and 9 that is 72 to the
        /// power 1/3, about 4.16. A zero value gives 0. A negative product with an even count gives
        /// NaN from Math.Pow, and a product too large for a double becomes infinity. An empty list
        /// gives 0.
        /// </summary>
        private double GeometricMean()
        {
            double gMean = 0;
            double prod = 1;
            double n = this.lstData.Items.Count;

            if (n > 0)
            {
                foreach (DimensionalValue dv in this.lstData.Items)
                {
                    // Every value is multiplied in, so a zero makes the product zero.
                    prod *= dv.SIValue;
                }
                double exp = 1 / n;
                gMean = Math.Pow(prod, exp);
            }
            return gMean;
        }

        /// <summary>
        /// Adds the squared distance of each SI value from the given mean. It returns 0 for an
        /// empty list.
        /// </summary>
        private double SumOfSquaresOfDeviations(double mean)
        {
            int c = this.lstData.Items.Count;
            if (c == 0) return 0;
            double ssqd = 0;
            foreach (DimensionalValue dv in this.lstData.Items)
                ssqd += Math.Pow((dv.SIValue - mean),2);
            return ssqd;
        }

        /// <summary>
        /// Groups values by exact double equality, in order of first appearance. Only a group whose
        /// count exceeds 1 can win. Because the comparison is strict, a tie goes to the group
        /// listed first: if 3 and 5 share the top count, 3 is returned.
        /// </summary>
        private double GetMode()
        {
            // Calculate and return the mode of the data set.
            int c = this.lstData.Items.Count;
            ArrayList modeList = new ArrayList();
            double tMode = 0;
            if (c > 0)
            {
                for (int i = 0; i < this.lstData.Items.Count; i++)
                {
                    DimensionalValue numValue = (DimensionalValue)this.lstData.Items[i];
                    bool found = false;
                    foreach (ModeValue mv in modeList)
                    {
                        if (mv.si == numValue.SIValue)
                        {
                            mv.cnt++;
                            found = true;
                            break;
                        }
                    }
                    if (!found) modeList.Add(new ModeValue(numValue.SIValue));
                }
                // double.MinValue is the sentinel for no repeated value, and
                // UpdateCalculatedValues checks for it.
                tMode = double.MinValue;
                int maxCount = 1;
                foreach (ModeValue mv in modeList)
                {
                    if (mv.cnt > maxCount)
                    {
                        tMode = mv.si;
                        maxCount = mv.cnt;
                    }
                }
            }
            return tMode;
        }

		/// <summary>
		/// Mean absolute distance from the given mean. It returns 0 for an empty list.
		/// </summary>
		private double AverageAbsoluteDeviations(double mean)
		{
			int c = this.lstData.Items.Count;
			if (c == 0) return 0;
			double aadev = 0;
			foreach (DimensionalValue dv in this.lstData.Items)
				aadev += Math.Abs(dv.SIValue - mean);
			return aadev / c;
		}

		/// <summary>
		/// Clear all values from list.
		/// </summary>
		public void Clear()
		{
			// When confirmation is on, the switch treats 1 as clear all and 0 as clear the
			// selected item, matching the positions of the button captions. Any other answer
			// leaves both lists unchanged. Either way the results are then recalculated.
			if (App.Settings.ConfirmClears)
			{
				int tResult = App.QuestionDialog(
					"Select clear action.", 
					"Confirm Statistics Clear", 
					0,
					2, new String[] {"Clear Selected Item", "Clear All", "Cancel"});
				switch (tResult)
				{
					case 1:
					{
						App.PushCursor();
						this.lstData.Items.Clear();
						// Emptying the results list makes the next calculation rebuild the items
						// with the units of whatever data is stored next.
						this.lstResults.Items.Clear();
						App.PopCursor();
						break;
					}
					case 0:
					{
						App.PushCursor();
						if (this.lstData.SelectedItem != null)
						{
							this.lstData.Items.Remove(this.lstData.SelectedItem);
							// Selection moves to the first remaining item; with none left the
							// results are emptied too, as Clear All does.
							if (this.lstData.Items.Count > 0)
								this.lstData.SelectedIndex = 0;
							else
								this.lstResults.Items.Clear();
						}
						App.PopCursor();
						break;
					}
				}
			}
			else
			{
				App.PushCursor();
				this.lstData.Items.Clear();
				this.lstResults.Items.Clear();
				App.PopCursor();
			}
            RefreshItems();
		}
		/// <summary>
		/// The first stored value sets the quantity type for the whole list. A value of another
		/// type prompts the user: answer 0 clears both lists and accepts it, answer 1 converts it
		/// to a unit the user picks from the first value's quantity type, and answer 2 cancels.
		/// Declining the unit choice also cancels.
		/// </summary>
		public void Store(DimensionalValue dv)
		{
            bool OK = true;

            if (this.lstData.Items.Count > 0)
            {
                // Check and see if convertible.
                DimensionalValue dr = (DimensionalValue)this.lstData.Items[0];
                if (dv.UnitDefinition.QuantityType != dr.UnitDefinition.QuantityType)
                {
                    int d = App.QuestionDialog("Value cannot be added because its " +
                        "units are incompatible with the values currently in the list.", "Statistics Store Error",
                        0, 1, 
                        new String[] {"Clear Current List and Add", "Change Current Value Units" ,"Cancel"});
                    if (d == 0)
                    {
                        this.lstData.Items.Clear();
                        this.lstResults.Items.Clear();
                    }
                    else if (d == 1)
                    {
                        string units = dr.UnitDefinition.QuantityType.Name;
                        // The units offered come from the existing quantity type, so the converted
                        // value matches the list without a second check.
                        UnitDefinition ud = App.QuestionDialog("This command requires '" + units + "' units. " +
                            "Reset units below or cancel.", "Invalid Units", dr.UnitDefinition.QuantityType.UnitDefinitions);
                        if (ud != null)
                        {
                            dv.SetUnitsForCurrentValue(ud);
                            App.MainDisplay.Invalidate();
                        }
                        else
                            OK = false;
                    }
                    else if (d == 2)
                        OK = false;
                }
            }
            if (OK)
            {
                // The caller's value is also marked non-editable. The list receives the result of
                // dv.Copy(), not dv itself.
                dv.Editable = false;
                DimensionalValue cv = dv.Copy();
                cv.Editable = false;
                this.lstData.Items.Add(cv);
                RefreshItems();
            }
        }
		/// <summary>
		/// Counts whichever list the current tab shows.
		/// </summary>
		public int ItemCount
		{
			get
			{
				return this.tabs.SelectedTab == (int)Enums.StatTabs.Values ? 
					this.lstData.Items.Count : this.lstResults.Items.Count;
			}
		}
		/// <summary>
		/// Falls back to the first item when nothing is selected. With the shown list empty,
		/// Items[0] throws, so check ItemCount first.
		/// </summary>
		public DimensionalValue SelectedDVObject
		{
			get
			{
				return this.tabs.SelectedTab == (int)Enums.StatTabs.Values ? 
					(this.lstData.SelectedIndex >= 0 ? (DimensionalValue)this.lstData.SelectedItem : (DimensionalValue)this.lstData.Items[0]) :
					(this.lstResults.SelectedIndex >= 0 ? (DimensionalValue)this.lstResults.SelectedItem : (DimensionalValue)this.lstResults.Items[0]);
			}
		}
		/// <summary>
		/// Unlike SelectedDVObject, this does nothing when the shown list has no selection.
		/// </summary>
		public void Recall()
		{
			DimensionalValue dv;
            if (this.tabs.SelectedTab == (int)Enums.StatTabs.Values)
            {
                if (this.lstData.SelectedIndex >= 0)
                {
                    dv = (DimensionalValue)this.lstData.SelectedItem;
                    if (dv != null)
                        App.RecallValue(dv);
                }
            }
            else if (this.lstResults.SelectedIndex >= 0)
            {
                dv = (DimensionalValue)this.lstResults.SelectedItem;
                if (dv != null)
                    App.RecallValue(dv);
            }
		}

		/// <summary>
		/// Recalculates, then repaints only the visible list. On the Displayed tab it paints the
		/// captions immediately through CreateGraphics rather than waiting for OnPaint. Exceptions
		/// are swallowed.
		/// </summary>
		private void RefreshItems()
		{
			try
			{
                UpdateCalculatedValues();
                // Refresh the appropriate listbox.
				if (this.tabs.SelectedTab == (int)Enums.StatTabs.Values)
					this.lstData.Refresh();
				else
					this.lstResults.Refresh();
                if (this.tabs.SelectedTab == (int)Enums.StatTabs.Displayed)
                {
                    Graphics graphics = this.CreateGraphics();
                    this.DrawResultLabels(graphics);
                    graphics.Dispose();
                }
			}
			catch {}
		}

        /// <summary>
        /// Captions are spaced 18 pixels apart to match the result rows, so any change in row
        /// height must be made here too. The white rectangle is 104 pixels wide and covers the
        /// strip left of the results list, which starts at 105.
        /// </summary>
        private void DrawResultLabels(Graphics graphics)
        {
            // Only do this if the selected result is the results tab.
            if (selectedTab == (int)Enums.StatTabs.Displayed)
            {
                int t = this.tabs.Height + 6;
                // Clear the label area of the statistics results.
                graphics.FillRectangle(App.Brushes.White, 0, 
                    this.tabs.Bottom + 6, 
                    104, 
                    this.Height-(this.tabs.Bottom + 6));

                // Now draw the label.
                int j = t-(18 * this.lstResults.TopIndex);
                if (j >= t)
                    graphics.DrawString("Number of values:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t)
                    graphics.DrawString("Minimum:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t)
                    graphics.DrawString("Maximum:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t)
                    graphics.DrawString("Range:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t)
                    graphics.DrawString("Sum:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                // From here on, captions below the control's bottom edge are also skipped. The
                // first five only need to be below the tab area.
                if (j >= t && j < this.Height)
                    graphics.DrawString("Mean:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Geometric mean:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Median:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Mode:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Avg abs dev:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Sum of sqr devs:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Variance:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Standard deviation:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Population variance:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
                j += 18;
                if (j >= t && j < this.Height)
                    graphics.DrawString("Population std dev:", App.Fonts.Regular8, App.Brushes.Black, 2, j);
            }
        }

        /// <summary>
        /// Redraws the captions straight onto the control whenever the results list scrolls.
        /// </summary>
        private void lstResults_ScrollChanged(object sender, EventArgs e)
        {
            Graphics graphics = this.CreateGraphics();
            this.DrawResultLabels(graphics);
            graphics.Dispose();
        }

        /// <summary>
        /// Recalculates before the normal repaint, so any Refresh call shows current statistics.
        /// </summary>
        public override void Refresh()
        {
            this.RefreshItems();
            base.Refresh();
        }

        /// <summary>
        /// Appends up to 1000 lines from the file to the current data. Lines go straight into the
        /// list, without Store's unit check. Each line is split on App.DataSeperator, and on commas
        /// if that gives one field. At least six fields are needed, in SaveData's order: index,
        /// quantity-type name, unit symbol, SI value, fraction denominator and display-as-decimal.
        /// A line that fails to parse is skipped, and a read error stops the loop.
        /// </summary>
        public void ReadData(string dataFilePath)
        {
            if (!File.Exists(dataFilePath)) return;
            StreamReader sr = new StreamReader(dataFilePath);
            string t;
            for (int i = 0; i < 1000; i++)
            {
                try
                {
                    t = sr.ReadLine();
                    if (t == null) 
                        break;
                    string[] p = t.Split(App.DataSeperator.ToCharArray());
                    if (p.Length == 1)
                        p = t.Split(new char[] {','});
                    if (p.GetUpperBound(0) >= 5)
                    {
                        string q = p[1];
                        // Lines whose quantity type is "Other" are skipped.
                        if (q != "Other")
                        {
                            try
                            {
                                this.lstData.Items.Add(
                                    new DimensionalValue(Convert.ToDouble(p[3]), 
                                        App.QuantityTypes[q].UnitDefinitions[p[2]], 
                                        false, Convert.ToInt32(p[4]), 
                                        Convert.ToBoolean(p[5])));
                            }
                            catch {}
                        }
                    }
                }
                catch { break; }
            }
            sr.Close();
            this.RefreshItems();
        }

        /// <summary>
        /// Replaces the file with one line per value, fields joined by App.DataSeperator in the
        /// order ReadData expects. Values without a unit definition are skipped, and each saved
        /// value is marked non-editable. The first error shows a message and stops writing, but the
        /// writer is still closed.
        /// </summary>
        public void SaveData(string dataFilePath)
        {
            if (File.Exists(dataFilePath)) File.Delete(dataFilePath);
            StreamWriter sw = new StreamWriter(dataFilePath);
            for (int i = 0; i < this.lstData.Items.Count; i++)
            {
                try
                {
                    DimensionalValue dv = (DimensionalValue)this.lstData.Items[i];
                    if (dv != null && dv.UnitDefinition != null)
                    {
                        if (dv.Editable) dv.Editable = false;
                        sw.WriteLine(i + App.DataSeperator
                            + dv.UnitDefinition.QuantityType.Name + App.DataSeperator
                            + dv.UnitDefinition.Symbol + App.DataSeperator
                            + dv.SIValue + App.DataSeperator
                            + dv.fractionDenominator + App.DataSeperator
                            + dv.DisplayAsDecimal);
                    }
                }
                catch (Exception err)
                {
                    MessageBox.Show("Error Saving Statistics Data:" + err.Message, App.Title);
                    break;
                }
            }
            sw.Close();
        }
        /// <summary>
        /// Passes on the list's event with the list's original sender, so handlers receive the
        /// value to convert.
        /// </summary>
        private void FireConvertValue(object sender, EventArgs e)
        {
            if (this.ConvertValue != null) this.ConvertValue(sender, e);
        }
        /// <summary>
        /// Writes a text report to the caller's writer, which this method does not close. It writes
        /// the fifteen results in their positional order and then every stored value numbered from
        /// 1. Nothing is written when there is no data, and exceptions are swallowed.
        /// </summary>
        public void FormatAndSave(StreamWriter sw)
        {
            try
            {
                if (this.lstData.Items.Count > 0)
                {
                    sw.WriteLine("Results:");
                    int j = 0;
                    sw.WriteLine("Number of values:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Min:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Max:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Range:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Sum:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Mean:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Geometric Mean:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Median:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Mode:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Avg Abs Dev:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Sum of Sqr Devs:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Variance:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Standard Deviation:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Population Variance:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Population Std Dev:  " + DrawValue.CleanupDisplayText(
                        (DimensionalValue)this.lstResults.Items[j]));
                    j ++;
                    sw.WriteLine("Data:");
                    // A value that fails to format is left out, and its number is skipped in the
                    // report.
                    for (int i = 1; i <= this.lstData.Items.Count; i++)
                    try
                    {
                        sw.WriteLine("  " + i + ": " + DrawValue.CleanupDisplayText(
                            (DimensionalValue)this.lstData.Items[i-1]));
                    }
                    catch{}
                }
            }
            catch{}
        }
		#endregion
        #endregion
    }
}
