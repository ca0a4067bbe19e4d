/*
 * Minimal data exchange keyed by a format string: set data, test whether it is present, and get
 * it.
 */
namespace Valsara.Advantage.Windows.Forms
{
	public interface IDataObject
	{
		object GetData(string format);
		bool GetDataPresent(string format);
		void SetData(string format, object data);
	}
}
