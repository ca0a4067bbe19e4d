using System.Collections;

namespace Valsara.Advantage.Windows.Forms
{
	/// <summary>
	/// Clipboard data keyed by format name, e.g. ClipboardFormats.SerializableDimensionalValue.ToString().
	/// </summary>
	public class DataObject : IDataObject
	{
		private Hashtable data = new Hashtable();

		/// <summary>The data of the format, or null.</summary>
		public object GetData(string format)
		{
			return data[format];
		}

		/// <summary>Whether data of the format is held.</summary>
		public bool GetDataPresent(string format)
		{
			return data.ContainsKey(format);
		}

		/// <summary>Holds the data under the format.</summary>
		public void SetData(string format, object data)
		{
			this.data[format] = data;
		}
	}
}
