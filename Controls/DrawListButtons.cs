using System;
using System.Drawing;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Draws a column of list buttons, one row each, to a normal and a pressed bitmap. The
	/// bitmaps pass to the caller; Dispose releases only the drawing objects.
	/// </summary>
	public class DrawListButtons
	{
		/// <summary>Height of a row, as CalcListImagePad expects.</summary>
		public const int RowHeight = 18;

		private Bitmap normal;
		private Bitmap pressed;
		private Graphics gNormal;
		private Graphics gPressed;
		private ListButtonType buttonType;
		private bool letteredRows;

		/// <summary>
		/// Memory buttons are 20 pixels wide, the others 120; letteredRows draws the row letters
		/// (A, B, ...) that financial formulas name.
		/// </summary>
		public DrawListButtons(int rows, int columns, ListButtonType buttonType, bool letteredRows)
		{
			this.buttonType = buttonType;
			this.letteredRows = letteredRows;
			int width = ((buttonType == ListButtonType.Memory) ? 20 : 120) * columns;
			normal = new Bitmap(width, rows * RowHeight);
			pressed = new Bitmap(width, rows * RowHeight);
			gNormal = Graphics.FromImage(normal);
			gPressed = Graphics.FromImage(pressed);
			gNormal.Clear(Color.White);
			gPressed.Clear(Color.White);
		}

		/// <summary>A button with centred text, such as a memory number.</summary>
		public void DrawButton(string text, bool isPressed, int row)
		{
			DrawRow(text, "", "", false, row);
		}

		/// <summary>
		/// A solver row: the formula in a button, then the name and note; with lettered rows the
		/// button holds the row letter and the formula follows the note. Computed rows are shaded.
		/// </summary>
		public void DrawButton(string formula, string name, string note, bool computed, int row)
		{
			DrawRow(formula, name, note, computed, row);
		}

		private void DrawRow(string formula, string name, string note, bool computed, int row)
		{
			for (int image = 0; image < 2; image++)
			{
				Graphics g = (image == 0) ? gNormal : gPressed;
				int width = normal.Width;
				Rectangle r = new Rectangle(0, row * RowHeight, width - 1, RowHeight - 1);
				Color face = (image == 1) ? Color.FromArgb(250, 250, 230) : computed ? Color.FromArgb(220, 230, 245) : Color.FromArgb(235, 185, 130);
				SolidBrush brush = new SolidBrush(face);
				g.FillRectangle(brush, r);
				brush.Dispose();
				g.DrawRectangle(Pens.Black, r);
				if (buttonType == ListButtonType.Memory)
				{
					SizeF size = g.MeasureString(formula, App.Fonts.Regular8);
					g.DrawString(formula, App.Fonts.Regular8, App.Brushes.Black, (width - size.Width) / 2, r.Y + (RowHeight - size.Height) / 2);
					continue;
				}
				string key = letteredRows ? ((char)('A' + row)).ToString() : formula;
				float keyWidth = letteredRows ? 14 : Math.Min(g.MeasureString(key, App.Fonts.Regular8).Width + 2, 50);
				Rectangle keyRect = new Rectangle(1, r.Y + 1, (int)keyWidth, RowHeight - 2);
				g.DrawRectangle(Pens.Gray, keyRect);
				g.SetClip(keyRect);
				g.DrawString(key, App.Fonts.Regular8, App.Brushes.Black, keyRect.X + 1, keyRect.Y + 1);
				g.ResetClip();
				g.SetClip(r);
				string text = (name + " " + note).Trim();
				if (letteredRows)
					text = (text + " " + formula).Trim();
				g.DrawString(text, App.Fonts.Regular8, App.Brushes.Black, keyRect.Right + 2, keyRect.Y + 1);
				g.ResetClip();
			}
		}

		/// <summary>The normal image.</summary>
		public Image KeypadBitmap
		{
			get {return normal;}
		}

		/// <summary>The pressed image.</summary>
		public Image KeypadPressedBitmap
		{
			get {return pressed;}
		}

		/// <summary>Releases the drawing objects, not the bitmaps.</summary>
		public void Dispose()
		{
			gNormal.Dispose();
			gPressed.Dispose();
		}
	}
}
