/*
 * Drives the main window end to end without real input. Each test builds a fresh frmMain, calls
 * its private event handlers and reads its private fields by reflection, presses keys through
 * TestData.Press, and checks the shared App state that the handlers change. That state includes
 * the engine's X register, the settings and the stack. A handler that opens a modal dialog does
 * not return until the dialog closes, so a polling timer armed beforehand with Answer clicks
 * through such dialogs. Settings and the stack are reset before every form is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Forms;
using Valsara.Advantage.Solvers;
using Xunit;

namespace Valsara.Advantage.Tests
{
	public class MainFormTests : IDisposable
	{
		/// <summary>
		/// Reflection flags wide enough to reach private and public, instance and static members;
		/// every lookup below uses them.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		readonly frmMain form;

		/// <summary>
		/// xUnit creates a new instance for each test, so this runs before every one; the reset
		/// comes first so the form is constructed afterwards, not on top of what an earlier test
		/// left.
		/// </summary>
		public MainFormTests()
		{
			TestData.Fresh();
			App.stackValues.Clear();
			form = new frmMain();
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		/// <summary>
		/// Looks a member of frmMain up by name and invokes it; target is null for static methods,
		/// as with Register below, and exceptions arrive wrapped in TargetInvocationException.
		/// </summary>
		static object Call(object target, string name, params object[] args)
		{
			return typeof(frmMain).GetMethod(name, Any).Invoke(target, args);
		}

		void Click(string handler)
		{
			Call(form, handler, form, EventArgs.Empty);
		}

		T Get<T>(string field)
		{
			return (T)typeof(frmMain).GetField(field, Any).GetValue(form);
		}

		/// <summary>
		/// Takes the SI amount, so Value(0.3048, "ft") is one foot; the unit comes from
		/// TestData.Unit and the other constructor arguments are the same for every test value.
		/// </summary>
		static DimensionalValue Value(double si, string unit)
		{
			return new DimensionalValue(si, TestData.Unit(unit), false, 0, true);
		}

		/// <summary>
		/// On the next dialogs that open, in turn, ticks the check boxes, picks the list items and
		/// clicks the buttons named; a button ends its dialog's part.
		/// </summary>
		static void Answer(params string[] controls)
		{
			// The queue lives across ticks, so one call can answer a chain of dialogs, each opened
			// by the answer to the previous one.
			Queue<string> todo = new Queue<string>(controls);
			// A WinForms timer still ticks inside a dialog's modal loop, which lets this code act
			// on a dialog the test thread is blocked showing.
			Timer timer = new Timer {Interval = 50};
			timer.Tick += (s, e) =>
			{
				Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Modal && o.Visible);
				if (f == null) return;
				// Answer() with no names just closes the first modal dialog that appears.
				if (controls.Length == 0) f.Close();
				// Works through the queued names while the next one is found on the current
				// dialog; a name not present yet waits for a later tick.
				for (Control c; todo.Count > 0 && (c = Find(f, todo.Peek())) != null; )
				{
					string text = todo.Dequeue();
					// List items are selected, check boxes flipped and anything else clicked as a
					// button; a click ends this tick's work, since it usually closes or changes
					// the dialog.
					if (c is ListBox) ((ListBox)c).SelectedItem = text;
					else if (c is CheckBox) ((CheckBox)c).Checked = !((CheckBox)c).Checked;
					else { ((Button)c).PerformClick(); break; }
				}
				// With no names this stops at the first tick that finds a dialog.
				if (todo.Count == 0) timer.Stop();
			};
			timer.Start();
		}

		/// <summary>
		/// Depth-first search for a button-like control whose text, with '&amp;' mnemonic markers
		/// removed, equals text, or a list box holding text as an item; the first match in child
		/// order wins.
		/// </summary>
		static Control Find(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is ButtonBase && c.Text.Replace("&", "") == text || c is ListBox && ((ListBox)c).Items.Contains(text)) return c;
				Control found = Find(c, text);
				if (found != null) return found;
			}
			return null;
		}

		[Fact]
		public void StartAsksForRegistrationTryContinuesCancelQuits()
		{
			// Register is static and invoked with a null target; its bool result says whether
			// startup goes on.
			MethodInfo register = typeof(frmMain).GetMethod("Register", Any);
			Answer("Try");
			// Answering Try continues startup and leaves the app in Demo registration; Cancel
			// below makes it return false.
			Assert.True((bool)register.Invoke(null, null));
			Assert.Equal(RegistrationType.Demo, App.RegistrationType);
			Answer("Cancel");
			Assert.False((bool)register.Invoke(null, null));
			// The empty Answer closes the About box so the handler call can return.
			Answer();
			Click("miAbout_Click");
		}

		[Fact]
		public void TabsMenusAndStripSwitchPagesAndMiniKeypads()
		{
			// From the start the mini keypad shown ends at the window's bottom, once the menu bar has wrapped.
			CalcImageKeypad[] mini = Get<CalcImageKeypad[]>("miniKeypads");
			// This starting client height is the mark every mini keypad bottom is checked against,
			// also after the tab switches below.
			int height = form.ClientSize.Height;
			Assert.Equal(height, mini[0].Bottom);
			Click("miTabStatistics_Click");
			Assert.True(Get<Control>("statisticsControl").Visible);
			Assert.False(Get<Control>("mainKeypad").Visible);
			Assert.True(Get<MenuItem>("miTabStatistics").Checked);
			Assert.False(Get<MenuItem>("miTabKeypad").Checked);
			Click("miTabTimers_Click");
			Assert.True(Get<Control>("timersControl").Visible && !Get<Control>("statisticsControl").Visible);

			CalcImageTabs tabs = Get<CalcImageTabs>("tabs");
			((CalcImageTabs)tabs).SelectedTab = 3;
			Call(form, "tabs_MouseDown", tabs, null);
			Assert.Equal(MainTabTypes.Tape, Get<MainTabTypes>("selectedTab"));
			Assert.True(Get<Control>("tapeDVList").Visible);
			Assert.True(Get<MenuItem>("miTabTape").Checked);

			Click("miTabMiniKeypad_Click");
			Assert.Equal(height, mini[3].Bottom);
			Assert.Equal(height, form.ClientSize.Height);
			Click("miTabMiniMath_Click");
			Assert.True(mini[1].Visible && !mini[0].Visible);
			Assert.True(Get<MenuItem>("miTabMiniMath").Checked);
			// The toggle acts on the current tab only: the Tape entry of DisplayMiniKeypad goes
			// false and its mini pad hides.
			Click("miMiniKeypad_Click");
			Assert.False(App.Settings.DisplayMiniKeypad[(int)MainTabTypes.Tape]);
			Assert.False(mini[1].Visible);
			Assert.False(Get<MenuItem>("miMiniKeypad").Checked);

			Click("miTabKeypad_Click");
			// On the Keypad tab the main keypad's toggle key does the same job and also hides the
			// mini tab strip.
			TestData.Press(Get<CalcImageKeypad>("mainKeypad"), KeyCommands.KeyToggleKeypad);
			Assert.False(App.Settings.DisplayMiniKeypad[(int)MainTabTypes.Keypad]);
			Assert.False(Get<Control>("miniTabs").Visible);
		}

		[Fact]
		public void KeypadsCalculateWithUnitsAndTheTapeRecalls()
		{
			CalcImageKeypad main = Get<CalcImageKeypad>("mainKeypad");
			CalcImageKeypad[] mini = Get<CalcImageKeypad[]>("miniKeypads");
			// 2 Enter 3 + leaves 5 in X, which the mini math pad then squares to 25.
			foreach (KeyCommands key in new[] {KeyCommands.Key2, KeyCommands.KeyEnter, KeyCommands.Key3, KeyCommands.KeyAdd})
				TestData.Press(main, key);
			Click("miTabMiniMath_Click");
			TestData.Press(mini[1], KeyCommands.KeySquare);
			Assert.Equal(25, App.Engine.X.SIValue, 9);
			Click("miTabMiniUnits_Click");
			TestData.Press(mini[0], KeyCommands.KeyUnits1);
			Assert.Equal("m", App.Engine.X.UnitSymbol);

			Click("miTabTape_Click");
			Click("miTabMiniKeypad_Click");
			TestData.Press(mini[3], KeyCommands.Key7);
			Assert.Equal(7, App.Engine.X.Value);
			DimensionalValueListBox tape = Get<DimensionalValueListBox>("tapeDVList");
			// Slot 0 holds the first entry, 2, as the recall below shows; Clear then empties the
			// whole tape, not only the selected row.
			Assert.True(tape.Items.Count >= 3);
			tape.SelectedIndex = 0;
			CalcImageKeypad tapeKeypad = Get<CalcImageKeypad>("tapeKeypad");
			TestData.Press(tapeKeypad, KeyCommands.KeyRecall);
			Assert.Equal(2, App.Engine.X.Value);
			TestData.Press(tapeKeypad, KeyCommands.KeyClear);
			Assert.Empty(tape.Items);
		}

		[Fact]
		public void MemoryKeysStoreAddSubtractAndRecallThroughThePopup()
		{
			DimensionalValueListBox memory = Get<DimensionalValueListBox>("memoryDVList");
			// Ten memory slots at start; the options test shows the count follows MemoryStackSize.
			Assert.Equal(10, memory.Items.Count);
			CalcImageKeypad keypad = Get<CalcImageKeypad>("mainKeypad");
			App.RecallValue(Value(2, "m"));

			// Store opens the slot popup, and the click on a slot does the store and closes it.
			TestData.Press(keypad, KeyCommands.KeyStore);
			Assert.True(Get<bool>("popupVisible"));
			memory.SelectedIndex = 2;
			Click("memoryDVList_Click");
			Assert.False(Get<bool>("popupVisible"));
			Assert.Equal("2 m", DrawValue.CleanupDisplayText((DimensionalValue)memory.Items[2]));

			App.RecallValue(Value(0.3048, "ft"));
			// 0.3048 SI is 1 ft; M+ into slot 2 adds it to the stored 2 m, giving 2.3048 in SI.
			// The slot here comes from the list pad's press event.
			TestData.Press(keypad, KeyCommands.KeyMemoryPlus);
			Call(form, "memoryListPad_ListItemPressed", null, new ListImagePadEventArgs(2));
			Assert.Equal(2.3048, ((DimensionalValue)memory.Items[2]).SIValue, 6);
			// M- into slot 5, which holds 0, gives 0 − 1 ft, and the slot takes the foot unit of
			// the value subtracted.
			TestData.Press(keypad, KeyCommands.KeyMemorySubtract);
			Call(form, "memoryListPad_ListItemPressed", null, new ListImagePadEventArgs(5));
			Assert.Equal("-1 ft", DrawValue.CleanupDisplayText((DimensionalValue)memory.Items[5]));

			Click("miTabMemory_Click");
			// On the Memory tab Recall and Clear act on slot 5, the last slot pressed: X gets
			// −0.3048, then the slot is zeroed but stays in the list.
			TestData.Press(Get<CalcImageKeypad>("memoryKeypad"), KeyCommands.KeyRecall);
			Assert.Equal(-0.3048, App.Engine.X.SIValue, 6);
			TestData.Press(Get<CalcImageKeypad>("memoryKeypad"), KeyCommands.KeyClear);
			Assert.Equal(0, ((DimensionalValue)memory.Items[5]).SIValue);
		}

		[Fact]
		public void ConvertShowsTheQuantitysUnitsAndAppliesThePick()
		{
			App.RecallValue(Value(0.3048, "m"));
			Click("miTabTape_Click");
			// The display's ConvertValue event carries the value as sender; the popup lists units
			// of the same quantity with the current one selected.
			Call(form, "displayMain_ConvertValue", App.Engine.X, EventArgs.Empty);
			Assert.True(Get<bool>("popupVisible"));
			SuperscriptListBox units = Get<SuperscriptListBox>("unitsListBox");
			Assert.Contains("ft", units.Items.Cast<object>().Select(o => o.ToString()));
			Assert.Equal("m", units.SelectedItem);
			units.SelectedIndex = units.Items.IndexOf("ft");
			// Picking a unit converts X at once; the OK key only closes the popup.
			Click("unitsListBox_Click");
			Assert.Equal("ft", App.Engine.X.UnitSymbol);
			Call(form, "popupKeypad_KeypadKeyPressed", null, new ImageKeypadEventArgs(KeyCommands.KeyOK));
			Assert.False(Get<bool>("popupVisible"));
		}

		[Fact]
		public void SolverMenusBuildTheirSetsOnFirstUseAndFollowTheChoice()
		{
			MenuItem solvers = Get<MenuItem>("miSolvers");
			// PerformSelect raises the menu's Select event, which on first use fills it with the
			// eight geometry solvers and checks the default one.
			solvers.PerformSelect();
			Assert.Equal(8, solvers.MenuItems.Count);
			Assert.True(solvers.MenuItems[0].Checked);
			Assert.False(Get<Control>("solverControl").Visible);
			// Picking another solver moves the check mark, but its page stays hidden until the
			// solver tab is chosen.
			solvers.MenuItems[2].PerformClick();
			Assert.True(solvers.MenuItems[2].Checked && !solvers.MenuItems[0].Checked);
			Click("miTabSolver_Click");
			SolverSet set = Get<SolverSet>("solverControl");
			Assert.True(set.Visible);
			set.SelectedSolver.SelectedIndex = 0;
			CalcImageKeypad[] mini = Get<CalcImageKeypad[]>("miniKeypads");
			// 1 from the mini number pad, given metres by the units pad, is copied into field 0 by
			// Set.
			TestData.Press(mini[3], KeyCommands.Key1);
			TestData.Press(mini[0], KeyCommands.KeyUnits1);
			CalcImageKeypad keypad = Get<CalcImageKeypad>("solverKeypad");
			TestData.Press(keypad, KeyCommands.KeySolverSet);
			Assert.Equal(1, set.SelectedSolver.Fields[0].DimensionalValue.SIValue);
			TestData.Press(mini[3], KeyCommands.Key6); // Set finished the entry: 6 starts a new one
			Assert.Equal("6 DEC", DrawValue.CleanupDisplayText(App.Engine.X));
			Assert.Equal("1 m", DrawValue.CleanupDisplayText((DimensionalValue)Get<DimensionalValueListBox>("tapeDVList").Items[0]));
			TestData.Press(keypad, KeyCommands.KeyConvertUnits);
			Assert.Contains("ft", Get<SuperscriptListBox>("unitsListBox").Items.Cast<object>());

			Click("miTabFinancial_Click");
			Assert.Equal(6, Get<MenuItem>("miFinancial").MenuItems.Count);
			Assert.True(Get<Control>("financialControl").Visible);
			Assert.False(Get<Control>("solverControl").Visible);
		}

		[Fact]
		public void PrintAllWritesEveryTabInStripOrder()
		{
			App.RecallValue(Value(2, "m"));
			Click("miTabTape_Click");
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);
			Call(form, "SaveAllCurrentValues", sw);
			string text = System.Text.Encoding.UTF8.GetString(stream.ToArray());
			string[] headings = {"Stack:", "  2 m", "Circle:", "Tip Calculator:", "Tape:", "Memory:", "  10: 0", "Statistics:", "Timers:", "References:"};
			// Each heading is searched from where the previous one was found, so the loop checks
			// order as well as presence.
			int at = 0;
			foreach (string heading in headings)
			{
				at = text.IndexOf(heading, at);
				Assert.True(at >= 0, heading + " in " + text);
			}
			// Writing every tab leaves the selected tab and the visible pages as they were.
			Assert.Equal(MainTabTypes.Tape, Get<MainTabTypes>("selectedTab"));
			Assert.False(Get<Control>("solverControl").Visible);
		}

		[Fact]
		public void OptionsDialogsAndAlwaysOnTopRefreshTheWindow()
		{
			Click("handleTopMostClick");
			Assert.True(form.TopMost && App.WinSettings.TopMost);
			Assert.True(Get<MenuItem>("miTopMost").Checked && Get<MenuItem>("miOptionsTopMost").Checked);
			// Preferences flips the Always on top box off before OK, and the change must reach the
			// form and both menu items.
			Answer("Always on top", "OK");
			Click("handlePreferencesClick");
			Assert.False(form.TopMost || Get<MenuItem>("miTopMost").Checked || Get<MenuItem>("miOptionsTopMost").Checked);

			// Down swaps the first two tab order entries; the strip stays on the form with slot 1
			// selected.
			Answer("Down", "OK");
			Click("handleSetTabOrderClick");
			Assert.Equal(new[] {1, 0, 8, 2, 3, 4, 5, 6}, App.Settings.MainTabOrder);
			CalcImageTabs tabs = Get<CalcImageTabs>("tabs");
			Assert.Equal(1, tabs.SelectedTab);
			Assert.Same(form, tabs.Parent);

			App.Settings.MemoryStackSize = 12;
			Answer("OK");
			Click("handleEntryOptionsClick");
			Assert.Equal(12, Get<DimensionalValueListBox>("memoryDVList").Items.Count);
		}

		[Fact]
		public void ExitSavesSettingsAndStatisticsAndTheNextStartRestoresThem()
		{
			App.RecallValue(Value(3, "m"));
			TestData.Press(Get<CalcImageKeypad>("statisticsKeypad"), KeyCommands.KeyStatisticsStore);
			App.RecallValue(Value(5, "kg"));
			// The mass clashes with the stored length; the answers change its units to cm, so the
			// SI amount 5 reads as 5 m and X shows 500 cm.
			Answer("Change Current Value Units", "cm", "OK");
			TestData.Press(Get<CalcImageKeypad>("statisticsKeypad"), KeyCommands.KeyStatisticsStore);
			Assert.Equal("500 cm", DrawValue.CleanupDisplayText(App.Engine.X)); // X itself takes the new units
			// Turns off the first tab's mini keypad before closing, giving a setting that differs
			// from the default.
			Click("miMiniKeypad_Click");
			form.Close();
			// Setting the flag back in memory and reloading proves the false value was written
			// when the form closed.
			App.Settings.DisplayMiniKeypad[0] = true;
			App.LoadSettings();
			Assert.False(App.Settings.DisplayMiniKeypad[0]);
			// A second form reads back both stored statistics values.
			using (frmMain next = new frmMain())
			{
				Statistics statistics = (Statistics)typeof(frmMain).GetField("statisticsControl", Any).GetValue(next);
				Assert.Equal(2, statistics.ItemCount);
			}
		}
	}
}
