using System.Windows.Forms;
using Valsara.Advantage.Enums;


namespace Valsara.Advantage.Forms
{
	/// <summary>
	/// Summary description for dummyDefaultDecimalDisplayClass.
	/// </summary>
	public class DummyDefaultDecimalDisplayClass
	{
		/// <summary>
		/// Empty class with no members.
		/// </summary>
		public DummyDefaultDecimalDisplayClass()
		{
		}
	}
} // end namespace Valsara.Advantage.Forms
