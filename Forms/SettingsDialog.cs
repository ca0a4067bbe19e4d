using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// A small modal settings dialog, 240 pixels wide, laid out row by row in code. OK writes
	/// the controls to the settings (SaveValues), saves them and closes with DialogResult.OK;
	/// Cancel closes with DialogResult.Cancel and leaves the settings as they were.
	/// </summary>
	public abstract class SettingsDialog : Form
	{
		/// <summary>Top of the next row.</summary>
		protected int top = 6;

		/// <summary>
		/// An empty dialog with the caption given.
		/// </summary>
		protected SettingsDialog(string caption)
		{
			Text			= caption;
			FormBorderStyle	= FormBorderStyle.FixedDialog;
			MaximizeBox		= false;
			MinimizeBox		= false;
			ShowInTaskbar	= false;
			StartPosition	= FormStartPosition.CenterParent;
			ClientSize		= new Size(240, 100);
		}

		/// <summary>
		/// Writes the controls' values to the settings.
		/// </summary>
		protected abstract void SaveValues();

		/// <summary>
		/// Adds a control to the parent at left, top of the current row, with the name given.
		/// </summary>
		protected Control Place(Control parent, Control c, string name, int left, int width)
		{
			c.Name		= name;
			c.Bounds	= new Rectangle(left, top, width, c.Height);
			parent.Controls.Add(c);
			return c;
		}

		/// <summary>A label on the current row.</summary>
		protected Label AddLabel(Control parent, string text, int left, int width)
		{
			Label l = new Label();
			l.Text = text;
			l.Height = 20;
			return (Label)Place(parent, l, "", left, width);
		}

		/// <summary>A check box on the current row.</summary>
		protected CheckBox AddCheckBox(Control parent, string name, string text, bool value, int left, int width)
		{
			CheckBox c = new CheckBox();
			c.Text = text;
			c.Height = 20;
			c.Checked = value;
			return (CheckBox)Place(parent, c, name, left, width);
		}

		/// <summary>A drop-down list of the items, with the item at index selected.</summary>
		protected ComboBox AddCombo(Control parent, string name, object[] items, int index, int left, int width)
		{
			ComboBox c = new ComboBox();
			c.DropDownStyle = ComboBoxStyle.DropDownList;
			c.Items.AddRange(items);
			c.SelectedIndex = index;
			return (ComboBox)Place(parent, c, name, left, width);
		}

		/// <summary>A number box from minimum to maximum showing value.</summary>
		protected NumericUpDown AddNumber(Control parent, string name, decimal minimum, decimal maximum, int decimals, decimal value, int left, int width)
		{
			NumericUpDown n = new NumericUpDown();
			n.DecimalPlaces = decimals;
			n.Minimum = minimum;
			n.Maximum = maximum;
			if (decimals > 0)
				n.Increment = 0.01M;
			n.Value = Math.Max(minimum, Math.Min(maximum, value));
			return (NumericUpDown)Place(parent, n, name, left, width);
		}

		/// <summary>
		/// OK and Cancel on the current row; the dialog ends below them.
		/// </summary>
		protected void AddButtons()
		{
			Button ok = new Button();
			ok.Text = "OK";
			ok.Height = 24;
			ok.Click += new EventHandler(ok_Click);
			Place(this, ok, "btnOK", 40, 76);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Height = 24;
			cancel.DialogResult = DialogResult.Cancel;
			Place(this, cancel, "btnCancel", 124, 76);
			AcceptButton	= ok;
			CancelButton	= cancel;
			ClientSize		= new Size(240, top + 30);
		}

		private void ok_Click(object sender, EventArgs e)
		{
			SaveValues();
			App.SaveSettings();
			DialogResult = DialogResult.OK;
		}
	}
}
