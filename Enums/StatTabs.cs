namespace Valsara.Advantage.Enums
{
	/// <summary>
	/// Positions of the statistics tabs: the stored values and the results.
	/// </summary>
	public enum StatTabs
	{
		Values		= 0,
		Displayed	= 1
	}
}
