/*
 * Shows a fixed-size dialog whose content is painted in OnPaint. It paints a centred image, the
 * product version, and then either evaluation text or registered-license text, placing each piece
 * by advancing a running y coordinate. Registration is validated during the paint, and a
 * validation failure both shows a message box and selects the evaluation text. All of the drawing
 * sits inside one try block, so a failure silently stops the rest of the content while base
 * painting still runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valsara.Advantage.Enums;


namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// Summary description for dummyAbout.
	/// </summary>
	public class dummyAbout
	{
		public dummyAbout()
		{
		}

	}

	/// <summary>
	/// Summary description for frmAbout.
	/// </summary>
	public class frmAbout : Form
	{

		public frmAbout() 
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Text = "About " + App.Title;
			this.ClientSize = new System.Drawing.Size(240, 293);
			this.Text = App.Title;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try 
			{
				Image img;
				
				// A failure loading or drawing the image is ignored so that the text below still
				// paints; the image is centred horizontally at the top.
				try
				{
					img = App.Images.GetImage("AboutScientific.gif");
					e.Graphics.DrawImage(img, (this.ClientSize.Width-img.Width)/2, 0);
					img.Dispose();
				}
				catch
				{
				}

				// Text starts at y 157, below the image. Each line then moves y down by its
				// measured height plus 2, so a 14 px line moves it from 157 to 173.
				int y = 157;

				Font font;

				font = App.Fonts.Regular9;

				SolidBrush brImportantText = new SolidBrush(Color.DarkRed);

				string str = App.ProductVersion();
				SizeF size = e.Graphics.MeasureString(str, App.Fonts.MemberLabel);
				e.Graphics.DrawString(str, App.Fonts.MemberLabel, brImportantText, 
					(this.ClientSize.Width - size.Width)/2, y);
				brImportantText.Dispose();
				y += (int)(2 + size.Height);

				Registration reg = new Registration();
				bool regFinishedOK = reg.ValidateRegistration();
						
				if (!regFinishedOK)
				{
					System.Windows.Forms.MessageBox.Show(App.Title + 
						" encountered an error reading your registration information.\r\n" + 
						"Please enter your serial number again.\n\r" +
						"If you continue to receive this message, contact technical support.",
						"Registration Error");
				}
						
				// A failed validation leads to the evaluation text even when the registration type
				// is not Demo.
				if (!regFinishedOK || App.RegistrationType == RegistrationType.Demo)
				{
					str = "Evaluation period ends in " +
						App.EvaluationDaysRemaining + (App.EvaluationDaysRemaining==1?" day.":" days.");
							
					Rectangle rec = new Rectangle(2, y, ClientSize.Width-4, 12);

					// The height returned by DrawText.DrawString is added to y, so the next line
					// goes below however much it drew.
					y += (int)DrawText.DrawString(e.Graphics, str,	font, App.Brushes.Blue, 
						rec, Enums.ContentAlignment.TopCenter, true, true);

					y+=2;

					str = "Please register at:";
					size   = e.Graphics.MeasureString(str, font);
					e.Graphics.DrawString(str, font, App.Brushes.Blue, 
						(this.ClientSize.Width - size.Width)/2, y);

					y+= (int)(2 + size.Height);

					str = "www.calculator-vendor.example";
					size   = e.Graphics.MeasureString(str, font);
					e.Graphics.DrawString(str, font, App.Brushes.Blue, 
						(this.ClientSize.Width - size.Width)/2, y);
							
					y+= (int)(2 + size.Height);
				}
				else
				{
					str = "Registered Version";
					size   = e.Graphics.MeasureString(str, font);
					e.Graphics.DrawString(str, font, App.Brushes.Black, 
						(this.ClientSize.Width - size.Width)/2, y);

					y+= (int)(2 + size.Height);

					str = "License Number: " + App.SerialNumber;
					size   = e.Graphics.MeasureString(str, font);
					e.Graphics.DrawString(str, font, App.Brushes.Black, 
						(this.ClientSize.Width - size.Width)/2, y);

					y+= (int)(2 + size.Height);

					str = "Thank you for using " + App.Title + ".";

					Rectangle rec = new Rectangle(2, y, ClientSize.Width-4, 12);
					y += (int)DrawText.DrawString(e.Graphics, str, font, App.Brushes.Black, 
						rec, Enums.ContentAlignment.TopCenter, true, true);
					y+=2;
				}
			}
			catch
			{ }

			base.OnPaint (e);
		}

	} // end class frmAbout
} // end namespace Valsara.Advantage.Forms
