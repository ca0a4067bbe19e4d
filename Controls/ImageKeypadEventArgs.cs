using System;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Carries the command of the key pressed on a CalcImageKeypad.
	/// </summary>
	public class ImageKeypadEventArgs : EventArgs
	{
		private KeyCommands key;

		public ImageKeypadEventArgs(KeyCommands key)
		{
			this.key = key;
		}

		/// <summary>The key's command.</summary>
		public KeyCommands Key
		{
			get {return key;}
		}
	}

	/// <summary>
	/// Carries the region of the main display that was tapped.
	/// </summary>
	public class CalcImageDisplayEventArgs : EventArgs
	{
		private CalcImageDisplayRegions region;

		public CalcImageDisplayEventArgs(CalcImageDisplayRegions region)
		{
			this.region = region;
		}

		/// <summary>The region.</summary>
		public CalcImageDisplayRegions Region
		{
			get {return region;}
		}
	}
}
