/*
 * Menu item carrying a public integer index beside its caption.
 */
using System.Windows.Forms;

namespace Valsara.Advantage.Controls
{
	public class CalcMenuItem : MenuItem
	{
		public int index;
		public CalcMenuItem(string labelText, int idx)
		{
			index = idx;
			Text = labelText;
		}
	}
}
