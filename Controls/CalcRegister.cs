/*
 * Builds a fixed 216x170 registration panel with a code box, three buttons and labels. Each button
 * sets RegisterDialogResult and then raises ButtonClick, so a handler reads the result, and
 * CleanedRegistrationCode for Register, during the event. Each edit to the code box recomputes
 * CleanedRegistrationCode as the upper-cased text without spaces or dashes. When that cleaned code
 * has grown, the box is rewritten with a dash after every four characters. The border, white panel
 * and image are prerendered once into registerImage, which OnPaint draws before a centred line of
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valsara.Advantage.Controls
{
	public class CalcRegister : Control
	{
		private TextBox txtRegistrationCode;
		private Button btnEvaluate;
		private Button btnRegister;
		private Button btnCancel;
		private Label lblRegistration;
		private Label lblEvalPeriod;
		private Label lblRegisterAt;
		private Image registerImage;

		public event EventHandler ButtonClick;

		/// <summary>
		/// Stays Cancel until a button sets it.
		/// </summary>
		public Enums.RegisterDialogResult RegisterDialogResult = Enums.RegisterDialogResult.Cancel;
		/// <summary>
		/// Null until the code box first changes, which the Register handler checks.
		/// </summary>
		public string CleanedRegistrationCode;

		/// <summary>
		/// Remembers the previous cleaned length so dashes are only reinserted while the code
		/// grows; deleting a dash or character is therefore not undone on the same edit.
		/// </summary>
		private int lastCodeLength = 0;

		public CalcRegister()
		{
			//Render the form contents at this time
			txtRegistrationCode = new TextBox();
			btnEvaluate = new Button();
			btnRegister = new Button();
			btnCancel	= new Button();
			lblRegistration = new Label();
			lblEvalPeriod = new Label();
			lblRegisterAt = new Label();

			txtRegistrationCode.Location	= new System.Drawing.Point(10, 73);
			txtRegistrationCode.Size		= new System.Drawing.Size(196, 22);
			txtRegistrationCode.Text		= "";
			txtRegistrationCode.TextChanged += new System.EventHandler(this.txtRegistrationCode_TextChanged);

			btnEvaluate.Location			= new System.Drawing.Point(8, 97);
			btnEvaluate.Size				= new System.Drawing.Size(50, 22);
			btnEvaluate.Text				= "&Try";
			btnEvaluate.Font				= App.Fonts.Bold9;
			btnEvaluate.Click				+= new System.EventHandler(this.btnEvaluate_Click);
			// The Try button is disabled once no evaluation days remain, including negative
			// counts.
			if(App.EvaluationDaysRemaining <= 0)
			{
				btnEvaluate.Enabled = false;
			}

			btnRegister.Location			= new System.Drawing.Point(64, 97);
			btnRegister.Size				= new System.Drawing.Size(73, 22);
			btnRegister.Text				= "&Register";
			btnRegister.Font				= App.Fonts.Bold9;
			btnRegister.Click				+= new System.EventHandler(this.btnRegister_Click);

			btnCancel.Location				= new System.Drawing.Point(143, 97);
			btnCancel.Size					= new System.Drawing.Size(64, 22);
			btnCancel.Text					= "&Cancel";
			btnCancel.Font					= App.Fonts.Bold9;
			btnCancel.Click					+= new System.EventHandler(this.btnCancel_Click);


			lblRegistration.Location		= new System.Drawing.Point(10, 57);
			lblRegistration.Size			= new System.Drawing.Size(136, 16);
			lblRegistration.Text			= "Serial Number:";

			lblEvalPeriod.Location			= new System.Drawing.Point(3, 122);
			lblEvalPeriod.Size				= new System.Drawing.Size(210, 16);
			// Example: 1 gives "Evaluation period ends in 1 day." and 0 gives "... 0 days."
			lblEvalPeriod.Text				= "Evaluation period ends in " + App.EvaluationDaysRemaining.ToString() + (App.EvaluationDaysRemaining == 1 ? " day." : " days.");
			lblEvalPeriod.TextAlign			= System.Drawing.ContentAlignment.TopCenter;

			string mstr						= "Please register at:";
			lblRegisterAt.Location			= new System.Drawing.Point(3, 137);
			lblRegisterAt.Size				= new System.Drawing.Size(210, 16);
			lblRegisterAt.Text				= mstr;
			lblRegisterAt.TextAlign			= System.Drawing.ContentAlignment.TopCenter;


			this.Location					= new System.Drawing.Point(12, 10);
			this.Size						= new System.Drawing.Size(216, 170);

			Controls.Add(lblEvalPeriod);
			Controls.Add(lblRegisterAt);
			Controls.Add(lblRegistration);
			Controls.Add(btnCancel);
			Controls.Add(btnRegister);
			Controls.Add(btnEvaluate);
			Controls.Add(txtRegistrationCode);

			// The coloured fill followed by a white rectangle inset by 2 pixels leaves a 2-pixel
			// border.
			Bitmap b = new Bitmap(216,170);
			Graphics g = Graphics.FromImage(b);
			SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(14, 0, 161));
			g.FillRectangle(sb, 0, 0, 216, 170);
			sb.Dispose();
			g.FillRectangle(App.Brushes.White, 2, 2, 212, 166);
			g.DrawImage(App.Images.GetImage("RegScientific.gif"), 2, 2);

			// registerImage owns this bitmap from here on, and Dispose releases it.
			registerImage = b;
			g.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(registerImage, 0,0);

			string s = "www.vendor-site.example";
			SolidBrush b = new SolidBrush(Color.FromArgb(160,0,0));
			SizeF fz = e.Graphics.MeasureString(s, App.Fonts.MemberLabel);
			// Centres the text horizontally in the 216-pixel width at a fixed y of 150.
			e.Graphics.DrawString(s, App.Fonts.MemberLabel, b, (216 - fz.Width) / 2.0f, 150);
			b.Dispose();

			base.OnPaint(e);
		}

		private void btnEvaluate_Click(object sender, EventArgs e)
		{
			RegisterDialogResult = Valsara.Advantage.Enums.RegisterDialogResult.Evaluate;
			// The result is set before raising the event so handlers see the new value.
			ButtonClick(this, System.EventArgs.Empty);
		}

		private void btnRegister_Click(object sender, EventArgs e)
		{
			// Counts only the cleaned characters, so "ABCD-EFGH-IJKL-MNOP" passes with 16.
			if((CleanedRegistrationCode != null) && (CleanedRegistrationCode.Length == 16))
			{ 
				RegisterDialogResult = Valsara.Advantage.Enums.RegisterDialogResult.Register;
				ButtonClick(this, System.EventArgs.Empty);
			}
			else
			{
				MessageBox.Show("Serial number must be 16 characters, not counting dashes.", "Invalid Serial Number");
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			RegisterDialogResult = Valsara.Advantage.Enums.RegisterDialogResult.Cancel;
			ButtonClick(this,System.EventArgs.Empty);
		}

		public string RegistrationCode
		{ 
			get {return txtRegistrationCode.Text;}
			set {txtRegistrationCode.Text = value;}
		}

		private void txtRegistrationCode_TextChanged(object sender, System.EventArgs e)
		{
			// Example: " abcd efgh-ij " becomes "ABCDEFGHIJ".
			CleanedRegistrationCode = txtRegistrationCode.Text.Trim().ToUpper().Replace(" ", "").Replace("-", "");
			if(CleanedRegistrationCode.Length > lastCodeLength)
			{ 
				string tmpStr = "";
				for(int i=0; i<CleanedRegistrationCode.Length; i++)
				{
					// Dashes go only before indexes 4, 8 and 12, so "ABCDEFGHI" becomes
					// "ABCD-EFGH-I"; any characters past 16 are appended without dashes.
					if(i>3 && i<16 && i%4==0)
						tmpStr += "-";
					tmpStr += CleanedRegistrationCode.Substring(i,1);
				}
				txtRegistrationCode.Text = tmpStr;
				// Puts the caret at the end, since replacing the text would otherwise move it.
				txtRegistrationCode.Select(tmpStr.Length, 0);
			}
			// Updated on every change, so a deletion lowers the baseline for the next comparison.
			lastCodeLength = CleanedRegistrationCode.Length;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Passes focus to the code box so typing goes straight into it.
			txtRegistrationCode.Focus();
			base.OnGotFocus (e);
		}

		protected override void Dispose(bool disposing)
		{
			registerImage.Dispose();
			base.Dispose (disposing);
		}
	}
}
