/*
 * Empty class with only a parameterless constructor.
 */
using System.Windows.Forms;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Solvers;

namespace Valsara.Advantage.Controls
{
	public class dummyImageTabs
	{
		public dummyImageTabs()
		{
		}
	}
}
