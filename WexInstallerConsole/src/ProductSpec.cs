using System.Collections.Generic;

namespace WexInstallerConsole
{
	/// <summary>
	/// This class would try to load naming from command line.
	/// It is not to be confused with the Product class from the
	/// application code.
	/// </summary>
	public class ProductSpec
	{
		/// <summary>
		/// Matched case-insensitively by the parser, so one entry exists per product name however
		/// it is cased.
		/// </summary>
		public string ProductName;
		public string[] Features;
		/// <summary>
		/// Keys come from config strings; a second config for the same key throws instead of
		/// overwriting.
		/// </summary>
		public Dictionary<string, string> ConfigurationValues = new Dictionary<string, string>();
		public List<User> Users = new List<User>();
	}
}
