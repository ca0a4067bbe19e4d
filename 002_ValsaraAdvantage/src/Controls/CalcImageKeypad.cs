using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	// SKELETON (issue LISTS fills the key tables, drawing and mouse handling).
	/// <summary>
	/// A keypad drawn to a normal and a pressed bitmap; a tap on a key raises KeypadKeyPressed
	/// with its command.
	/// </summary>
	public class CalcImageKeypad : Control
	{
		private KeypadIndex keypadIndex;

		/// <summary>Raised when a key is pressed and released on it.</summary>
		public event ImageKeypadEventHandler KeypadKeyPressed;

		public CalcImageKeypad(Control parent, KeypadIndex keypadIndex, int top, int left)
		{
			this.keypadIndex = keypadIndex;
			Parent = parent;
			Bounds = new Rectangle(left, top, 240, 60);
		}

		/// <summary>Which keypad this is.</summary>
		public KeypadIndex KeypadIndex
		{
			get {return keypadIndex;}
		}

		/// <summary>Raises KeypadKeyPressed.</summary>
		protected virtual void OnKeypadKeyPressed(ImageKeypadEventArgs e)
		{
			if (KeypadKeyPressed != null)
				KeypadKeyPressed(this, e);
		}
	}
}
