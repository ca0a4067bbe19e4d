/*
 * Shows reference data on three tabs: Elements (0), Constants (1) and Recent (2). The user can
 * recall a selected item's value into the app or open a details dialog for it. The tab strip sets
 * selectedTab, and UpdateTabs then decides which of the stacked lists (or the periodic table) is
 * visible. On the Elements and Constants tabs a hand-drawn dropdown opens a group list, and
 * picking a group reloads the matching list. The dropdown, Details and Recall buttons are slices
 * of two prebuilt 240-pixel strips, one normal and one pressed. A press and release over the same
 * slice runs that button's action, and each recall from Elements or Constants pushes the item onto
 * the front of the Recent list.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using Valsara.Advantage.Enums;
using Valsara.Advantage.Forms;

namespace Valsara.Advantage.Controls
{
	#region References class
	
	public class References : System.Windows.Forms.Control
	{
		#region Data
		
		private ReferenceValueListBox lstConstants;
		private ReferenceValueListBox lstRecent;
		private ReferenceValueListBox lstElements;
		private SuperscriptListBox cboConstantGroups;
		private SuperscriptListBox cboElementGroups;
		private PeriodicTable periodicTable;
		private CalcImageTabs tabs;

		/// <summary>
		/// Mirrors tabs.SelectedTab after every tab click. The constructor replaces this starting
		/// value before UpdateTabs first reads it.
		/// </summary>
		private int selectedTab = 3;
		
		private Constants constants;
		
		/// <summary>
		/// Set by casting the group list's SelectedIndex, so a list position and an enum value must
		/// line up.
		/// </summary>
		private ElementGroups selectedElementGroup = 0;
		private ConstantGroups selectedConstantGroup = 0;
		/// <summary>
		/// These rectangles are in control coordinates, but their X also picks the column in the
		/// button strips, whose single row starts at y 0.
		/// </summary>
		private Rectangle recDropdown;
		private Rectangle recRecall;
		private Rectangle recDetails;

		/// <summary>
		/// Normal and pressed images of the whole button row, built once by DrawImages and sliced
		/// by RepaintRegion and Details.
		/// </summary>
		private Bitmap buttonImage;
		private Bitmap buttonImagePressed;
		
		/// <summary>
		/// Built lazily by LoadElements. Slot N holds the Items index of the element with atomic
		/// number N, and 255 marks an empty slot. Atomic numbers must be below 120, and Items
		/// indexes must be below 255.
		/// </summary>
		private byte[] elementNumericList = null;

		/// <summary>
		/// The region under the last mouse press, so that OnMouseUp can require the release to land
		/// in the same region.
		/// </summary>
		private MouseRegions lastMouseRegion = MouseRegions.None;
		
		private enum MouseRegions
		{
			None,
			Dropdown,
			Details,
			Recall
		}
		#endregion
		#region Constructor
		
		/// <summary>
		/// Builds the page on the Elements tab, showing the periodic table.
		/// </summary>
		public References()
		{
			this.BackColor = Color.White;
			// The tab strip sits at the top, the dropdown, Details and Recall buttons share the
			// row just under it, and the lists and the periodic table fill the rest.
			this.tabs = new CalcImageTabs(this, TabTypes.References, 0, 0, 3,
				DrawTabs.TopTabWidth(TabTypes.References), true, 0);
			// The tab strip's MouseDown is what switches pages; see tabs_MouseDown.
			this.tabs.MouseDown += new MouseEventHandler(this.tabs_MouseDown);
			this.Controls.Add(this.tabs);

			// All three fit the 240-pixel strip that DrawImages draws.
			this.recDropdown = new Rectangle(2, this.tabs.Bottom, 128, 18);
			this.recDetails = new Rectangle(134, this.tabs.Bottom, 50, 18);
			this.recRecall = new Rectangle(188, this.tabs.Bottom, 50, 18);

			this.lstConstants = new ReferenceValueListBox();
			// All three lists sit at the same spot under the button row, and only the one that
			// matches the tab is made visible.
			this.lstConstants.Location = new Point(0, this.recDropdown.Bottom);
			this.Controls.Add(this.lstConstants);
			this.lstRecent = new ReferenceValueListBox();
			this.lstRecent.Location = this.lstConstants.Location;
			this.Controls.Add(this.lstRecent);
			this.lstElements = new ReferenceValueListBox();
			this.lstElements.Location = this.lstConstants.Location;
			this.Controls.Add(this.lstElements);
			this.periodicTable = new PeriodicTable();
			// The table shares the lists' top-left corner but gets its own height in OnResize.
			this.periodicTable.Location = this.lstConstants.Location;
			this.Controls.Add(this.periodicTable);

			this.cboConstantGroups = new SuperscriptListBox();
			// The group lists stay hidden until the dropdown is clicked. Both share the LostFocus
			// and KeyDown handlers that close them.
			this.cboConstantGroups.Visible = false;
			this.cboConstantGroups.SelectedIndexChanged += new EventHandler(this.cboConstantGroups_SelectedIndexChanged);
			this.cboConstantGroups.LostFocus += new EventHandler(this.DropdownList_LostFocus);
			this.cboConstantGroups.KeyDown += new KeyEventHandler(this.DropDownList_KeyDown);
			this.Controls.Add(this.cboConstantGroups);
			this.cboElementGroups = new SuperscriptListBox();
			this.cboElementGroups.Visible = false;
			this.cboElementGroups.SelectedIndexChanged += new EventHandler(this.cboElementGroups_SelectedIndexChanged);
			this.cboElementGroups.LostFocus += new EventHandler(this.DropdownList_LostFocus);
			this.cboElementGroups.KeyDown += new KeyEventHandler(this.DropDownList_KeyDown);
			this.Controls.Add(this.cboElementGroups);

			this.constants = new Constants();

			// The strips must exist before the groups load, because a group change repaints the
			// dropdown.
			this.DrawImages();
			this.LoadConstantGroups();
			this.LoadElementGroups();

			// Syncs with the strip's starting tab and then shows only the matching list.
			this.selectedTab = this.tabs.SelectedTab;
			this.UpdateTabs();
		}
		
		#endregion
		#region Public
		
		/// <summary>
		/// Acts on the current tab's selection and does nothing when nothing is selected. Items
		/// recalled from Recent are not re-added, so the Recent order stays unchanged.
		/// </summary>
		public void Recall()
		{
			switch (tabs.SelectedTab)
			{
				case 1:
					if (this.lstConstants.SelectedIndex >= 0)
						this.Recall((IReferenceItem)this.lstConstants.SelectedItem, true);
					break;

				case 0:
					// In the periodic table view the list is hidden, so the table's own selection
					// is used instead.
					if (this.selectedElementGroup == ElementGroups.PeriodicTable)
						this.Recall(this.periodicTable.SelectedElement, true);
					else if (this.lstElements.SelectedIndex >= 0)
						this.Recall((IReferenceItem)this.lstElements.SelectedItem, true);
					break;

				case 2:
					if (this.lstRecent.SelectedIndex >= 0)
						this.Recall((IReferenceItem)this.lstRecent.SelectedItem, false);
					break;
			}
		}
		
		public void Recall(IReferenceItem referenceItem, bool addToRecent)
		{
			// The item's unit text chooses the unit definition, and the parsed number is set in
			// those units.
			UnitDefinition ud = DimensionalMath.GetUnitDefinition(referenceItem.GetUnits());
			DimensionalValue val = new DimensionalValue(0, ud, false, 0, true);
			string valueString = referenceItem.GetValue();
			// replace symbols [ and ] with nothing  
			// Just need the number portion.
			valueString = valueString.Replace("[","");
			valueString = valueString.Replace("]","");
			val.SetValueForCurrentUnits(Convert.ToDouble(valueString), false);
			
			App.RecallValue(val);
			
			if (addToRecent)
			{
				// Only the newest entry is checked, so recalling A twice in a row keeps one A, but
				// A, B, A leaves three entries.
				if ((this.lstRecent.Items.Count > 0) &&
					(referenceItem.Equals(this.lstRecent.Items[0])))
					return;
			
				this.lstRecent.Items.Insert(0, referenceItem);
				// The cap is 20: the 21st insert drops index 20, which is the oldest entry.
				if (this.lstRecent.Items.Count > 20)
					this.lstRecent.Items.RemoveAt(20);
			}
		}
		
		/// <summary>
		/// Uses the same tab dispatch as Recall() but opens the details dialog instead.
		/// </summary>
		public void Details()
		{	
			switch (tabs.SelectedTab)
			{
				case 1:
					if (this.lstConstants.SelectedIndex >= 0)
						
						this.Details((IReferenceItem)this.lstConstants.SelectedItem);
					break;

				case 0:
					if (this.selectedElementGroup == ElementGroups.PeriodicTable)
						this.Details(this.periodicTable.SelectedElement);
					else if (this.lstElements.SelectedIndex >= 0)
						this.Details((IReferenceItem)this.lstElements.SelectedItem);
					break;

				case 2:
					if (this.lstRecent.SelectedIndex >= 0)
						this.Details((IReferenceItem)this.lstRecent.SelectedItem);
					break;
			}
		}
		
		public void Details(IReferenceItem referenceItem)
		{
			// Every detail line comes from the item itself. ReferenceDetail entries pass this call
			// on to their parent.
			ReferenceDetail[] referenceDetails = referenceItem.GetReferenceDetails(); ;

			// Copies the Recall button's slice out of each strip. The source column is recRecall.X
			// and the row starts at 0, because each strip is one button-row tall.
			Bitmap image = new Bitmap(recRecall.Width, recRecall.Height);
			Graphics graphics = Graphics.FromImage(image);

			graphics.DrawImage(this.buttonImage, new Rectangle(0, 0, recRecall.Width, recRecall.Height),
				new Rectangle(recRecall.X, 0, recRecall.Width, recRecall.Height), GraphicsUnit.Pixel);
			graphics.Dispose();

			Bitmap imagePressed = new Bitmap(recRecall.Width, recRecall.Height);
			graphics = Graphics.FromImage(imagePressed);

			graphics.DrawImage(this.buttonImagePressed, new Rectangle(0, 0, recRecall.Width, recRecall.Height),
				new Rectangle(recRecall.X, 0, recRecall.Width, recRecall.Height), GraphicsUnit.Pixel);
			graphics.Dispose();

			// ShowDialog blocks until the dialog closes, so the dialog is disposed only after the
			// user is done with it.
			frmReferenceDetails dialog = new frmReferenceDetails(this, referenceDetails, image, imagePressed);
			dialog.ShowDialog();
			dialog.Dispose();
		}
		
		#endregion
		#region Private
		
		private void UpdateTabs()
		{
			switch (this.selectedTab)
			{
				// Neither lstElements nor periodicTable is shown here. The group handler picks one
				// of them and reloads the list.
				case 0: // Elements
					this.lstConstants.Visible = false;
					this.lstRecent.Visible = false;
					this.cboElementGroups_SelectedIndexChanged(this, new EventArgs());
					break;
				case 1: // Constants
					this.lstElements.Visible = false;
					this.periodicTable.Visible = false;
					this.lstRecent.Visible = false;
					this.lstConstants.Visible = true;
					// Reloads the constants for the current group and shows its name in the
					// dropdown.
					this.cboConstantGroups_SelectedIndexChanged(this, new EventArgs());
					break;
				default: // Recent or error
					this.lstConstants.Visible = false;
					this.lstElements.Visible = false;
					this.periodicTable.Visible = false;
					this.lstRecent.Visible = true;
					break;
			}
			// Redraws the dropdown so its caption matches the new tab; on Recent it is blanked to
			// white.
			this.RepaintRegion(MouseRegions.Dropdown, false);
		}
		
		private void LoadConstantGroups()
		{
			// Adds nine group names in enum order, so list index i maps back to (ConstantGroups)i
			// in the selection handler.
			for (int i = 0; i < 9; i++)
				this.cboConstantGroups.Items.Add(Names.GetName((ConstantGroups)i));
			
			this.cboConstantGroups.SelectedIndex = 0;
		}
		
		private void LoadElementGroups()
		{
			// Adds twelve names in enum order, for the same index-to-enum cast in
			// cboElementGroups_SelectedIndexChanged.
			for (int i = 0; i < 12; i++)
				this.cboElementGroups.Items.Add(Names.GetName((ElementGroups)i));
				
			this.cboElementGroups.SelectedIndex = 0;
		}
		
		private void LoadConstants()
		{
			// The busy cursor is pushed here and popped at the end of this method.
			App.PushCursor();

			Constants.Constant[] constants = this.constants.Items;
			
			this.lstConstants.Items.Clear();
			
			if (this.selectedConstantGroup == ConstantGroups.All)
			{
				// Start at 1 so we skip over a bogus constant.
				for (int i = 1; i < constants.Length; i++)
					this.lstConstants.Items.Add(constants[i]);
			}
			else
			{
				// The filtered loop also starts at 1, so entry 0 is left out of every group.
				for (int i = 1; i < constants.Length; i++)
				{
					if (constants[i].Group == this.selectedConstantGroup)
						this.lstConstants.Items.Add(constants[i]);
				}
			}
			
			// Selecting the first row gives Recall and Details a target at once; an empty group
			// leaves the selection at -1, and they do nothing.
			if (this.lstConstants.Items.Count > 0)
				this.lstConstants.SelectedIndex = 0;

			App.PopCursor();
		}
		
		private void LoadElements()
		{
			App.PushCursor();

			Elements.Element[] elements = Elements.Items;
			
			this.lstElements.Items.Clear();
			
			switch (this.selectedElementGroup)
			{
				case ElementGroups.PeriodicTable:
				// The periodic table view and the alphabetical list both take Items in its stored
				// order.
				case ElementGroups.AllAlpha:
					// Alpha list should be sorted by symbol. Since this is the
					// orginial list, it is already sorted.
					for (int i = 0; i < elements.Length; i++)
						this.lstElements.Items.Add(elements[i]);
					break;
					
				case ElementGroups.AllNumeric:
					// Sort by atomic number...
					if (this.elementNumericList == null)
					{
						this.elementNumericList = new byte[120];
						for (int i = 0; i < this.elementNumericList.Length; i++)
							this.elementNumericList[i] = 255; // empty
						
						// For example, if Items[5] has atomic number 8, then slot 8 holds 5.
						for (int i = 0; i < elements.Length; i++)
							this.elementNumericList[elements[i].AtomicNumber] = (byte)i;
					}
					
					// Walking the slots in ascending order yields atomic-number order. For
					// example, slot 1 comes before slot 2 no matter where those elements sit in
					// Items.
					for (int i = 0; i < this.elementNumericList.Length; i++)
					{
						if (this.elementNumericList[i] < 255)
							this.lstElements.Items.Add(elements[this.elementNumericList[i]]);
					}

					break;
					
				case ElementGroups.AlkaliMetals:
				case ElementGroups.AlkalineEarthMetals:
				case ElementGroups.TransitionMetals:
				case ElementGroups.LanthanideSeries:
				case ElementGroups.ActinideSeries:
				case ElementGroups.OtherMetals:
				case ElementGroups.Nonmetals:
				case ElementGroups.NobleGases:
				case ElementGroups.Other:
					// List should be already sorted by symbol
					for (int i = 0; i < elements.Length; i++)
					{
						// Keeps only the elements of the chosen group, in Items order.
						if (elements[i].ElementGroup == this.selectedElementGroup)
							this.lstElements.Items.Add(elements[i]);
					}
					break;
			}
			
			if (this.lstElements.Items.Count > 0)
				this.lstElements.SelectedIndex = 0;
				
			App.PopCursor();
		}
		
		#endregion
		#region Event management
		
		protected override void OnResize(EventArgs e)
		{
			// Both heights come out as Height - tabs.Bottom - 19, because the lists start at
			// tabs.Bottom + 18. For example, with Height 300 and tabs.Bottom 20, each is 261
			// pixels tall.
			this.lstConstants.Size = new Size(this.Width, this.Height - this.lstConstants.Top - 1);
			this.lstRecent.Size = this.lstConstants.Size;
			this.lstElements.Size = this.lstConstants.Size;
			this.periodicTable.Size = new Size(this.Width, this.Height - this.tabs.Bottom - 19);
			
			base.OnResize(e);
		}
		
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The strip is drawn at x 0, so its columns line up with the button rectangles.
			pe.Graphics.DrawImage(this.buttonImage, 0, this.recDropdown.Top, this.buttonImage.Width, this.buttonImage.Height);
			// Adds the group caption, or the blank box on Recent, on top of the plain strip.
			this.RepaintRegion(MouseRegions.Dropdown, false);
			
			base.OnPaint (pe);
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.lastMouseRegion = this.GetMouseRegion(e.X, e.Y);
			// A press on a button shows it pressed. A press anywhere else on the control closes
			// whichever group list is open.
			if (this.lastMouseRegion != MouseRegions.None)
				this.RepaintRegion(this.lastMouseRegion, true);
			else
			{
				this.cboConstantGroups.Visible = false;
				if (this.cboElementGroups != null)
					this.cboElementGroups.Visible = false;
			}
			base.OnMouseDown (e);
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (this.lastMouseRegion != MouseRegions.None)
			{
				// The action runs only if the release lands in the region that was pressed, so
				// dragging off a button cancels it. The button is redrawn unpressed either way.
				if (this.lastMouseRegion == this.GetMouseRegion(e.X, e.Y))
					this.ProcessRegionClick(this.lastMouseRegion);
			
				this.RepaintRegion(this.lastMouseRegion, false);
			
				this.lastMouseRegion = MouseRegions.None;
			}
			base.OnMouseUp (e);
		}
		
		private MouseRegions GetMouseRegion(int x, int y)
		{
			// The right and bottom edges are inclusive, so x 130 still counts as the dropdown. The
			// columns 131 to 133 and 185 to 187 fall between buttons and return None.
			if ((this.recDropdown.X <= x) &&
				(this.recDropdown.X + this.recDropdown.Width >= x) &&
				(this.recDropdown.Y <= y) &&
				(this.recDropdown.Y + this.recDropdown.Height >= y))
				return MouseRegions.Dropdown;
			
			if ((this.recDetails.X <= x) &&
				(this.recDetails.X + this.recDetails.Width >= x) &&
				(this.recDetails.Y <= y) &&
				(this.recDetails.Y + this.recDetails.Height >= y))
				return MouseRegions.Details;
				
			if ((this.recRecall.X <= x) &&
				(this.recRecall.X + this.recRecall.Width >= x) &&
				(this.recRecall.Y <= y) &&
				(this.recRecall.Y + this.recRecall.Height >= y))
				return MouseRegions.Recall;
			
			return MouseRegions.None;
		}
		
		private void ProcessRegionClick(MouseRegions mouseRegion)
		{
			App.KeyClick();
			switch (mouseRegion)
			{
				case MouseRegions.Dropdown:
					// The recent tab has no groups, so a click on its blank dropdown opens nothing.
					if (this.selectedTab == 1)  // Constants group window
					{
						if (this.cboConstantGroups.Visible)
							this.cboConstantGroups.Visible = false;
						else
						{
							// Opens the list just under the dropdown, 2 pixels wider than it, and
							// reaching down to the bottom of the control.
							this.cboConstantGroups.Bounds =
								new Rectangle(this.recDropdown.X, this.recDropdown.Bottom, this.recDropdown.Width + 2,
								this.Height - this.recDropdown.Bottom);
									
							// BringToFront lifts the list above the stacked lists and the table.
							// Focus lets LostFocus close the list again later.
							this.cboConstantGroups.BringToFront();
							this.cboConstantGroups.Visible = true;
							this.cboConstantGroups.Focus();
						}
					}
					else if (this.selectedTab == 0) // Elements group window
					{
						if (this.cboElementGroups.Visible)
							this.cboElementGroups.Visible = false;
						else
						{
							this.cboElementGroups.Bounds =
								new Rectangle(this.recDropdown.X, this.recDropdown.Bottom, this.recDropdown.Width + 2,
								this.Height - this.recDropdown.Bottom);
									
							this.cboElementGroups.BringToFront();
							this.cboElementGroups.Visible = true;
							this.cboElementGroups.Focus();
						}
					}
					break;
					
				case MouseRegions.Details:
					this.Details();
					break;
					
				case MouseRegions.Recall:
					this.Recall();
					break;
			}
		}
		
		#endregion
		#region Buttons
		
		private void DrawImages()
		{
			// Every button rectangle fits within 240 columns: the dropdown covers 2 to 130 and
			// Recall ends at 238.
			int imageWidth = 240;
			int imageHeight = recDropdown.Height;
			buttonImage = new Bitmap(imageWidth, imageHeight);
			Graphics graphics = Graphics.FromImage(buttonImage);
			SolidBrush text = new SolidBrush(Color.FromArgb(159, 159, 159));
			SolidBrush gray = new SolidBrush(Color.FromArgb(193, 193, 193));
			SolidBrush orange = new SolidBrush(Color.FromArgb(235, 185, 130));
			SolidBrush edit = new SolidBrush(Color.FromArgb(246, 248, 255));
			// Clear the background
			graphics.FillRectangle(App.Brushes.White, 0, 0, imageWidth, imageHeight);
			// Draw the outline for the dropdown
			graphics.FillRectangle(gray, recDropdown.X, 0, recDropdown.Width, recDropdown.Height);
			// Draw the edit part of the dropdown in color
			graphics.FillRectangle(edit, recDropdown.X + 1, 1, recDropdown.Width - 12, recDropdown.Height - 2);
			// The two edit fills leave gray columns at the dropdown's left and right edges and at
			// X + Width - 11. With X 2 and Width 128, that gray divider is at column 119, just
			// before the arrow box at 120 to 128.
			graphics.FillRectangle(edit, recDropdown.X + recDropdown.Width - 10, 1, 9, recDropdown.Height - 2);

			// Draw the arrow button
			Bitmap arrowDDBlack = App.Images.ArrowDDBlack;
			graphics.DrawImage(arrowDDBlack, new Rectangle(recDropdown.X + recDropdown.Width - 8,
				(recDropdown.Height - arrowDDBlack.Height) / 2 + 1, arrowDDBlack.Width, arrowDDBlack.Height),
				0, 0, arrowDDBlack.Width, arrowDDBlack.Height, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);

			// Create and draw the generic button control
			Bitmap button = new Bitmap(recRecall.Width, recRecall.Height);
			Graphics ctlGraphics = Graphics.FromImage(button);
			ctlGraphics.FillRectangle(App.Brushes.Black, 0, 0, recRecall.Width, recRecall.Height);
			ctlGraphics.FillRectangle(orange, 1, 1, recRecall.Width - 2, recRecall.Height - 2);
			Bitmap tlCorner;
			Bitmap trCorner;
			Bitmap brCorner;
			Bitmap blCorner;
			// Each 5 by 5 corner image is laid over a corner of the face using the Transparent
			// attributes.
			App.DrawUtilities.GetButtonCorners(out tlCorner, out trCorner, out brCorner, out blCorner,
				App.Brushes.White, false);
			ctlGraphics.DrawImage(tlCorner, new Rectangle(0, 0, 5, 5), 0, 0, 5, 5,
				GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			ctlGraphics.DrawImage(trCorner, new Rectangle(recRecall.Width - 5, 0, 5, 5), 0, 0, 5, 5,
				GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			ctlGraphics.DrawImage(brCorner, new Rectangle(recRecall.Width - 5, recRecall.Height - 5, 5, 5),
				0, 0, 5, 5, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			ctlGraphics.DrawImage(blCorner, new Rectangle(0, recRecall.Height - 5, 5, 5), 0, 0, 5, 5,
				GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			
			// Draw the generic button over the recall and details areas
			graphics.DrawImage(button, new Rectangle(recDetails.X, 0, recDetails.Width, recDetails.Height),
				0, 0, button.Width, button.Height, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			graphics.DrawImage(button, new Rectangle(recRecall.X, 0, recRecall.Width, recRecall.Height),
				0, 0, button.Width, button.Height, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);

			// Draw the button text on top of the generic button
			string text1 = "Recall";
			SizeF size1 = graphics.MeasureString(text1, App.Fonts.Regular8);
			graphics.DrawString(text1, App.Fonts.Regular8, App.Brushes.Black,
				recRecall.X + ((recRecall.Width - size1.Width) / 2),
				(recRecall.Height - size1.Height) / 2);

			text1 = "Details";
			size1 = graphics.MeasureString(text1, App.Fonts.Regular8);
			graphics.DrawString(text1, App.Fonts.Regular8, App.Brushes.Black,
				recDetails.X + ((recDetails.Width - size1.Width) / 2),
				(recDetails.Height - size1.Height) / 2);

			// Create the image for a pressed button
			buttonImagePressed = new Bitmap(buttonImage);
			graphics.Dispose();
			graphics = Graphics.FromImage(buttonImagePressed);

			// Redo the generic button as pressed
			ctlGraphics.FillRectangle(App.Brushes.Black, 0, 0, recRecall.Width, recRecall.Height);
			SolidBrush brush = new SolidBrush(Color.FromArgb(250, 250, 230));
			ctlGraphics.FillRectangle(brush, 1, 1, recRecall.Width - 2, recRecall.Height - 2);
			brush.Dispose();
			ctlGraphics.DrawImage(tlCorner, new Rectangle(0, 0, 5, 5), 0, 0, 5, 5,
				GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			ctlGraphics.DrawImage(trCorner, new Rectangle(recRecall.Width - 5, 0, 5, 5), 0, 0, 5, 5,
				GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			ctlGraphics.DrawImage(brCorner, new Rectangle(recRecall.Width - 5, recRecall.Height - 5, 5, 5),
				0, 0, 5, 5, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			ctlGraphics.DrawImage(blCorner, new Rectangle(0, recRecall.Height - 5, 5, 5), 0, 0, 5, 5,
				GraphicsUnit.Pixel, App.ImageAttributes.Transparent);

			ctlGraphics.Dispose();
			// Draw the generic button over the recall and details areas
			graphics.DrawImage(button, new Rectangle(recDetails.X, 0, recDetails.Width, recDetails.Height),
				0, 0, button.Width, button.Height, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			graphics.DrawImage(button, new Rectangle(recRecall.X, 0, recRecall.Width, recRecall.Height),
				0, 0, button.Width, button.Height, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			button.Dispose();

			// Draw the edit part of the pressed dropdown control
			graphics.FillRectangle(App.Brushes.Black, recDropdown.X + recDropdown.Width - 10, 1, 9,
				recDropdown.Height - 2);
			Bitmap arrowDDWhite = App.Images.ArrowDDWhite;
			graphics.DrawImage(arrowDDWhite, new Rectangle(recDropdown.X + recDropdown.Width - 8,
				(recDropdown.Height - arrowDDWhite.Height) / 2 + 1, arrowDDWhite.Width, arrowDDWhite.Height),
				0, 0, arrowDDWhite.Width, arrowDDWhite.Height, GraphicsUnit.Pixel,
				App.ImageAttributes.Transparent);

			text1 = "Recall";
			size1 = graphics.MeasureString(text1, App.Fonts.Regular8);
			// Pressed labels use the lighter gray text brush instead of black.
			graphics.DrawString(text1, App.Fonts.Regular8, text,
				recRecall.X + ((recRecall.Width - size1.Width) / 2),
				(recRecall.Height - size1.Height) / 2);

			text1 = "Details";
			size1 = graphics.MeasureString(text1, App.Fonts.Regular8);
			graphics.DrawString(text1, App.Fonts.Regular8, text,
				recDetails.X + ((recDetails.Width - size1.Width) / 2),
				(recDetails.Height - size1.Height) / 2);

			graphics.Dispose();
			text.Dispose();
			gray.Dispose();
			orange.Dispose();
			edit.Dispose();
		}
		
		private void RepaintRegion(MouseRegions mouseRegion, bool pressed)
		{
			Rectangle rect;
			
			switch (mouseRegion)
			{
				case MouseRegions.Dropdown:
					rect = this.recDropdown;
					break;
				case MouseRegions.Details:
					rect = this.recDetails;
					break;
				case MouseRegions.Recall:
					rect = this.recRecall;
					break;
				// None has no rectangle, so the whole control is invalidated instead.
				default:
					this.Invalidate();
					return;
			}
			
			// Draws straight onto the control instead of waiting for a paint pass, so a press
			// shows at once.
			Graphics graphics = this.CreateGraphics();
			if ((mouseRegion == MouseRegions.Dropdown) && (this.selectedTab == 2))
				graphics.FillRectangle(App.Brushes.White, this.recDropdown);
			else
			{
				// The source is the same column range in the strip, from its top row.
				Rectangle source = new Rectangle(rect.X, 0, rect.Width, rect.Height);
				if (pressed)
					graphics.DrawImage(this.buttonImagePressed, rect, source, GraphicsUnit.Pixel);
				else
					graphics.DrawImage(this.buttonImage, rect, source, GraphicsUnit.Pixel);
			}
			
			if (mouseRegion == MouseRegions.Dropdown)
				RepaintDropdownText(graphics);
	
			graphics.Dispose();
		}
		
		private void RepaintDropdownText(Graphics g)
		{
			// Stays empty on the Recent tab and when nothing is selected, so then no caption is
			// drawn.
			string text = "";

			if (this.selectedTab == 1)  // Constants group window
			{
				if (this.cboConstantGroups.SelectedIndex > -1)
					text = this.cboConstantGroups.SelectedItem.ToString();
			}
			else if (this.selectedTab == 0) // Elements group window
			{
				if (this.cboElementGroups.SelectedIndex > -1)
					text = this.cboElementGroups.SelectedItem.ToString();
			}
			
			if (text.Length > 0)
			{
				SizeF size = g.MeasureString(text, App.Fonts.Regular8);
				// The caption starts one pixel inside the box and is centred vertically, one pixel
				// below the box's centre.
				g.DrawString(text, App.Fonts.Regular8, App.Brushes.Black, recDropdown.X + 1,
					(recDropdown.Y + 1) + ((recDropdown.Height - size.Height) / 2));
			}
		}

		/// <summary>
		/// Writes a "Recent:" header and then one numbered line per item, for example "  1: name -
		/// value units". With no recent items it writes nothing, and an entry that throws is
		/// skipped.
		/// </summary>
		public void FormatAndSave(StreamWriter sw)
		{
			try
			{
				if (this.lstRecent.Items.Count > 0)
				{
					sw.WriteLine("Recent:");
					for (int i = 1; i <= this.lstRecent.Items.Count; i++)
					{
						try
						{
							IReferenceItem rv = (IReferenceItem)this.lstRecent.Items[i-1];
							sw.WriteLine("  " + i + ": " + rv.GetName() + " - " + rv.GetValue() + " " + rv.GetUnits());
						}
						catch {}
					}
				}
			}
			catch {}
		}
		
		/// <summary>
		/// A single line of an item's details. It is also a reference item, so the details dialog
		/// can treat a line like any other item.
		/// </summary>
		public struct ReferenceDetail : IReferenceItem
		{
			public string LongName;
			public string Caption;
			public  string Text;
			public bool IsRecallable;
			public string Value;
			public string Units;
			public string Notes;
			
			private IReferenceItem Parent;
			
			public ReferenceDetail(string longName, string caption, string text, bool isRecallable,
				string val, string units, IReferenceItem parent, string notes)
			{
				this.LongName = longName;
				this.Caption = caption;
				this.Text = text;
				this.IsRecallable = isRecallable;
				this.Value = val;
				this.Units = units;
				this.Parent = parent;
				this.Notes = notes;
			}

			public string GetName()
			{
				return this.LongName;
			}

			public string GetValue()
			{
				return this.Value;
			}

			public string GetUnits()
			{
				return this.Units;
			}

			public ReferenceDetail[] GetReferenceDetails()
			{
				// Asking a detail for its details returns the parent's full set; a null Parent
				// throws here.
				return this.Parent.GetReferenceDetails();
			}
		}
		
		/// <summary>
		/// Recall needs GetValue to give a number, optionally in square brackets, and GetUnits to
		/// give text that DimensionalMath.GetUnitDefinition accepts.
		/// </summary>
		public interface IReferenceItem
		{
			string GetName();
			string GetValue();
			string GetUnits();
			ReferenceDetail[] GetReferenceDetails();
		}
		
		private void tabs_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			App.KeyClick();
			// Reads the strip's current tab and then swaps the visible page.
			this.selectedTab = this.tabs.SelectedTab;
			this.UpdateTabs();
		}
		
		private void cboConstantGroups_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The cast depends on LoadConstantGroups having added the names in enum order.
			this.selectedConstantGroup = (ConstantGroups)this.cboConstantGroups.SelectedIndex;
			this.LoadConstants();
			this.RepaintRegion(MouseRegions.Dropdown, false);
			this.cboConstantGroups.Visible = false;
		}

		private void cboElementGroups_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.selectedElementGroup = (ElementGroups)this.cboElementGroups.SelectedIndex;
			// The periodic table needs no list load. Every other group reloads lstElements.
			if (this.selectedElementGroup == ElementGroups.PeriodicTable)
			{
				this.lstElements.Visible = false;
				this.periodicTable.Visible = true;
			}
			else
			{
				this.periodicTable.Visible = false;
				this.lstElements.Visible = true;
				this.LoadElements();
			}
			this.RepaintRegion(MouseRegions.Dropdown, false);
			this.cboElementGroups.Visible = false;
		}

		private void DropdownList_LostFocus(object sender, System.EventArgs e)
		{
			// Closing applies the current selection again, which also hides the list.
			if (this.cboConstantGroups.Visible == true)
			{
				this.cboConstantGroups_SelectedIndexChanged(this, new System.EventArgs());
				this.cboConstantGroups.Visible = false;
			}
			if (this.cboElementGroups.Visible == true)
			{
				this.cboElementGroups_SelectedIndexChanged(this,new System.EventArgs());
				this.cboElementGroups.Visible = false;
			}
		}
		
		private void DropDownList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				// Enter and Escape both just close the list. The selection was already applied
				// when it changed, so Escape does not undo it.
				case Keys.Enter:
					this.DropdownList_LostFocus(this,new EventArgs());
					break;
				case Keys.Escape:
					this.DropdownList_LostFocus(this,new EventArgs());
					break;
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			// Disposes the child controls and both button strips before the base control.
			if (lstConstants != null)
				lstConstants.Dispose();
			if (lstRecent != null)
				lstRecent.Dispose();
			if (lstElements != null)
				lstElements.Dispose();
			if (cboConstantGroups != null)
				cboConstantGroups.Dispose();
			if (cboElementGroups != null)
				cboElementGroups.Dispose();
			if (periodicTable != null)
				periodicTable.Dispose();
			if (buttonImage != null)
				buttonImage.Dispose();
			if (buttonImagePressed != null)
				buttonImagePressed.Dispose();
			
			base.Dispose( disposing );
		}
		
		#endregion
	}
	
	#endregion
}
