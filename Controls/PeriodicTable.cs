using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// The periodic table in 18 columns, with the lanthanide and actinide rows below. Each cell is
	/// coloured by the element's group and lettered in the colour of its state; a tap selects the
	/// element.
	/// </summary>
	public class PeriodicTable : Control
	{
		/// <summary>
		/// Space between the main table and the two rows below it.
		/// </summary>
		private const int gap = 4;

		private Elements.Element[] byNumber = new Elements.Element[119];
		private Elements.Element selectedElement;

		/// <summary>
		/// Builds the table with hydrogen selected.
		/// </summary>
		public PeriodicTable()
		{
			Elements.Element[] elements = Elements.Items;
			for (int i = 0; i < elements.Length; i++)
				this.byNumber[elements[i].AtomicNumber] = elements[i];

			this.selectedElement = this.byNumber[1];
			this.BackColor = Color.White;
			// A resize moves every cell, so the whole table is drawn again.
			this.ResizeRedraw = true;
		}

		/// <summary>
		/// The element tapped last; hydrogen at first.
		/// </summary>
		public Elements.Element SelectedElement
		{
			get {return this.selectedElement;}
			set
			{
				this.selectedElement = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The cell of an element: 7 periods, then the lanthanides (57-71) and actinides
		/// (89-103) in columns 3 to 17 of two rows below.
		/// </summary>
		public Rectangle GetCellBounds(int atomicNumber)
		{
			int row;
			int column;
			int z = atomicNumber;

			if (z == 1)
			{
				row = 0;
				column = 0;
			}
			else if (z == 2)
			{
				row = 0;
				column = 17;
			}
			else if (z <= 18)
			{
				// Periods 2 and 3: two s-block columns, then six p-block columns on the right.
				row = (z - 3) / 8 + 1;
				column = (z - 3) % 8;
				if (column >= 2)
					column += 10;
			}
			else if (z <= 54)
			{
				row = (z - 19) / 18 + 3;
				column = (z - 19) % 18;
			}
			else
			{
				row = (z < 87) ? 5 : 6;
				column = z - ((z < 87) ? 55 : 87);
				if ((column >= 2) && (column <= 16))
					row += 2;
				else if (column > 16)
					column -= 14;
			}

			int cellWidth = this.Width / 18;
			int cellHeight = (this.Height - gap) / 9;
			int left = (this.Width - 18 * cellWidth) / 2;
			int top = row * cellHeight;
			if (row >= 7)
				top += gap;

			return new Rectangle(left + column * cellWidth, top, cellWidth, cellHeight);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Font font = App.Fonts.LabelSuper;
			Pen border = new Pen(Color.Gray);
			Pen selected = new Pen(Color.Black, 2);

			for (int z = 1; z < this.byNumber.Length; z++)
			{
				Elements.Element element = this.byNumber[z];
				Rectangle rect = this.GetCellBounds(z);

				SolidBrush background = new SolidBrush(Names.BackgroundColor(element.ElementGroup));
				e.Graphics.FillRectangle(background, rect);
				background.Dispose();
				e.Graphics.DrawRectangle(border, rect.X, rect.Y, rect.Width, rect.Height);

				SizeF size = e.Graphics.MeasureString(element.Symbol, font);
				e.Graphics.DrawString(element.Symbol, font, Names.ForegroundColorBrush(element.State),
					rect.X + (rect.Width - size.Width) / 2 + 1, rect.Y + (rect.Height - size.Height) / 2);
			}

			if (this.selectedElement != null)
			{
				Rectangle rect = this.GetCellBounds(this.selectedElement.AtomicNumber);
				e.Graphics.DrawRectangle(selected, rect.X + 1, rect.Y + 1, rect.Width - 1, rect.Height - 1);
			}

			border.Dispose();
			selected.Dispose();
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			for (int z = 1; z < this.byNumber.Length; z++)
			{
				if (this.GetCellBounds(z).Contains(e.X, e.Y))
				{
					App.KeyClick();
					this.SelectedElement = this.byNumber[z];
					break;
				}
			}
			base.OnMouseDown(e);
		}
	}
}
