using System;
using System.Collections;
using System.Drawing;

namespace Valsara.Advantage
{
	/// <summary>
	/// Draws text with ^superscript^ and |subscript| parts; a part left open runs to the end.
	/// </summary>
	public class DrawText
	{
		private DrawText() {}

		private static Hashtable smallFonts = new Hashtable();
		private static StringFormat measureSpaces = MeasureSpaces();

		private static StringFormat MeasureSpaces()
		{
			StringFormat sf = new StringFormat(StringFormat.GenericDefault);
			sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			return sf;
		}

		/// <summary>
		/// A font about two thirds the size, for exponents and fraction digits; shared, not to be
		/// disposed.
		/// </summary>
		public static Font GetSmallFont(Font font)
		{
			string key = font.Name + font.Size + font.Style;
			Font small = (Font)smallFonts[key];
			if (small == null)
			{
				small = new Font(font.FontFamily, Math.Max(5F, font.Size * 2 / 3), font.Style);
				smallFonts[key] = small;
			}
			return small;
		}

		/// <summary>
		/// Draws text in rect by the alignment, wrapping at spaces when wrap is set and keeping
		/// within rect's left and right edges when clipWidth is set (the lines may run below rect);
		/// returns the height drawn.
		/// </summary>
		public static float DrawString(Graphics graphics, string text, Font font, SolidBrush brush, Rectangle rect, Enums.ContentAlignment alignment, bool wrap, bool clipWidth)
		{
			Font small = GetSmallFont(font);
			float lineHeight = graphics.MeasureString("Xg", font).Height;
			// Split into runs of one style (0 normal, 1 superscript, 2 subscript), and into lines.
			ArrayList lines = new ArrayList();
			ArrayList line = new ArrayList();
			float lineWidth = 0;
			int style = 0;
			string run = "";
			lines.Add(line);
			for (int i = 0; i <= text.Length; i++)
			{
				char c = (i < text.Length) ? text[i] : '\0';
				bool marker = (c == '^' || c == '|' || c == '\0');
				if (!marker)
					run += c;
				if (marker || (wrap && c == ' '))
				{
					float w = graphics.MeasureString(run, style == 0 ? font : small, PointF.Empty, measureSpaces).Width;
					if (wrap && lineWidth > 0 && lineWidth + w > rect.Width)
					{
						line = new ArrayList();
						lines.Add(line);
						lineWidth = 0;
						run = run.TrimStart();
						w = graphics.MeasureString(run, style == 0 ? font : small, PointF.Empty, measureSpaces).Width;
					}
					if (run != "")
						line.Add(new object[] {run, style, w});
					lineWidth += w;
					run = "";
				}
				if (c == '^')
					style = (style == 1) ? 0 : 1;
				else if (c == '|')
					style = (style == 2) ? 0 : 2;
			}

			float height = lines.Count * lineHeight;
			float top = rect.Top;
			string name = alignment.ToString();
			if (name.StartsWith("Middle"))
				top += (rect.Height - height) / 2;
			else if (name.StartsWith("Bottom"))
				top += rect.Height - height;
			if (clipWidth)
				graphics.SetClip(new RectangleF(rect.Left, Math.Min(rect.Top, top) - lineHeight, rect.Width, height + rect.Height + 2 * lineHeight));
			foreach (ArrayList l in lines)
			{
				float width = 0;
				foreach (object[] r in l)
					width += (float)r[2];
				float left = rect.Left;
				if (name.EndsWith("Center"))
					left += (rect.Width - width) / 2;
				else if (name.EndsWith("Right"))
					left += rect.Width - width;
				foreach (object[] r in l)
				{
					int s = (int)r[1];
					float y = top + ((s == 1) ? -lineHeight / 8 : (s == 2) ? lineHeight / 2 : 0);
					graphics.DrawString((string)r[0], s == 0 ? font : small, brush, left, y);
					left += (float)r[2];
				}
				top += lineHeight;
			}
			if (clipWidth)
				graphics.ResetClip();
			return height;
		}
	}
}
