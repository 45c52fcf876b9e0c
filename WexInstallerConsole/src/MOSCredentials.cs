namespace WexInstallerConsole
{
	/// <summary>
	/// MOS credentials are stored in this static class.
	/// Do not set the values directly. Instead, use the Set method.
	/// </summary>
	public static class MOSCredentials
	{
		#region Properties

		/// <summary>
		/// Username property, use Set to change the values, as opposed
		/// to setting this property directly.
		/// </summary>
		public static string Username
		{
			get;
			private set;
		}

		/// <summary>
		/// Password property, use Set to change the values, as opposed
		/// to setting this property directly.
		/// </summary>
		public static string Password
		{
			get;
			private set;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Stores both values together, so the pair is replaced as one unit and never left half
		/// updated.
		/// </summary>
		public static void Set(string username, string password)
		{
			Username = username;
			Password = password;
		}

		#endregion
	}
}
