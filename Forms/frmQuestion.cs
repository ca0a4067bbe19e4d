using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// Modal question: a message, an optional list of units and a column of buttons.
	/// </summary>
	public class frmQuestion : Form
	{
		private int result;
		private ListBox lstUnits;

		/// <summary>
		/// Builds the dialog; units may be null, otherwise their symbols are listed above the
		/// buttons with the first one selected.
		/// </summary>
		public frmQuestion(string message, string caption, int defaultButton, int cancelButton, string[] buttons, UnitDefinitionsCollection units)
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = caption;
			this.result = cancelButton;
			Label lbl = new Label();
			lbl.Text = message;
			lbl.Font = App.Fonts.Regular9;
			lbl.Bounds = new Rectangle(8, 8, 224, 64);
			this.Controls.Add(lbl);
			int y = lbl.Bottom + 4;
			if (units != null)
			{
				this.lstUnits = new ListBox();
				this.lstUnits.Bounds = new Rectangle(8, y, 224, 96);
				foreach (UnitDefinition ud in units)
					this.lstUnits.Items.Add(ud.Symbol);
				if (units.Count > 0)
					this.lstUnits.SelectedIndex = 0;
				this.Controls.Add(this.lstUnits);
				y = this.lstUnits.Bottom + 4;
			}
			for (int i = 0; i < buttons.Length; i++)
			{
				Button b = new Button();
				b.Text = buttons[i];
				b.Tag = i;
				b.Bounds = new Rectangle(8, y, 224, 24);
				b.Click += new EventHandler(this.button_Click);
				this.Controls.Add(b);
				y += 28;
				if (i == defaultButton)
					this.AcceptButton = b;
				if (i == cancelButton)
					this.CancelButton = b;
			}
			this.ClientSize = new Size(240, y + 4);
		}

		/// <summary>Index of the button pressed (cancelButton when closed).</summary>
		public int Result
		{
			get {return this.result;}
		}

		/// <summary>Selected row of the unit list, -1 when there is none.</summary>
		public int SelectedIndex
		{
			get {return this.lstUnits == null ? -1 : this.lstUnits.SelectedIndex;}
		}

		private void button_Click(object sender, EventArgs e)
		{
			this.result = (int)((Button)sender).Tag;
			this.DialogResult = DialogResult.OK;
		}
	}
}
