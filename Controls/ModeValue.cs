namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// One distinct statistics value and how many times it occurs, used to find the mode.
	/// </summary>
	public class ModeValue
	{
		/// <summary>The value in SI units.</summary>
		public double si;
		/// <summary>Number of occurrences.</summary>
		public int cnt = 1;

		public ModeValue(double si)
		{
			this.si = si;
		}
	}
}
