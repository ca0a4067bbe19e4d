using System;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// The registration dialog at start: Try (OK) continues as an evaluation copy while days
	/// remain, Register asks the licence check and stays open when refused, Cancel quits.
	/// </summary>
	public class frmRegister : Form
	{
		private CalcRegister register;

		public frmRegister()
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = App.Title;
			this.ClientSize = new System.Drawing.Size(240, 190);
			register = new CalcRegister();
			register.ButtonClick += new EventHandler(this.register_ButtonClick);
			// Under Mono a 9-point button caption needs 24 pixels of height, or it is not drawn.
			foreach (Control c in register.Controls)
			{
				if (c is Button)
				{
					c.Height = 24;
				}
			}
			Controls.Add(register);
		}

		private void register_ButtonClick(object sender, EventArgs e)
		{
			switch (register.RegisterDialogResult)
			{
				case RegisterDialogResult.Evaluate:
					if (App.EvaluationDaysRemaining > 0)
						DialogResult = DialogResult.OK;
					break;
				case RegisterDialogResult.Register:
					if (new Registration().Register(register.CleanedRegistrationCode))
						DialogResult = DialogResult.OK;
					else
						MessageBox.Show("The serial number was not accepted.", App.Title);
					break;
				default:
					DialogResult = DialogResult.Cancel;
					break;
			}
		}
	}
}
