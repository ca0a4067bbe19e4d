/*
 * Draws each list item as its ToString text. Text containing either marker character goes through
 * DrawText.DrawString, and other text is drawn directly, centred vertically. The selected item
 * gets the shared selection background and a focus rectangle, and SelectedItem and Items expose
 * BaseItems directly.
 */
using System;
using System.Drawing;
using System.Windows; 
using System.Collections;
using System.Windows.Forms;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Summary description for SuperscriptListBox.
	/// </summary>
	public class SuperscriptListBox : OwnerDrawnList
	{
		/// <summary>
		/// Marker characters: any occurrence sends the item through DrawText.DrawString.
		/// </summary>
		private static char[] charsSuperSub = {'^', '|'};

		public SuperscriptListBox()
		{
			this.ItemHeight = 14;
			this.Font = App.Fonts.Regular8;
		}
		public object SelectedItem
		{
			get 
			{
				// A negative index means there is no selection, and null is returned.
				if (this.SelectedIndex >= 0) 
				{ 
					return this.BaseItems[this.SelectedIndex]; 
				}
				else
				{
					return null;
				}
			}
		}

		public IList Items
		{
			get { return this.BaseItems; }
		}

		public override void Refresh()
		{
			base.Refresh();

			RefreshItems();
		}

		protected override void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index > -1)
			{
				// An item is painted as selected only when it is SelectedIndex and the draw state
				// also carries the Selected flag.
				if (e.Index != this.SelectedIndex || (e.State & DrawItemState.Selected) == 0)
				{
					SolidBrush brBackground = new SolidBrush(this.BackColor);
					e.Graphics.FillRectangle(brBackground, e.Bounds);
					brBackground.Dispose();
				}
				else
				{
					e.Graphics.FillRectangle(App.Brushes.SelectedItemBackground, e.Bounds);
				}

				string s = this.BaseItems[e.Index].ToString();

				if (s.IndexOfAny(charsSuperSub) > -1)
				{
					DrawText.DrawString(e.Graphics, s, this.Font, App.Brushes.Black,
						new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 2, e.Bounds.Height),
						Enums.ContentAlignment.TopLeft, false, true);
				}
				else
				{
					// Vertical centring: with a 14 px row and 12 px of text height, the text
					// starts 1 px down.
					SizeF size = e.Graphics.MeasureString(s, this.Font);
					e.Graphics.DrawString(s, this.Font, App.Brushes.Black,
						e.Bounds.Left + 2, e.Bounds.Y + (e.Bounds.Height - size.Height) / 2);
				}

				if (e.Index == this.SelectedIndex)
				{
					e.DrawFocusRectangle();
				}
			}
			base.OnDrawItem (sender, e);
		}  // end OnDrawItem

	} // end class SuperscriptListBox
} // end namespace Valsara.Advantage.Controls
