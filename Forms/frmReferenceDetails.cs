using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Controls;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// Lists the details of a reference item, one row each (caption, text and notes), with a
	/// Recall button under the rows that hold a value. Recall puts that value in X, adds it to the
	/// recent list and closes the dialog.
	/// </summary>
	public class frmReferenceDetails : Form
	{
		private int captionWidth = 76;

		private References owner;
		private References.ReferenceDetail[] details;
		private Bitmap recall;
		private Bitmap recallPressed;
		private int[] rowTops;
		private int[] textHeights;
		private int textWidth;

		/// <summary>
		/// The dialog for these details; recall and recallPressed draw the Recall buttons and are
		/// disposed with the dialog.
		/// </summary>
		public frmReferenceDetails(References owner, References.ReferenceDetail[] details, Bitmap recall,
			Bitmap recallPressed)
		{
			this.owner = owner;
			this.details = details;
			this.recall = recall;
			this.recallPressed = recallPressed;

			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.BackColor = Color.White;
			this.Text = (details.Length > 0) ? details[0].LongName : "Details";

			// Rows are as tall as their wrapped text and notes; a Recall button goes under them.
			// The captions column is as wide as its widest caption.
			this.rowTops = new int[details.Length];
			this.textHeights = new int[details.Length];
			Bitmap scratch = new Bitmap(240, 200);
			Graphics graphics = Graphics.FromImage(scratch);
			for (int i = 0; i < details.Length; i++)
				this.captionWidth = Math.Max(this.captionWidth, (int)Math.Ceiling(graphics.MeasureString(details[i].Caption, App.Fonts.MemberLabel).Width));
			this.textWidth = 240 - captionWidth - 8;
			Font smallFont = DrawText.GetSmallFont(App.Fonts.Regular8);
			int y = 4;
			for (int i = 0; i < details.Length; i++)
			{
				this.rowTops[i] = y;
				this.textHeights[i] = (int)Math.Ceiling(DrawText.DrawString(graphics, details[i].Text,
					App.Fonts.Regular8, App.Brushes.Black, new Rectangle(0, 0, this.textWidth, 200),
					Enums.ContentAlignment.TopLeft, true, false));
				int height = this.textHeights[i];
				if ((details[i].Notes != null) && (details[i].Notes.Length > 0))
					height += (int)Math.Ceiling(DrawText.DrawString(graphics, details[i].Notes, smallFont,
						App.Brushes.Black, new Rectangle(0, 0, this.textWidth, 200),
						Enums.ContentAlignment.TopLeft, true, false));

				if (details[i].IsRecallable)
				{
					RecallButton button = new RecallButton(recall, recallPressed);
					button.Location = new Point(240 - recall.Width - 4, y + height + 2);
					button.Tag = i;
					button.Click += new EventHandler(this.recallButton_Click);
					this.Controls.Add(button);
					height += recall.Height + 2;
				}
				y += height + 6;
			}
			graphics.Dispose();
			scratch.Dispose();

			Button close = new Button();
			close.Text = "Close";
			close.Font = App.Fonts.Regular8;
			close.Bounds = new Rectangle(240 - 64, y + 2, 60, 22);
			close.DialogResult = DialogResult.Cancel;
			this.Controls.Add(close);
			this.CancelButton = close;

			this.ClientSize = new Size(240, close.Bottom + 4);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Font smallFont = DrawText.GetSmallFont(App.Fonts.Regular8);
			Pen line = new Pen(Color.LightGray);

			for (int i = 0; i < this.details.Length; i++)
			{
				int top = this.rowTops[i];
				if (i > 0)
					e.Graphics.DrawLine(line, 2, top - 3, 237, top - 3);

				e.Graphics.DrawString(this.details[i].Caption, App.Fonts.MemberLabel, App.Brushes.CaptionBlue, 2, top);
				DrawText.DrawString(e.Graphics, this.details[i].Text, App.Fonts.Regular8, App.Brushes.Black,
					new Rectangle(captionWidth + 4, top, this.textWidth, this.textHeights[i]),
					Enums.ContentAlignment.TopLeft, true, false);
				if ((this.details[i].Notes != null) && (this.details[i].Notes.Length > 0))
					DrawText.DrawString(e.Graphics, this.details[i].Notes, smallFont, App.Brushes.Black,
						new Rectangle(captionWidth + 4, top + this.textHeights[i], this.textWidth, 200),
						Enums.ContentAlignment.TopLeft, true, false);
			}

			line.Dispose();
			base.OnPaint(e);
		}

		private void recallButton_Click(object sender, EventArgs e)
		{
			App.KeyClick();
			this.owner.Recall(this.details[(int)((Control)sender).Tag], true);
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The button images were made for this dialog, so they go with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (this.recall != null)
				this.recall.Dispose();
			if (this.recallPressed != null)
				this.recallPressed.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// A button drawn by the recall image, and by the pressed image while held down.
		/// </summary>
		private class RecallButton : Button
		{
			private Bitmap image;
			private Bitmap imagePressed;
			private bool pressed = false;

			public RecallButton(Bitmap image, Bitmap imagePressed)
			{
				this.image = image;
				this.imagePressed = imagePressed;
				this.Size = image.Size;
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				this.pressed = true;
				this.Invalidate();
				base.OnMouseDown(e);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				this.pressed = false;
				this.Invalidate();
				base.OnMouseUp(e);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.DrawImage(this.pressed ? this.imagePressed : this.image, 0, 0);
			}
		}
	}
}
