using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// The order of the main tabs: Up and Down move the selected tab in the list; OK writes the
	/// order, which the main tab strip is drawn in.
	/// </summary>
	public class frmTabOrder : SettingsDialog
	{
		private ListBox lstTabs;

		/// <summary>
		/// The dialog listing the main tabs in the current order.
		/// </summary>
		public frmTabOrder() : base("Tab Order")
		{
			lstTabs = new ListBox();
			lstTabs.DrawMode = DrawMode.OwnerDrawFixed;
			lstTabs.ItemHeight = 20;
			lstTabs.IntegralHeight = false;
			lstTabs.Height = 8 * 20 + 4;
			foreach (int tab in App.Settings.MainTabOrder)
				lstTabs.Items.Add((MainTabTypes)tab);
			lstTabs.DrawItem += new DrawItemEventHandler(lstTabs_DrawItem);
			Place(this, lstTabs, "lstTabs", 6, 150);
			lstTabs.SelectedIndex = 0;

			Button up = new Button();
			up.Text = "Up";
			up.Height = 24;
			up.Click += new EventHandler(up_Click);
			Place(this, up, "btnUp", 164, 70);
			top += 30;
			Button down = new Button();
			down.Text = "Down";
			down.Height = 24;
			down.Click += new EventHandler(down_Click);
			Place(this, down, "btnDown", 164, 70);
			top = lstTabs.Bottom + 8;
			AddButtons();
		}

		private void lstTabs_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			MainTabTypes tab = (MainTabTypes)lstTabs.Items[e.Index];
			e.DrawBackground();
			e.Graphics.DrawImage(Names.GetMainTabBitmap(tab), new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 16, 16),
				0, 0, 16, 16, GraphicsUnit.Pixel, App.ImageAttributes.Transparent);
			SolidBrush brush = new SolidBrush(e.ForeColor);
			e.Graphics.DrawString(Names.GetName(tab), e.Font, brush, e.Bounds.X + 22, e.Bounds.Y + 3);
			brush.Dispose();
			e.DrawFocusRectangle();
		}

		private void up_Click(object sender, EventArgs e)
		{
			MoveSelected(-1);
		}

		private void down_Click(object sender, EventArgs e)
		{
			MoveSelected(1);
		}

		/// <summary>
		/// Swaps the selected tab with its neighbour by step and keeps it selected.
		/// </summary>
		private void MoveSelected(int step)
		{
			int i = lstTabs.SelectedIndex;
			if (i < 0 || i + step < 0 || i + step >= lstTabs.Items.Count)
				return;
			object item = lstTabs.Items[i];
			lstTabs.Items.RemoveAt(i);
			lstTabs.Items.Insert(i + step, item);
			lstTabs.SelectedIndex = i + step;
		}

		/// <summary>
		/// Writes the listed order to the settings.
		/// </summary>
		protected override void SaveValues()
		{
			int[] order = new int[lstTabs.Items.Count];
			for (int i = 0; i < order.Length; i++)
				order[i] = (int)lstTabs.Items[i];
			App.Settings.MainTabOrder = order;
		}
	}
}
