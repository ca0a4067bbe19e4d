/*
 * Starts the calculator and runs its main window. Main loads the settings, passes the registration
 * check and runs frmMain, whose constructor builds every control, fills the memory slots, reads
 * saved statistics and subscribes to the engine's events, which Dispose removes again. The
 * selectedTab field decides which page is shown: UpdateTabs builds a page on first use through
 * BuildPage, then ShowPage places every page and shows only the selected one. One popup panel over
 * the page shows either the unit list or the memory panel, which is moved from its page into the
 * popup and back. The settings dialogs change App.Settings, after which UpdateFormats redraws the
 * values, and OnClosed saves everything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Solvers;

namespace Valsara.Advantage.Forms
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	/// <summary>
	/// The main window: the display, the main tab strip with its pages, the mini keypads below
	/// and the popup panel for unit and memory choices.
	/// </summary>
	public partial class frmMain
	{
		/// <summary>
		/// The page being shown; ShowPage and PlacePage compare every page to it. CreateMainTabs
		/// reads its starting value before the constructor replaces it with the strip's own
		/// selection.
		/// </summary>
		private MainTabTypes selectedTab = MainTabTypes.Keypad;
		private CalcMainTabs tabs;
		private CalcMiniTabs miniTabs;
		private CalcImageDisplay displayMain;
		private CalcImageKeypad mainKeypad;
		/// <summary>
		/// Indexed by (int)miniTabs.SelectedTab in ShowPage and by CalcMiniTabIndexes in
		/// DisplayUnitsSettings, so the order of keypads built in InitializeComponent has to follow
		/// the mini tab indexes.
		/// </summary>
		private CalcImageKeypad[] miniKeypads;
		/// <summary>
		/// solverKeypad and solverControl stay null until the Solver page is first built; ShowPage,
		/// UpdateFormats, ProcessUnitSelection and OnClosed allow for that.
		/// </summary>
		private CalcImageKeypad solverKeypad;
		private SolverSet solverControl;
		private SolverSet financialControl;
		private CalcImageKeypad financialKeypad;
		private DimensionalValueListBox tapeDVList;
		private CalcImageKeypad tapeKeypad;
		/// <summary>
		/// memoryPanel is either a child of the form (the memory page) or of popupPanel (choosing a
		/// slot); its Parent tells which.
		/// </summary>
		private Panel memoryPanel;
		private Panel memoryPadHost;
		private DimensionalValueListBox memoryDVList;
		private CalcListImagePad memoryListPad;
		private CalcImageKeypad memoryKeypad;
		private Statistics statisticsControl;
		private CalcImageKeypad statisticsKeypad;
		private Timers timersControl;
		private References referencesControl;
		private Panel popupPanel;
		private SuperscriptListBox unitsListBox;
		private CalcImageKeypad popupKeypad;
		private StreamReader streamToPrint;
		private Font printFont;
		private bool popupVisible = false;
		/// <summary>
		/// The client height worked out in InitializeComponent; OnLoad restores it if the window
		/// came up shorter.
		/// </summary>
		private int clientHeight;
		/// <summary>
		/// Set while ConvertUnitsOfValue refills unitsListBox.
		/// </summary>
		private bool loadingUnitsLists = false;
		/// <summary>
		/// ProcessUnitSelection gives valueToConvert this unit, then redraws the control named by
		/// convertSource.
		/// </summary>
		private UnitDefinition selectedUnitDefinition;
		private QuantityType quantityTypeForUnitMenu;
		private DimensionalValue valueToConvert;
		private UnitConvertTypes convertSource;
		/// <summary>
		/// The memory key waiting for a slot. The main keypad sets it before opening the slot
		/// popup, and the memory page sets it just before ProcessMemoryAction reads it.
		/// </summary>
		private KeyCommands memoryAction = KeyCommands.KeyStore;

		private MainMenu mainMenu;
		private MenuItem miTabKeypad;
		private MenuItem miTabSolver;
		private MenuItem miTabFinancial;
		private MenuItem miTabTape;
		private MenuItem miTabMemory;
		private MenuItem miTabStatistics;
		private MenuItem miTabTimers;
		private MenuItem miTabReferences;
		private MenuItem miTabMiniUnits;
		private MenuItem miTabMiniMath;
		private MenuItem miTabMiniKeypad;
		private MenuItem miMiniKeypad;
		private MenuItem miTopMost;
		private MenuItem miSolvers;
		private MenuItem miFinancial;
		private MenuItem miOptionsTopMost;

		/// <summary>
		/// Reads the settings, runs the registration step and then the main window.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Settings load first, because the constructor reads them (memory slot count, TopMost,
			// mini keypad flags).
			App.LoadSettings();
			// The window runs only when Register returns true; a cancelled registration ends the
			// program here.
			if (Register())
			{
				Application.Run(new frmMain());
			}
		}

		/// <summary>
		/// Reads the stored registration; unless registered, shows the registration dialog.
		/// False when the user cancels.
		/// </summary>
		private static bool Register()
		{
			// A failed read only shows the message; the check of the registration type and the
			// dialog still follow.
			if (!new Registration().ValidateRegistration())
			{
				MessageBox.Show("The registration data could not be read. Please enter your serial number again.", App.Title);
			}
			if (App.RegistrationType == RegistrationType.Registered)
			{
				return true;
			}
			frmRegister dlg = new frmRegister();
			// The dialog is disposed before its result is used; only OK lets the program start.
			DialogResult result = dlg.ShowDialog();
			dlg.Dispose();
			return result == DialogResult.OK;
		}

		public frmMain()
		{
			// Must run first: the calls below use memoryDVList, statisticsControl, tabs and the
			// menu items it creates.
			InitializeComponent();
			ClearMemoryValues();
			string statisticsPath = App.DataPath("statistics.txt");
			// The statistics file is read only when it exists; OnClosed writes it to the same
			// path.
			if (File.Exists(statisticsPath))
			{
				statisticsControl.ReadData(statisticsPath);
			}
			TopMost = App.WinSettings.TopMost;
			miTopMost.Checked = TopMost;
			miOptionsTopMost.Checked = TopMost;
			// Dispose removes these three handlers. displayMain_ConvertValue also handles the
			// display's own ConvertValue event.
			App.Engine.TapeEntry += new EventHandler(this.engine_TapeEntry);
			App.Engine.ConvertValue += new EventHandler(this.displayMain_ConvertValue);
			App.Engine.Error += new EventHandler(this.engine_Error);
			// The strip may start on a page other than the field's default, so its selection is
			// read back before UpdateTabs builds and shows that page.
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
			UpdateMiniTabMenuCheckedState();
		}

		protected override void Dispose(bool disposing)
		{
			// A new delegate for the same method and target removes the one added in the
			// constructor.
			App.Engine.TapeEntry -= new EventHandler(this.engine_TapeEntry);
			App.Engine.ConvertValue -= new EventHandler(this.displayMain_ConvertValue);
			App.Engine.Error -= new EventHandler(this.engine_Error);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Control order matters: the strip is placed at displayMain.Bottom, and the height at the
		/// end uses tabs.Bottom. Example: tabs ending at 100, a main keypad of 150, mini tabs of 20
		/// and a tallest mini keypad of 60 give max(320, 330) = 330.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			Text = App.Title;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			BackColor = Color.White;
			InitializeMenu();
			Menu = mainMenu;

			displayMain = new CalcImageDisplay(this, 0);
			displayMain.ConvertValue += new EventHandler(this.displayMain_ConvertValue);
			displayMain.GotFocus += new EventHandler(this.GeneralGotFocus);
			displayMain.LostFocus += new EventHandler(this.GeneralLostFocus);
			CreateMainTabs();

			mainKeypad = NewKeypad(this, KeypadIndex.MainKeypadWithTabs, new ImageKeypadEventHandler(App.Engine.HandleKeypadKeyPressed));
			mainKeypad.KeypadKeyPressed += new ImageKeypadEventHandler(this.HandleKeyToggleKeypadPressed);

			miniTabs = new CalcMiniTabs(this, 0, 0, CalcMiniTabIndexes.Units);
			miniTabs.SelectedTabChanged += new EventHandler(this.miniTabs_SelectedTabChanged);
			miniTabs.Click += new EventHandler(this.ResetFocusToMainDisplay);
			KeypadIndex[] miniIndexes = new KeypadIndex[] {KeypadIndex.MiniUnits, KeypadIndex.Math1, KeypadIndex.Math2, KeypadIndex.MiniMath};
			miniKeypads = new CalcImageKeypad[miniIndexes.Length];
			for (int i = 0; i < miniIndexes.Length; i++)
			{
				miniKeypads[i] = NewKeypad(this, miniIndexes[i], new ImageKeypadEventHandler(App.Engine.HandleKeypadKeyPressed));
				miniKeypads[i].KeypadKeyPressed += new ImageKeypadEventHandler(this.HandleKeyToggleKeypadPressed);
			}

			tapeKeypad = NewKeypad(this, KeypadIndex.Tape, new ImageKeypadEventHandler(this.tapeKeypad_KeypadKeyPressed));
			tapeDVList = new DimensionalValueListBox();
			tapeDVList.ConvertValue += new EventHandler(this.tapeDVList_ConvertValue);
			Controls.Add(tapeDVList);

			memoryKeypad = NewKeypad(this, KeypadIndex.Memory, new ImageKeypadEventHandler(this.memoryKeypad_KeypadKeyPressed));
			memoryPanel = new Panel();
			memoryPadHost = new Panel();
			memoryPanel.Controls.Add(memoryPadHost);
			memoryListPad = new CalcListImagePad(memoryPadHost, "Memory");
			memoryListPad.ListItemPressed += new ListImagePadEventHandler(this.memoryListPad_ListItemPressed);
			memoryDVList = new DimensionalValueListBox();
			memoryDVList.NumberedList = false;
			memoryDVList.Click += new EventHandler(this.memoryDVList_Click);
			memoryDVList.ScrollChanged += new EventHandler(this.memoryDVList_ScrollChanged);
			memoryDVList.ConvertValue += new EventHandler(this.memoryDVList_ConvertValue);
			memoryPanel.Controls.Add(memoryDVList);
			Controls.Add(memoryPanel);

			statisticsKeypad = NewKeypad(this, KeypadIndex.Statistics, new ImageKeypadEventHandler(this.statisticsKeypad_KeypadKeyPressed));
			statisticsControl = new Statistics();
			statisticsControl.ConvertValue += new EventHandler(this.statisticsControl_ConvertValue);
			Controls.Add(statisticsControl);
			timersControl = new Timers();
			timersControl.ConvertValue += new EventHandler(this.timersControl_ConvertValue);
			Controls.Add(timersControl);

			popupPanel = new Panel();
			popupPanel.BorderStyle = BorderStyle.FixedSingle;
			popupPanel.BackColor = Color.White;
			popupPanel.Visible = false;
			unitsListBox = new SuperscriptListBox();
			unitsListBox.Click += new EventHandler(this.unitsListBox_Click);
			unitsListBox.KeyDown += new KeyEventHandler(this.unitsListBox_KeyDown);
			popupPanel.Controls.Add(unitsListBox);
			popupKeypad = NewKeypad(popupPanel, KeypadIndex.PopupDialog, new ImageKeypadEventHandler(this.popupKeypad_KeypadKeyPressed));
			Controls.Add(popupPanel);

			int miniHeight = miniTabs.Height + MiniKeypadHeight();
			clientHeight = Math.Max(320, GetTabsTop() + mainKeypad.Height + miniHeight);
			ClientSize = new Size(240, clientHeight);
			ResumeLayout(false);
		}

		/// <summary>
		/// A menu bar that wraps to a second line, as it does when the window is created, takes
		/// its height from the client area: the window grows back before the page is laid out.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (ClientSize.Height < clientHeight)
			{
				ClientSize = new Size(240, clientHeight);
			}
			// Layout waits until the height is right, since ShowPage places the mini area up from
			// ClientSize.Height.
			ShowPage();
			base.OnLoad(e);
		}

		private void InitializeMenu()
		{
			mainMenu = new MainMenu();
			MenuItem m = AddMenuItem(mainMenu.MenuItems, "&File", null);
			AddMenuItem(m.MenuItems, "&Print", new EventHandler(this.miPrint_Click));
			AddMenuItem(m.MenuItems, "Print &All", new EventHandler(this.miPrintAll_Click));
			AddMenuItem(m.MenuItems, "-", null);
			AddMenuItem(m.MenuItems, "E&xit", new EventHandler(this.handleExitClick));

			m = AddMenuItem(mainMenu.MenuItems, "&View", null);
			miTabKeypad = AddMenuItem(m.MenuItems, "&Keypad", new EventHandler(this.miTabKeypad_Click));
			miTabSolver = AddMenuItem(m.MenuItems, "&Solver", new EventHandler(this.miTabSolver_Click));
			miTabFinancial = AddMenuItem(m.MenuItems, "&Financial", new EventHandler(this.miTabFinancial_Click));
			miTabTape = AddMenuItem(m.MenuItems, "&Tape", new EventHandler(this.miTabTape_Click));
			miTabMemory = AddMenuItem(m.MenuItems, "&Memory", new EventHandler(this.miTabMemory_Click));
			miTabStatistics = AddMenuItem(m.MenuItems, "St&atistics", new EventHandler(this.miTabStatistics_Click));
			miTabTimers = AddMenuItem(m.MenuItems, "T&imers", new EventHandler(this.miTabTimers_Click));
			miTabReferences = AddMenuItem(m.MenuItems, "&References", new EventHandler(this.miTabReferences_Click));
			AddMenuItem(m.MenuItems, "-", null);
			miTabMiniUnits = AddMenuItem(m.MenuItems, "Mini &Units", new EventHandler(this.miTabMiniUnits_Click));
			miTabMiniMath = AddMenuItem(m.MenuItems, "Mini Ma&th", new EventHandler(this.miTabMiniMath_Click));
			miTabMiniKeypad = AddMenuItem(m.MenuItems, "Mini Ke&ypad", new EventHandler(this.miTabMiniKeypad_Click));
			miMiniKeypad = AddMenuItem(m.MenuItems, "Show Mini Key&pad", new EventHandler(this.miMiniKeypad_Click));
			AddMenuItem(m.MenuItems, "-", null);
			// This item and miOptionsTopMost share one handler, and their Checked states are set
			// together wherever TopMost changes.
			miTopMost = AddMenuItem(m.MenuItems, "Always on T&op", new EventHandler(this.handleTopMostClick));

			miSolvers = AddMenuItem(mainMenu.MenuItems, "&Solvers", null);
			WireSetMenu(miSolvers, new EventHandler(this.miSolvers_Select));
			miFinancial = AddMenuItem(mainMenu.MenuItems, "Fi&nancial", null);
			WireSetMenu(miFinancial, new EventHandler(this.miFinancial_Select));

			m = AddMenuItem(mainMenu.MenuItems, "&Options", null);
			AddMenuItem(m.MenuItems, "&Unit Buttons...", new EventHandler(this.handleUnitButtonOptionsClick));
			AddMenuItem(m.MenuItems, "&Entry Options...", new EventHandler(this.handleEntryOptionsClick));
			AddMenuItem(m.MenuItems, "E&xchange Rate...", new EventHandler(this.handleExchangeRateClick));
			AddMenuItem(m.MenuItems, "&Preferences...", new EventHandler(this.handlePreferencesClick));
			AddMenuItem(m.MenuItems, "&Default Decimal Display...", new EventHandler(this.handleDefaultDecimalDisplayClick));
			AddMenuItem(m.MenuItems, "Set &Tab Order...", new EventHandler(this.handleSetTabOrderClick));
			miOptionsTopMost = AddMenuItem(m.MenuItems, "Always on T&op", new EventHandler(this.handleTopMostClick));

			m = AddMenuItem(mainMenu.MenuItems, "&Help", null);
			AddMenuItem(m.MenuItems, "&About...", new EventHandler(this.miAbout_Click));
		}

		private static MenuItem AddMenuItem(Menu.MenuItemCollection items, string text, EventHandler click)
		{
			MenuItem mi = new MenuItem(text);
			// Header and separator items pass null and get no Click handler; the text "-" makes a
			// separator.
			if (click != null)
			{
				mi.Click += click;
			}
			items.Add(mi);
			return mi;
		}

		/// <summary>
		/// A solver menu builds its set when it opens (Select or Popup); until then a separator
		/// stands in for its items, so the menu opens as a drop-down.
		/// </summary>
		private void WireSetMenu(MenuItem mi, EventHandler init)
		{
			// Handlers run in the order added, so init builds the set before ShowPage runs, and
			// ShowPage's DropStandIn sees the new items. Both Select and Popup are wired, so
			// whichever event comes first builds the set.
			EventHandler show = new EventHandler(this.miSetMenu_Select);
			mi.MenuItems.Add("-");
			mi.Select += init;
			mi.Select += show;
			mi.Popup += init;
			mi.Popup += show;
		}

		private void miSetMenu_Select(object sender, EventArgs e)
		{
			ShowPage();
		}

		/// <summary>
		/// Drops a menu's stand-in separator once its set has added the solver items.
		/// </summary>
		private static void DropStandIn(MenuItem mi)
		{
			// Count > 1 keeps the separator while it is the only item, so an unbuilt menu still
			// has something to drop down.
			if (mi.MenuItems.Count > 1 && mi.MenuItems[0].Text == "-")
			{
				mi.MenuItems.RemoveAt(0);
			}
		}

		private CalcImageKeypad NewKeypad(Control parent, KeypadIndex index, ImageKeypadEventHandler handler)
		{
			// Placed at 0,0; ShowPage sets the real Top. Only keypads on the form send focus back
			// to the display when clicked, so the popup keypad does not.
			CalcImageKeypad keypad = new CalcImageKeypad(parent, index, 0, 0);
			keypad.KeypadKeyPressed += handler;
			keypad.GotFocus += new EventHandler(this.GeneralGotFocus);
			keypad.LostFocus += new EventHandler(this.GeneralLostFocus);
			if (parent == this)
			{
				keypad.Click += new EventHandler(this.ResetFocusToMainDisplay);
			}
			parent.Controls.Add(keypad);
			return keypad;
		}

		private void CreateMainTabs()
		{
			// Placed under the display and opened at selectedTab, so a strip rebuilt after a
			// reorder keeps the page that was shown.
			tabs = new CalcMainTabs(this, 0, displayMain.Bottom, selectedTab);
			tabs.MouseDown += new MouseEventHandler(this.tabs_MouseDown);
			tabs.Click += new EventHandler(this.ResetFocusToMainDisplay);
			tabs.TabOrderChanged += new EventHandler(this.tabs_TabOrderChanged);
			Controls.Add(tabs);
		}

		private void tabs_MouseDown(object sender, MouseEventArgs e)
		{
			App.KeyClick();
			// The strip has already changed its selection on mouse down; the form reads it and
			// switches pages.
			selectedTab = tabs.SelectedTab;
			UpdateTabs();
		}

		/// <summary>
		/// The strip draws its images only when built, so a new one replaces it in the new order.
		/// </summary>
		private void tabs_TabOrderChanged(object sender, EventArgs e)
		{
			Controls.Remove(tabs);
			// The old strip is disposed before the new one is made in its place, so only one strip
			// is ever in Controls.
			tabs.Dispose();
			CreateMainTabs();
			tabs.Invalidate();
		}

		private void miniTabs_SelectedTabChanged(object sender, EventArgs e)
		{
			ShowPage();
			UpdateMiniTabMenuCheckedState();
		}

		private int MiniKeypadHeight()
		{
			int height = 0;
			// The mini area is sized for its tallest keypad; an empty array would give 0.
			foreach (CalcImageKeypad keypad in miniKeypads)
			{
				height = Math.Max(height, keypad.Height);
			}
			return height;
		}

		private int GetTabsTop()
		{
			return tabs.Bottom;
		}

		/// <summary>
		/// Builds the selected page's controls on its first use.
		/// </summary>
		private void BuildPage()
		{
			// Each lazy page is built once; the null test keeps a second visit from building it
			// again.
			if (selectedTab == MainTabTypes.Solver && solverControl == null)
			{
				InitSolverControls();
			}
			if (selectedTab == MainTabTypes.Financial && financialControl == null)
			{
				InitFinancialControls();
			}
			if (selectedTab == MainTabTypes.Reference && referencesControl == null)
			{
				InitReferencesControl();
			}
		}

		/// <summary>
		/// Shows the selected page, building the solver sets on first use.
		/// </summary>
		private void UpdateTabs()
		{
			// Building comes before ShowPage so its null checks find the new controls. An open
			// popup is closed first so it does not stay over the new page.
			BuildPage();
			if (popupVisible)
			{
				HidePanelDialog();
			}
			ShowPage();
			UpdateTabMenuCheckedState();
			UpdateMiniCheckMenu();
		}

		/// <summary>
		/// Shows only the selected page's controls, with the mini area below them when the page
		/// shows it. A solver set built meanwhile is hidden unless its page shows.
		/// </summary>
		private void ShowPage()
		{
			// The pages go between the strip's bottom and the mini area. Example:
			// ClientSize.Height 330, mini tabs 20 and the selected mini keypad 60 give bottom 250,
			// mini tabs at 250 and the mini keypads at 270.
			int top = GetTabsTop();
			int bottom = ClientSize.Height;
			// The mini flag is stored per page, indexed by the page's value.
			bool mini = App.Settings.DisplayMiniKeypad[(int) selectedTab];
			if (mini)
			{
				bottom -= miniTabs.Height + miniKeypads[(int) miniTabs.SelectedTab].Height;
				miniTabs.Top = bottom;
			}
			miniTabs.Visible = mini;
			for (int i = 0; i < miniKeypads.Length; i++)
			{
				// Every mini keypad is placed, but only the one for the selected mini tab is
				// visible, and only when the page shows the mini area.
				miniKeypads[i].Top = miniTabs.Bottom;
				miniKeypads[i].Visible = mini && i == (int) miniTabs.SelectedTab;
			}
			PlacePage(MainTabTypes.Keypad, mainKeypad, null, top, bottom);
			PlacePage(MainTabTypes.Tape, tapeKeypad, tapeDVList, top, bottom);
			// While the slot popup holds memoryPanel, only the memory keypad is placed, so the
			// panel's popup bounds are left alone.
			if (memoryPanel.Parent == this)
			{
				PlacePage(MainTabTypes.Memory, memoryKeypad, memoryPanel, top, bottom);
			}
			else
			{
				PlacePage(MainTabTypes.Memory, memoryKeypad, null, top, bottom);
			}
			PlacePage(MainTabTypes.Statistics, statisticsKeypad, statisticsControl, top, bottom);
			PlacePage(MainTabTypes.Timers, null, timersControl, top, bottom);
			if (referencesControl != null)
			{
				PlacePage(MainTabTypes.Reference, null, referencesControl, top, bottom);
			}
			if (solverControl != null)
			{
				PlacePage(MainTabTypes.Solver, solverKeypad, solverControl, top, bottom);
			}
			if (financialControl != null)
			{
				PlacePage(MainTabTypes.Financial, financialKeypad, financialControl, top, bottom);
			}
			// The popup covers everything below the strip, the mini area included.
			popupPanel.Bounds = new Rectangle(0, top, 240, ClientSize.Height - top);
			// Called here because every set menu's Select and Popup handlers end in ShowPage.
			DropStandIn(miSolvers);
			DropStandIn(miFinancial);
		}

		/// <summary>
		/// A page's keypad sits under the tab strip and its content fills the space left.
		/// </summary>
		private void PlacePage(MainTabTypes page, Control keypad, Control content, int top, int bottom)
		{
			// Called for every page on each layout; only the selected page ends up visible.
			bool visible = selectedTab == page;
			if (keypad != null)
			{
				keypad.Top = top;
				keypad.Visible = visible;
				// A keypad pushes the content down. Example: top 100, keypad height 80 and bottom
				// 250 give content at 180 with height 70; Math.Max keeps the height at 0 when the
				// keypad reaches past bottom.
				top = keypad.Bottom;
			}
			if (content != null)
			{
				content.Bounds = new Rectangle(0, top, 240, Math.Max(0, bottom - top));
				content.Visible = visible;
				if (content == memoryPanel)
				{
					// The memory panel's children are sized from the panel, so they are laid out
					// again after it moves.
					LayoutMemoryPanel();
				}
			}
		}

		private void LayoutMemoryPanel()
		{
			int width = memoryListPad.Width;
			// The list pad keeps its own width on the left, and the value list takes the rest of
			// the panel's width.
			memoryPadHost.Bounds = new Rectangle(0, 0, width, memoryPanel.Height);
			memoryDVList.Bounds = new Rectangle(width, 0, memoryPanel.Width - width, memoryPanel.Height);
		}

		private void ToggleMiniKeypad()
		{
			// Changes the flag for the current page only, then lays it out again.
			App.Settings.DisplayMiniKeypad[(int) selectedTab] = !App.Settings.DisplayMiniKeypad[(int) selectedTab];
			ShowPage();
			UpdateMiniCheckMenu();
		}

		/// <summary>
		/// Form-level keys of the calculator keypads: the mini keypad toggle, and the memory keys
		/// of the main keypad, which open the memory popup to pick a slot.
		/// </summary>
		private void HandleKeyToggleKeypadPressed(object sender, ImageKeypadEventArgs e)
		{
			switch (e.Key)
			{
				case KeyCommands.KeyToggleKeypad:
					ToggleMiniKeypad();
					break;
				case KeyCommands.KeyStore:
				case KeyCommands.KeyRecall:
				case KeyCommands.KeyMemoryPlus:
				case KeyCommands.KeyMemorySubtract:
					// The mini and solver keypads also use this handler; only memory keys from the
					// main keypad open the slot popup.
					if (sender == mainKeypad)
					{
						// The key is kept so the slot picked next from the popup acts with it.
						memoryAction = e.Key;
						ShowPanelDialog(PanelDialogType.Memory);
					}
					break;
			}
		}

		private void GeneralGotFocus(object sender, EventArgs e)
		{
			((Control) sender).Invalidate();
		}

		private void GeneralLostFocus(object sender, EventArgs e)
		{
			((Control) sender).Invalidate();
		}

		private void engine_TapeEntry(object sender, EventArgs e)
		{
			// The engine passes the tape entry as the sender, and that object is added to the list
			// as it is.
			tapeDVList.Items.Add(sender);
			tapeDVList.Invalidate();
		}

		private void engine_Error(object sender, EventArgs e)
		{
			MessageBox.Show(App.Engine.Message, App.Title);
		}

		private void tapeKeypad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			switch (e.Key)
			{
				case KeyCommands.KeyRecall:
					// Recall needs a selected entry; with none, nothing happens.
					if (tapeDVList.SelectedItem != null)
					{
						App.RecallValue((DimensionalValue) tapeDVList.SelectedItem);
					}
					break;
				case KeyCommands.KeyClear:
					tapeDVList.Items.Clear();
					tapeDVList.SelectedIndex = -1;
					break;
			}
		}

		private void statisticsKeypad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			switch (e.Key)
			{
				case KeyCommands.KeyStatisticsStore:
					// A value being typed is made X before storing; a null X stores nothing.
					App.Engine.FinishEntry();
					if (App.Engine.X != null)
					{
						statisticsControl.Store(App.Engine.X);
					}
					break;
				case KeyCommands.KeyRecall:
					statisticsControl.Recall();
					break;
				case KeyCommands.KeyClear:
					statisticsControl.Clear();
					break;
			}
		}

		/// <summary>
		/// The memory page's keys act on the selected slot (the first when none is selected).
		/// </summary>
		private void memoryKeypad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			if (e.Key == KeyCommands.KeyClear)
			{
				// Clear resets all slots, whatever is selected.
				ClearMemoryValues();
				return;
			}
			if (memoryDVList.SelectedIndex < 0)
			{
				// No selection means the first slot.
				memoryDVList.SelectedIndex = 0;
			}
			memoryAction = e.Key;
			ProcessMemoryAction((DimensionalValue) memoryDVList.SelectedItem);
		}

		private void memoryListPad_ListItemPressed(object sender, ListImagePadEventArgs e)
		{
			// Presses beyond the number of slots are ignored.
			if (e.SelectedListItem >= 0 && e.SelectedListItem < memoryDVList.Items.Count)
			{
				memoryDVList.SelectedIndex = e.SelectedListItem;
				memoryDVList_Click(memoryDVList, EventArgs.Empty);
			}
		}

		private void popupKeypad_KeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			// Only OK closes the popup here.
			if (e.Key == KeyCommands.KeyOK)
			{
				HidePanelDialog();
			}
		}

		/// <summary>
		/// Fills the memory list with MemoryStackSize empty slots (zero, no unit).
		/// </summary>
		private void ClearMemoryValues()
		{
			memoryDVList.Items.Clear();
			// A MemoryStackSize of zero leaves the list empty.
			for (int i = 0; i < App.Settings.MemoryStackSize; i++)
			{
				memoryDVList.Items.Add(EmptyMemoryValue());
			}
			memoryDVList.Invalidate();
		}

		private static DimensionalValue EmptyMemoryValue()
		{
			return new DimensionalValue(0, App.QuantityTypes["Number"].UnitDefinitions["DEC"], false, 0, true);
		}

		/// <summary>
		/// Applies the pending memory key to a slot: store X, recall it to X, or add or subtract
		/// X (same quantity only; an empty slot takes X's unit), then closes the popup.
		/// </summary>
		private void ProcessMemoryAction(DimensionalValue forAction)
		{
			// IndexOf gives -1 once the value is no longer in the list; then no action runs, but
			// the popup still closes.
			int slot = memoryDVList.Items.IndexOf(forAction);
			// A value being typed is finished first, so the next digit starts a new one.
			App.Engine.FinishEntry();
			DimensionalValue x = App.Engine.X;
			if (slot >= 0)
			{
				switch (memoryAction)
				{
					case KeyCommands.KeyRecall:
						App.RecallValue(forAction);
						break;
					case KeyCommands.KeyStore:
						if (x != null)
						{
							// The slot holds what Copy returns, marked not editable, rather than
							// the engine's X object.
							x = x.Copy();
							x.Editable = false;
							memoryDVList.Items[slot] = x;
						}
						break;
					case KeyCommands.KeyMemoryPlus:
					case KeyCommands.KeyMemorySubtract:
						if (x != null)
						{
							double sign = (memoryAction == KeyCommands.KeyMemorySubtract) ? -1 : 1;
							// A zero Number slot counts as empty and takes X's unit. Example: an
							// empty slot with X = 3 m gives 3 m for M+ and -3 m for M-.
							bool empty = forAction.SIValue == 0 && forAction.UnitDefinition.QuantityType.Name == "Number";
							if (empty)
							{
								memoryDVList.Items[slot] = new DimensionalValue(sign * x.SIValue, x.UnitDefinition, false, x.fd, x.DisplayAsDecimal);
							}
							else if (forAction.UnitDefinition.QuantityType == x.UnitDefinition.QuantityType)
							{
								// Adds in SI and keeps the slot's unit. Example: slot 1 m, X 50 cm
								// (0.5 m in SI), M+ gives 1.5 m.
								memoryDVList.Items[slot] = new DimensionalValue(forAction.SIValue + sign * x.SIValue, forAction.UnitDefinition, false, forAction.fd, forAction.DisplayAsDecimal);
							}
							else
							{
								// Other quantities leave the slot as it was. The message counts
								// slots from 1.
								MessageBox.Show("Memory " + (slot + 1).ToString() + " holds a " + forAction.UnitDefinition.QuantityType.Name
									+ " value; X is a " + x.UnitDefinition.QuantityType.Name + " value.", App.Title);
							}
						}
						break;
				}
				memoryDVList.Invalidate();
			}
			if (popupVisible)
			{
				HidePanelDialog();
			}
		}

		/// <summary>
		/// Shows the popup panel over the page: the unit list, or the memory slots to pick from.
		/// </summary>
		private void ShowPanelDialog(PanelDialogType type)
		{
			// The popup keypad sits at the bottom, and whichever content is shown fills the space
			// above it.
			Size inside = popupPanel.ClientSize;
			popupKeypad.Top = inside.Height - popupKeypad.Height;
			Rectangle content = new Rectangle(0, 0, inside.Width, popupKeypad.Top);
			unitsListBox.Visible = type != PanelDialogType.Memory;
			if (type == PanelDialogType.Memory)
			{
				// The memory panel is moved into the popup; HidePanelDialog moves it back.
				memoryPanel.Parent = popupPanel;
				memoryPanel.Bounds = content;
				memoryPanel.Visible = true;
				LayoutMemoryPanel();
			}
			else
			{
				unitsListBox.Bounds = content;
			}
			popupPanel.Visible = true;
			popupPanel.BringToFront();
			popupVisible = true;
		}

		private void HidePanelDialog()
		{
			popupPanel.Visible = false;
			popupVisible = false;
			// When the memory panel was in the popup, it goes back to the form and ShowPage places
			// it on its page again.
			if (memoryPanel.Parent != this)
			{
				memoryPanel.Parent = this;
				ShowPage();
			}
			// Focus goes back to the display only when it can take it.
			if (displayMain.CanFocus)
			{
				displayMain.Focus();
			}
		}

		/// <summary>
		/// Opens the unit popup listing the units of the value's quantity; the unit picked is
		/// applied to the value by ProcessUnitSelection.
		/// </summary>
		private void ConvertUnitsOfValue(DimensionalValue value, UnitConvertTypes source)
		{
			// A value with no unit has no units to list, so no popup opens.
			if (value.UnitDefinition == null)
			{
				return;
			}
			valueToConvert = value;
			convertSource = source;
			quantityTypeForUnitMenu = value.UnitDefinition.QuantityType;
			loadingUnitsLists = true;
			unitsListBox.Items.Clear();
			unitsListBox.SelectedIndex = -1;
			foreach (UnitDefinition ud in quantityTypeForUnitMenu.UnitDefinitions)
			{
				unitsListBox.Items.Add(ud.Symbol);
			}
			// Selects the value's current unit; if its symbol is not in the list, IndexOf gives -1
			// and nothing is selected.
			unitsListBox.SelectedIndex = unitsListBox.Items.IndexOf(value.UnitSymbol);
			unitsListBox.RefreshItems();
			loadingUnitsLists = false;
			ShowPanelDialog(PanelDialogType.ConvertUnits);
			unitsListBox.Focus();
		}

		/// <summary>
		/// Shows the value being converted in the unit picked, and redraws where it is shown.
		/// </summary>
		private void ProcessUnitSelection()
		{
			if (valueToConvert == null || selectedUnitDefinition == null)
			{
				return;
			}
			// The value changes in place, so the control showing it has to be redrawn.
			valueToConvert.SetUnitsForCurrentValue(selectedUnitDefinition);
			// Sources not named below (the display) keep displayMain. Solver or financial sets not
			// yet built leave shownIn null.
			Control shownIn = displayMain;
			switch (convertSource)
			{
				case UnitConvertTypes.Solver :
					shownIn = solverControl;
					break;
				case UnitConvertTypes.Financial :
					shownIn = financialControl;
					break;
				case UnitConvertTypes.Statistics :
					shownIn = statisticsControl;
					break;
				case UnitConvertTypes.Timers :
					shownIn = timersControl;
					break;
				case UnitConvertTypes.Tape :
					shownIn = tapeDVList;
					break;
				case UnitConvertTypes.Memory :
					shownIn = memoryDVList;
					break;
			}
			if (shownIn != null)
			{
				shownIn.Refresh();
			}
		}

		/// <summary>
		/// Builds the references page on first use (under Mono, a References control that is
		/// hidden when the window first shows never appears later).
		/// </summary>
		private void InitReferencesControl()
		{
			referencesControl = new References();
			Controls.Add(referencesControl);
		}

		/// <summary>
		/// Builds the solver keypad and the geometry solver set; it runs once, while solverControl
		/// is still null.
		/// </summary>
		private void InitSolverControls()
		{
			// The keypad is placed right under the tab strip.
			solverKeypad = new CalcImageKeypad(this, KeypadIndex.Solver, GetTabsTop(), 0);
			solverKeypad.Text = "Solver";
			solverKeypad.KeypadKeyPressed += new ImageKeypadEventHandler(this.HandleKeyToggleKeypadPressed);
			solverKeypad.GotFocus += new System.EventHandler(this.GeneralGotFocus);
			solverKeypad.LostFocus += new System.EventHandler(this.GeneralLostFocus);
			Controls.Add(solverKeypad);

			// The set shows its solvers on solverKeypad, starting at the stored default solver.
			solverControl = new SolverSet(solverKeypad, SolverSetTypes.Solvers,
				App.Settings.DefaultSolver, new Solvers [] { Solvers.Circle,
							   Solvers.Cone,
							   Solvers.Cube,
							   Solvers.Cylinder,
							   Solvers.RectangularBox,
							   Solvers.Sphere,
							   Solvers.TriangleOblique,
							   Solvers.TriangleRight});
			solverControl.SolverSelected += new EventHandler(this.solverControl_SolverSelected);
			solverControl.ConvertValue += new EventHandler(this.solver_ConvertValue);
			Controls.Add(solverControl);
			Solvers [] solverTypes = solverControl.SolverTypes;
			for (int i = 0; i < solverTypes.Length; i++)
			{
				CalcMenuItem mi = new CalcMenuItem(Names.GetName(solverTypes[i]), i);
				mi.Click += new EventHandler(solverControl.HandleMenuItem_Click);
				miSolvers.MenuItems.Add(mi);
			}
			SetSelectedSolverMenuCheck();
		}

		public void SetSelectedSolverMenuCheck()
		{
			// Items are checked by matching text, so only the selected solver's name stays
			// checked. solverControl must have been built.
			string s = Names.GetName(solverControl.SelectedSolver.SolverType);
			foreach (MenuItem mi in miSolvers.MenuItems)
			{
				mi.Checked = mi.Text == s;
			}
		}

		/// <summary>
		/// Writes every main tab in strip order, as Print writes the selected one.
		/// </summary>
		private void SaveAllCurrentValues(StreamWriter sw)
		{
			MainTabTypes shown = selectedTab;
			try
			{
				foreach (int tab in App.Settings.MainTabOrder)
				{
					// selectedTab is switched for each page so SaveCurrentValues writes that page;
					// BuildPage first creates pages that were never opened.
					selectedTab = (MainTabTypes) tab;
					BuildPage();
					SaveCurrentValues(sw);
				}
			}
			finally
			{
				// The shown page is restored and laid out again even if writing throws.
				selectedTab = shown;
				ShowPage();
			}
		}

		private void DisplayUnitsSettings()
		{
			frmUnitButtons dlg = new frmUnitButtons();
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// Only the units mini keypad is redrawn after its buttons change.
				miniKeypads[(int) CalcMiniTabIndexes.Units].RedrawKeys();
			}
			dlg.Dispose();
		}

		private void ShowEntryOptionsDialog()
		{
			frmEntryOptions dlg = new frmEntryOptions();
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// The memory list follows a changed MemoryStackSize, keeping the values it can.
				while (memoryDVList.Items.Count > App.Settings.MemoryStackSize)
				{
					memoryDVList.Items.RemoveAt(memoryDVList.Items.Count - 1);
				}
				while (memoryDVList.Items.Count < App.Settings.MemoryStackSize)
				{
					memoryDVList.Items.Add(EmptyMemoryValue());
				}
				UpdateFormats();
			}
			dlg.Dispose();
		}

		private void ShowExchangeRateDialog()
		{
			frmExchangeRate dlg = new frmExchangeRate();
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				UnitTables.ApplyExchangeRates();
				UpdateFormats();
			}
			dlg.Dispose();
		}

		private void ShowPreferencesDialog()
		{
			frmPreferences dlg = new frmPreferences();
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// Preferences can change TopMost, so both menu checks follow it and UpdateTabs
				// lays the page out again.
				TopMost = App.WinSettings.TopMost;
				miTopMost.Checked = TopMost;
				miOptionsTopMost.Checked = TopMost;
				UpdateTabs();
			}
			dlg.Dispose();
		}

		private void ShowDefaultDecimalDisplayDialog()
		{
			frmDefaultDecimalDisplay dlg = new frmDefaultDecimalDisplay();
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				UpdateFormats();
			}
			dlg.Dispose();
		}

		/// <summary>
		/// Redraws every value after a display setting changed.
		/// </summary>
		private void UpdateFormats()
		{
			tapeDVList.UpdateFormats();
			memoryDVList.UpdateFormats();
			statisticsControl.UpdateFormats();
			timersControl.UpdateFormats();
			displayMain.Invalidate();
			// Solver sets that were never built are skipped.
			if (solverControl != null)
			{
				solverControl.Refresh();
			}
			if (financialControl != null)
			{
				financialControl.Refresh();
			}
		}

		private void miAbout_Click(object sender, EventArgs e)
		{
			App.KeyClick();
			frmAbout dlg = new frmAbout();
			dlg.ShowDialog(this);
			dlg.Dispose();
		}

		/// <summary>
		/// Saves the settings and every page's values; the next start reads them back.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			// Settings are saved first. A solver that throws while saving is skipped, so the other
			// solvers and the statistics file are still saved.
			App.SaveSettings();
			SaveFinancial();
			if (solverControl != null)
			{
				foreach (SolverBaseControl sc in solverControl.Solvers)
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
			// The same path the constructor reads at the next start.
			statisticsControl.SaveData(App.DataPath("statistics.txt"));
			base.OnClosed(e);
		}
	}
}
