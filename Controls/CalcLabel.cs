/*
 * Paints a label that shows either a dimensional value or plain text, with an optional selection
 * highlight. OnPaint takes labelData as a DimensionalValue, or, if that cast throws, as a
 * SolverField and uses its DimensionalValue. When the result is null, Text is drawn instead.
 * Setting Selected or Text forces a repaint, while LabelData and Index are only stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Solvers;

namespace Valsara.Advantage.Controls
{
	public class CalcLabel : Control
	{
		private Font NormalFont;
		private Font LittleFont;
		/// <summary>
		/// Owned by this label and released in Dispose.
		/// </summary>
		Pen displayPen;
		private object labelData;
		private int ctlIndex;
		private bool selected = false;

		public CalcLabel(Control parent, int x, int y, int width, int height, Font nf, Font lf)
		{
			Parent = parent;
			Width = width;
			Height = height;
			Bounds = new Rectangle(x,y,Width,Height);
			NormalFont = nf;
			LittleFont = lf;
			displayPen = new Pen(System.Drawing.Color.Black);
		}

		/// <summary>
		/// Uses the application-wide label fonts instead of caller-supplied ones.
		/// </summary>
		public CalcLabel(Control parent, int x, int y, int width, int height)
		{
			Parent = parent;
			Width = width;
			Height = height;
			Bounds = new Rectangle(x,y,Width,Height);
			NormalFont = App.Fonts.Label;
			LittleFont = App.Fonts.LabelSuper;
			displayPen = new Pen(System.Drawing.Color.Black);
		}

		public bool Selected
		{
			get {return selected;}
			set{selected = value;  Invalidate(); }
		}
		public object LabelData
		{
			get {return labelData;}
			set {labelData = value;}
		}
		public int Index
		{
			get {return ctlIndex;}
			set {ctlIndex = value;}
		}

		public override string Text
		{
			get {return base.Text;}
			set
			{
				base.Text = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush bakBrush;
			
			// A selected label uses the shared highlight brush; otherwise a brush is built from
			// BackColor and disposed within the same paint.
			if(selected) e.Graphics.FillRectangle(App.Brushes.SelectedItemBackground,0,0,Width-1,Height-1);
			else
			{ 
				bakBrush = new SolidBrush(this.BackColor);
				e.Graphics.FillRectangle(bakBrush,0,0,Width-1,Height-1);
				bakBrush.Dispose();
			}

			SolidBrush foreBrush = new SolidBrush(this.ForeColor);

			DimensionalValue d;
			try
			{
				// A null labelData casts without throwing, so d is null and the Text branch draws.
				d = (DimensionalValue)labelData;
			}
			catch
			{ 
				SolverField dVariable = (SolverField)labelData;
				d = dVariable.DimensionalValue;
			}

			Rectangle r = new Rectangle(1,1,Width-2,Height-2);
			if(d != null)
				DrawValue.RenderDimensionalValue(d, r, e.Graphics, true, true, false, NormalFont, foreBrush);
			else
				DrawText.DrawString(e.Graphics, Text, NormalFont, foreBrush, r, Enums.ContentAlignment.MiddleLeft, false, false);
			foreBrush.Dispose();


			// Drawn after the content so the border sits on top.
			if(selected) e.Graphics.DrawRectangle(displayPen,0,0,Width-1,Height-1);

			base.OnPaint (e);
		}

		protected override void Dispose(bool disposing)
		{
			displayPen.Dispose();

			base.Dispose (disposing);
		}
	}
}
