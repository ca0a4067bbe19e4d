// Stand-in for the vendor's licence check, which can't be had here. It answers as a licence
// server that refuses every serial number, so the program stays an evaluation copy.
namespace Valsara.Advantage.Stubs
{
	/// <summary>
	/// Stand-in licence check: always refuses.
	/// </summary>
	public class LicenceServer
	{
		private LicenceServer() {}

		/// <summary>Whether the serial number is licensed: never.</summary>
		public static bool CheckSerial(string serialNumber)
		{
			return false;
		}
	}
}
