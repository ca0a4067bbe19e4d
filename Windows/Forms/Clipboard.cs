namespace Valsara.Advantage.Windows.Forms
{
	/// <summary>
	/// The program's own clipboard, shared by its lists and displays.
	/// </summary>
	public class Clipboard
	{
		private Clipboard() {}

		private static IDataObject dataObject;

		/// <summary>Puts the data object on the clipboard, replacing what was there.</summary>
		public static void SetDataObject(IDataObject data)
		{
			dataObject = data;
		}

		/// <summary>What the clipboard holds, or null.</summary>
		public static IDataObject GetDataObject()
		{
			return dataObject;
		}
	}
}
