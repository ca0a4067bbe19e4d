using System;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage
{
	// SKELETON (issue CALC fills the RPN engine).
	/// <summary>
	/// The RPN calculator: X entry, the stack (App.stackValues, X first), arithmetic with units,
	/// the math and unit keys.
	/// </summary>
	public class CalcEngine
	{
		/// <summary>Raised with a copy of each entry and result as sender, for the tape.</summary>
		public event EventHandler TapeEntry;
		/// <summary>Raised with X as sender when KeyConvertUnits asks for a conversion.</summary>
		public event EventHandler ConvertValue;
		/// <summary>Raised when an operation is refused; the engine is sender, Message says why.</summary>
		public event EventHandler Error;

		/// <summary>Why the last operation was refused.</summary>
		public string Message = "";

		/// <summary>
		/// The value in X (an entry in progress counts as its typed value); null when the stack
		/// is empty.
		/// </summary>
		public DimensionalValue X
		{
			get {return (App.stackValues.Count > 0) ? (DimensionalValue)App.stackValues[0] : null;}
		}

		/// <summary>Handles a key of any calculator keypad.</summary>
		public void HandleKeypadKeyPressed(object sender, ImageKeypadEventArgs e)
		{
			ProcessKey(e.Key);
		}

		/// <summary>Carries out one key.</summary>
		public void ProcessKey(KeyCommands key)
		{
		}

		/// <summary>Puts a copy of the value in X, lifting the stack.</summary>
		public void RecallValue(DimensionalValue value)
		{
			DimensionalValue copy = value.Copy();
			copy.Editable = false;
			App.stackValues.Insert(0, copy);
			if (App.MainDisplay != null)
				App.MainDisplay.Invalidate();
		}
	}
}
