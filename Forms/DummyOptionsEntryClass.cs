/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace Valsara.Advantage.Forms
{
	public class DummyOptionsEntryClass
	{
		public DummyOptionsEntryClass()
		{
		}
	}
}
