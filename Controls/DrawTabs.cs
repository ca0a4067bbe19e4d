using System;
using System.Drawing;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Draws the tab strips of CalcImageTabs: a normal image and a pressed (selected) image of
	/// the same size.
	/// </summary>
	public class DrawTabs
	{
		private DrawTabs() {}

		/// <summary>Width of a main tab; the strip has one per entry of the saved tab order.</summary>
		public const int MainTabWidth = 30;
		/// <summary>Width of a mini tab.</summary>
		public const int MiniTabWidth = 60;

		/// <summary>
		/// The main strip: each tab's icon, in the saved tab order.
		/// </summary>
		public static void DrawMainTabs(out Bitmap display, out Bitmap pressed)
		{
			int[] order = App.Settings.MainTabOrder;
			Bitmap[] icons = new Bitmap[order.Length];
			for (int i = 0; i < order.Length; i++)
				icons[i] = Names.GetMainTabBitmap((MainTabTypes)order[i]);
			DrawStrip(null, icons, MainTabWidth, 20, out display, out pressed);
		}

		/// <summary>
		/// The mini strip: Units, Math, Math2, Keypad.
		/// </summary>
		public static void DrawMiniTabs(out Bitmap display, out Bitmap pressed)
		{
			DrawStrip(new string[] {"Units", "Math", "Math2", "Keypad"}, null, MiniTabWidth, 16, out display, out pressed);
		}

		/// <summary>
		/// The strip at the top of a page; each tab is TopTabWidth(tabsID) wide.
		/// </summary>
		public static void DrawTopTabs(out Bitmap display, out Bitmap pressed, TabTypes tabsID)
		{
			string[] labels;
			switch (tabsID)
			{
				case TabTypes.Statistics:	labels = new string[] {"Values", "Results"}; break;
				case TabTypes.Timers:		labels = new string[] {"Stopwatch", "Countdown"}; break;
				default:					labels = new string[] {"Elements", "Constants", "Recent"}; break;
			}
			DrawStrip(labels, null, TopTabWidth(tabsID), 18, out display, out pressed);
		}

		/// <summary>
		/// Tab width of a top strip: Statistics 60, Timers 66, References 70.
		/// </summary>
		public static int TopTabWidth(TabTypes tabsID)
		{
			switch (tabsID)
			{
				case TabTypes.Statistics:	return 60;
				case TabTypes.Timers:		return 66;
				default:					return 70;
			}
		}

		private static void DrawStrip(string[] labels, Bitmap[] icons, int tabWidth, int height, out Bitmap display, out Bitmap pressed)
		{
			int count = (labels != null) ? labels.Length : icons.Length;
			display = new Bitmap(count * tabWidth, height);
			pressed = new Bitmap(count * tabWidth, height);
			SolidBrush gray = new SolidBrush(Color.FromArgb(214, 214, 214));
			Pen border = new Pen(Color.Gray);
			for (int image = 0; image < 2; image++)
			{
				Graphics g = Graphics.FromImage(image == 0 ? display : pressed);
				g.FillRectangle(image == 0 ? gray : App.Brushes.White, 0, 0, count * tabWidth, height);
				for (int i = 0; i < count; i++)
				{
					Rectangle r = new Rectangle(i * tabWidth, 0, tabWidth - 1, height - 1);
					g.DrawRectangle(border, r);
					if (icons != null)
						g.DrawImage(icons[i], new Rectangle(r.X + (tabWidth - 16) / 2, (height - 16) / 2, 16, 16),
							0, 0, 16, 16, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
					else
					{
						SizeF size = g.MeasureString(labels[i], App.Fonts.Regular8);
						g.DrawString(labels[i], App.Fonts.Regular8, App.Brushes.Black,
							r.X + (tabWidth - size.Width) / 2, (height - size.Height) / 2);
					}
				}
				g.Dispose();
			}
			gray.Dispose();
			border.Dispose();
		}
	}
}
