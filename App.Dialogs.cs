using System;
using Valsara.Advantage.Forms;

namespace Valsara.Advantage
{
	public partial class App
	{
		/// <summary>
		/// Asks a question with the buttons in the given order and returns the index of the one
		/// pressed; closing the dialog returns cancelButton.
		/// </summary>
		public static int QuestionDialog(string message, string caption, int defaultButton, int cancelButton, string[] buttons)
		{
			frmQuestion f = new frmQuestion(message, caption, defaultButton, cancelButton, buttons, null);
			f.ShowDialog();
			int result = f.Result;
			f.Dispose();
			return result;
		}

		/// <summary>
		/// Asks the user to pick one of the units and returns it, or null on Cancel.
		/// </summary>
		public static UnitDefinition QuestionDialog(string message, string caption, UnitDefinitionsCollection units)
		{
			frmQuestion f = new frmQuestion(message, caption, 0, 1, new string[] {"OK", "Cancel"}, units);
			f.ShowDialog();
			UnitDefinition ud = null;
			if (f.Result == 0 && f.SelectedIndex >= 0)
				ud = units[f.SelectedIndex];
			f.Dispose();
			return ud;
		}
	}
}
