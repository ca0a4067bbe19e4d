/*
 * Draws an on-screen keypad and reports key taps as KeyCommands. BuildKeys fills three parallel
 * lists (command, label and rectangle) from a fixed table for the chosen KeypadIndex, placing keys
 * on a grid of keyWidth by keyHeight. RedrawKeys then renders every key into two bitmaps of the
 * same size, one with the normal face colour and one with the pressed colour. OnPaint shows the
 * normal bitmap and, while a key is held, copies that key's rectangle from the pressed bitmap. The
 * constructor must build the keys before drawing them, and draw them before sizing the control
 * from the bitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// A keypad drawn to a normal and a pressed bitmap; a tap on a key raises KeypadKeyPressed
	/// with its command.
	/// </summary>
	public class CalcImageKeypad : Control
	{
		private KeypadIndex keypadIndex;
		private Image kpImage;
		private Image kpPressed;
		/// <summary>
		/// These are defaults; BuildKeys changes them for some keypads before adding rows, because
		/// AddRow reads them for every rectangle.
		/// </summary>
		private int keyWidth = 30;
		private int keyHeight = 22;
		// One entry per key, in table order: its command, label and place in the bitmaps.
		private ArrayList commands = new ArrayList();
		private ArrayList labels = new ArrayList();
		private ArrayList rects = new ArrayList();
		/// <summary>
		/// Counts the rows added so far; AddRow uses it for the vertical position of the next row,
		/// and RedrawKeys uses it for the bitmap height.
		/// </summary>
		private int rowCount = 0;
		/// <summary>
		/// Index of the key being held, or -1 when none is; OnPaint draws that key from the pressed
		/// bitmap.
		/// </summary>
		private int lastKeyPressed = -1;

		/// <summary>Raised when a key is pressed and released on it.</summary>
		public event ImageKeypadEventHandler KeypadKeyPressed;

		public CalcImageKeypad(Control parent, KeypadIndex keypadIndex, int top, int left)
		{
			this.keypadIndex = keypadIndex;
			// Keys must exist first, because RedrawKeys sizes its bitmaps from rects.
			BuildKeys();
			RedrawKeys();
			Parent = parent;
			// The size comes from the bitmap, so the control covers exactly the key grid; the main
			// keypad is 8 keys of 30 pixels by 5 rows of 22, giving 240 by 110.
			Bounds = new Rectangle(left, top, kpImage.Width, kpImage.Height);
		}

		/// <summary>Which keypad this is.</summary>
		public KeypadIndex KeypadIndex
		{
			get {return keypadIndex;}
		}

		/// <summary>
		/// Draws the keys again to both bitmaps, e.g. after the unit key units changed.
		/// </summary>
		public void RedrawKeys()
		{
			// The width is the rightmost key edge over all rows, so a shorter row leaves blank
			// space. Math.Max with 1 keeps both bitmaps non-zero when there are no keys. For
			// MiniUnits, 6 keys of 40 give 240 and 3 rows of 22 give 66.
			int width = 1;
			foreach (Rectangle r in rects)
				width = Math.Max(width, r.Right);
			Bitmap normal = new Bitmap(width, Math.Max(1, rowCount * keyHeight));
			Bitmap pressed = new Bitmap(normal.Width, normal.Height);
			// Both bitmaps hold the same keys in the same places and differ only in face colour,
			// so OnPaint can copy a key's rectangle from one onto the other.
			DrawKeys(normal, Color.FromArgb(235, 185, 130));
			DrawKeys(pressed, Color.FromArgb(250, 250, 230));
			// The old bitmaps are disposed only after the new ones exist; on the first call both
			// are still null.
			if (kpImage != null)
				kpImage.Dispose();
			if (kpPressed != null)
				kpPressed.Dispose();
			kpImage = normal;
			kpPressed = pressed;
			Invalidate();
		}

		private void DrawKeys(Bitmap image, Color faceColor)
		{
			Graphics g = Graphics.FromImage(image);
			g.Clear(Color.White);
			SolidBrush face = new SolidBrush(faceColor);
			Bitmap tl, tr, br, bl;
			App.DrawUtilities.GetButtonCorners(out tl, out tr, out br, out bl, App.Brushes.White, true);
			for (int i = 0; i < rects.Count; i++)
			{
				Rectangle r = (Rectangle)rects[i];
				// Insetting by one pixel leaves a gap between neighbouring keys. The black fill
				// then shows as a one-pixel border around a face inset one pixel further: a key at
				// (0,0,30,22) becomes black (1,1,28,20) with a face at (2,2,26,18).
				r = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
				g.FillRectangle(App.Brushes.Black, r);
				g.FillRectangle(face, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
				// The 5 by 5 corner bitmaps are drawn over each corner with transparent
				// attributes, so the key corners come out rounded.
				g.DrawImage(tl, new Rectangle(r.X, r.Y, 5, 5), 0, 0, 5, 5, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
				g.DrawImage(tr, new Rectangle(r.Right - 5, r.Y, 5, 5), 0, 0, 5, 5, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
				g.DrawImage(br, new Rectangle(r.Right - 5, r.Bottom - 5, 5, 5), 0, 0, 5, 5, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
				g.DrawImage(bl, new Rectangle(r.X, r.Bottom - 5, 5, 5), 0, 0, 5, 5, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
				string label = GetLabel(i);
				// A label too wide for the key is drawn in the small font.
				Font font = App.Fonts.Regular8;
				// The width is measured without carets, which the labels use as markup (as in
				// x^2^), and is compared against the key width less 2.
				if (g.MeasureString(label.Replace("^", ""), font).Width > r.Width - 2)
					font = DrawText.GetSmallFont(font);
				DrawText.DrawString(g, label, font, App.Brushes.Black, r, Enums.ContentAlignment.MiddleCenter, false, true);
			}
			// Every drawing object made here is released here, including the four corner bitmaps
			// from GetButtonCorners.
			face.Dispose();
			tl.Dispose();
			tr.Dispose();
			br.Dispose();
			bl.Dispose();
			g.Dispose();
		}

		/// <summary>
		/// The key's label; unit keys show the unit of App.Settings.UnitKeyUnits they give.
		/// </summary>
		private string GetLabel(int key)
		{
			KeyCommands command = (KeyCommands)commands[key];
			// Unit keys map by offset: KeyUnits1 reads element 0 and KeyUnits16 reads element 15,
			// which requires the sixteen commands to be consecutive. The table labels "1" to "16"
			// are not used for these keys.
			if (command >= KeyCommands.KeyUnits1 && command <= KeyCommands.KeyUnits16)
				return App.Settings.UnitKeyUnits[command - KeyCommands.KeyUnits1];
			return (string)labels[key];
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// While a key is held, its rectangle is copied from the pressed bitmap.
			e.Graphics.DrawImage(kpImage, 0, 0);
			if (lastKeyPressed >= 0)
			{
				Rectangle r = (Rectangle)rects[lastKeyPressed];
				e.Graphics.DrawImage(kpPressed, r, r, GraphicsUnit.Pixel);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press outside every key gives -1, so there is no click and no redraw.
			lastKeyPressed = GetKeyPressed(e.X, e.Y);
			if (lastKeyPressed >= 0)
			{
				App.KeyClick();
				// Only that key's rectangle is repainted.
				Invalidate((Rectangle)rects[lastKeyPressed]);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (lastKeyPressed >= 0)
			{
				int key = lastKeyPressed;
				// The index is cleared before invalidating, so the repaint shows the normal
				// bitmap.
				lastKeyPressed = -1;
				Invalidate((Rectangle)rects[key]);
				// Sliding off the key before release cancels the press.
				if (key == GetKeyPressed(e.X, e.Y))
					OnKeypadKeyPressed(new ImageKeypadEventArgs((KeyCommands)commands[key]));
			}
			base.OnMouseUp(e);
		}

		/// <summary>The key under the point, or -1.</summary>
		private int GetKeyPressed(int x, int y)
		{
			for (int i = 0; i < rects.Count; i++)
			{
				if (((Rectangle)rects[i]).Contains(x, y))
					return i;
			}
			return -1;
		}

		/// <summary>Raises KeypadKeyPressed.</summary>
		protected virtual void OnKeypadKeyPressed(ImageKeypadEventArgs e)
		{
			if (KeypadKeyPressed != null)
				KeypadKeyPressed(this, e);
		}

		/// <summary>Adds a row of keys; the labels are separated by spaces.</summary>
		private void AddRow(KeyCommands[] keys, string rowLabels)
		{
			// Labels are split on single spaces, so no label can contain a space. The string needs
			// at least as many words as there are keys, or text[i] throws; extra words are
			// ignored.
			string[] text = rowLabels.Split(' ');
			for (int i = 0; i < keys.Length; i++)
			{
				commands.Add(keys[i]);
				labels.Add(text[i]);
				// Key i of the row sits at i*keyWidth across and rowCount*keyHeight down; at the
				// default size, the third key of the second row is at (60, 22).
				rects.Add(new Rectangle(i * keyWidth, rowCount * keyHeight, keyWidth, keyHeight));
			}
			rowCount++;
		}

		/// <summary>The key table of each keypad.</summary>
		private void BuildKeys()
		{
			// A KeypadIndex with no case here adds no keys, and RedrawKeys then makes 1 by 1
			// bitmaps.
			switch (keypadIndex)
			{
				case KeypadIndex.MainKeypadWithTabs:
					AddRow(new KeyCommands[] {KeyCommands.KeyCE, KeyCommands.KeyClearC, KeyCommands.KeyBackspace, KeyCommands.KeySwapXandY,
						KeyCommands.KeyRollStackDown, KeyCommands.KeyPercent, KeyCommands.KeyPI, KeyCommands.KeyConvertUnits},
						"CE C ← x↔y R↓ % π Conv");
					AddRow(new KeyCommands[] {KeyCommands.Key7, KeyCommands.Key8, KeyCommands.Key9, KeyCommands.KeyDivide,
						KeyCommands.KeyStore, KeyCommands.KeyRecall, KeyCommands.KeyMemoryPlus, KeyCommands.KeyMemorySubtract},
						"7 8 9 ÷ STO RCL M+ M−");
					AddRow(new KeyCommands[] {KeyCommands.Key4, KeyCommands.Key5, KeyCommands.Key6, KeyCommands.KeyMultiply,
						KeyCommands.KeyEEX, KeyCommands.KeyToggleSign, KeyCommands.KeyToggleKeypad},
						"4 5 6 × EEX +/− #");
					AddRow(new KeyCommands[] {KeyCommands.Key1, KeyCommands.Key2, KeyCommands.Key3, KeyCommands.KeySubtract}, "1 2 3 −");
					AddRow(new KeyCommands[] {KeyCommands.Key0, KeyCommands.KeyDecimal, KeyCommands.KeyEnter, KeyCommands.KeyAdd}, "0 . Ent +");
					break;
				case KeypadIndex.Math1:
					AddRow(new KeyCommands[] {KeyCommands.KeySquare, KeyCommands.KeySquareRoot, KeyCommands.KeyYToTheXPower, KeyCommands.KeyLog,
						KeyCommands.Key10ToTheXPower, KeyCommands.KeyLn, KeyCommands.KeyEToTheXPower, KeyCommands.KeyInverse},
						"x^2^ √x y^x^ log 10^x^ ln e^x^ 1/x");
					AddRow(new KeyCommands[] {KeyCommands.KeyFactorial, KeyCommands.KeySIN, KeyCommands.KeyCOS, KeyCommands.KeyTAN,
						KeyCommands.KeyASIN, KeyCommands.KeyACOS, KeyCommands.KeyATAN},
						"n! sin cos tan asin acos atan");
					AddRow(new KeyCommands[] {KeyCommands.KeySINH, KeyCommands.KeyCOSH, KeyCommands.KeyTANH,
						KeyCommands.KeyASINH, KeyCommands.KeyACOSH, KeyCommands.KeyATANH},
						"sinh cosh tanh asinh acosh atanh");
					break;
				case KeypadIndex.Math2:
					AddRow(new KeyCommands[] {KeyCommands.Key2X, KeyCommands.Key3X, KeyCommands.KeyXDividedBy2, KeyCommands.KeyXDividedBy3,
						KeyCommands.KeyFloor, KeyCommands.KeyCeiling, KeyCommands.KeyTruncate, KeyCommands.KeyMOD},
						"2x 3x x/2 x/3 floor ceil trunc mod");
					AddRow(new KeyCommands[] {KeyCommands.KeyGamma, KeyCommands.KeyERF, KeyCommands.KeyRND}, "Γ erf rnd");
					AddRow(new KeyCommands[] {KeyCommands.KeyJ0, KeyCommands.KeyY0, KeyCommands.KeyI0, KeyCommands.KeyK0,
						KeyCommands.KeyJ1, KeyCommands.KeyY1, KeyCommands.KeyI1, KeyCommands.KeyK1},
						"J|0| Y|0| I|0| K|0| J|1| Y|1| I|1| K|1|");
					break;
				case KeypadIndex.MiniUnits:
					// Set before the first AddRow, so all three rows use 40-pixel keys and six
					// keys fill 240 pixels.
					keyWidth = 40;
					AddRow(new KeyCommands[] {KeyCommands.KeyUnits1, KeyCommands.KeyUnits2, KeyCommands.KeyUnits3,
						KeyCommands.KeyUnits4, KeyCommands.KeyUnits5, KeyCommands.KeyUnits6}, "1 2 3 4 5 6");
					AddRow(new KeyCommands[] {KeyCommands.KeyUnits7, KeyCommands.KeyUnits8, KeyCommands.KeyUnits9,
						KeyCommands.KeyUnits10, KeyCommands.KeyUnits11, KeyCommands.KeyUnits12}, "7 8 9 10 11 12");
					AddRow(new KeyCommands[] {KeyCommands.KeyUnits13, KeyCommands.KeyUnits14, KeyCommands.KeyUnits15,
						KeyCommands.KeyUnits16, KeyCommands.KeyConvertUnits}, "13 14 15 16 Conv");
					break;
				case KeypadIndex.MiniMath:
					AddRow(new KeyCommands[] {KeyCommands.Key7, KeyCommands.Key8, KeyCommands.Key9, KeyCommands.KeyDivide, KeyCommands.KeyCE}, "7 8 9 ÷ CE");
					AddRow(new KeyCommands[] {KeyCommands.Key4, KeyCommands.Key5, KeyCommands.Key6, KeyCommands.KeyMultiply, KeyCommands.KeyBackspace}, "4 5 6 × ←");
					AddRow(new KeyCommands[] {KeyCommands.Key1, KeyCommands.Key2, KeyCommands.Key3, KeyCommands.KeySubtract, KeyCommands.KeyToggleSign}, "1 2 3 − +/−");
					AddRow(new KeyCommands[] {KeyCommands.Key0, KeyCommands.KeyDecimal, KeyCommands.KeyEnter, KeyCommands.KeyAdd}, "0 . Ent +");
					break;
				case KeypadIndex.Memory:
					AddRow(new KeyCommands[] {KeyCommands.KeyStore, KeyCommands.KeyRecall, KeyCommands.KeyMemoryPlus,
						KeyCommands.KeyMemorySubtract, KeyCommands.KeyClear}, "STO RCL M+ M− Clr");
					break;
				case KeypadIndex.Tape:
					AddRow(new KeyCommands[] {KeyCommands.KeyRecall, KeyCommands.KeyClear}, "RCL Clr");
					break;
				case KeypadIndex.Solver:
				// Solver and Financial share the same single row.
				case KeypadIndex.Financial:
					AddRow(new KeyCommands[] {KeyCommands.KeySolverSet, KeyCommands.KeySolverRecall, KeyCommands.KeyClear,
						KeyCommands.KeyConvertUnits, KeyCommands.KeyToggleKeypad}, "Set RCL Clr Conv #");
					break;
				case KeypadIndex.Statistics:
					AddRow(new KeyCommands[] {KeyCommands.KeyStatisticsStore, KeyCommands.KeyRecall, KeyCommands.KeyClear}, "Σ+ RCL Clr");
					break;
				case KeypadIndex.Stopwatch:
					// Narrow keys leave the seconds digits of the time clear.
					keyWidth = 26;
					// The keys are 26 by 26, so four of them span 104 pixels.
					keyHeight = 26;
					AddRow(new KeyCommands[] {KeyCommands.KeyTimerStart, KeyCommands.KeyTimerStop, KeyCommands.KeyTimerLap,
						KeyCommands.KeyTimerReset}, "Start Stop Lap Reset");
					break;
				case KeypadIndex.CountdownTimer:
					// Same key size as the Stopwatch keypad.
					keyWidth = 26;
					keyHeight = 26;
					AddRow(new KeyCommands[] {KeyCommands.KeyTimerSet, KeyCommands.KeyTimerStart, KeyCommands.KeyTimerStop,
						KeyCommands.KeyTimerReset}, "Set Start Stop Reset");
					break;
				case KeypadIndex.PopupDialog:
					AddRow(new KeyCommands[] {KeyCommands.KeyOK}, "OK");
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The bitmaps are disposed whatever the value of disposing, then set to null so a
			// second call skips them.
			if (kpImage != null)
				kpImage.Dispose();
			if (kpPressed != null)
				kpPressed.Dispose();
			kpImage = null;
			kpPressed = null;
			base.Dispose(disposing);
		}
	}
}
