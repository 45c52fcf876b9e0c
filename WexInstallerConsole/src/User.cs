/*
 * Holds one account from a --user argument. Validate must run first, because it checks the fields
 * and sets AuthType, which ToArray uses to choose between tokens and password.
 */
using Mono.Options;
using System;

namespace WexInstallerConsole
{
	public class User
	{
		#region Fields

		public string Name;
		public string Host;
		public string Role;
		public string AuthType;
		public string Password;
		public string Tokens;

		#endregion

		#region Constructor

		public User()
		{
			Name = string.Empty;
			Host = string.Empty;
			Role = string.Empty;
			AuthType = string.Empty;
			Password = string.Empty;
			Tokens = string.Empty;
		}

		#endregion

		#region Methods

		public void Validate()
		{
			if (Name.Length < 1 || Name.Length > 16 ||
				Role.Length < 1 || Host.Length < 1)
			{
				throw new OptionException("Invalid user specified.", "user");
			}

			// Exactly one of tokens or password must be set, and a password needs at least 4
			// characters; tokens "Users" with no password gives windows.
			if (Tokens.Length < 1 && Password.Length < 4)
			{
				throw new OptionException("Invalid user specified.", "user");
			}

			if (Tokens != string.Empty && Password == string.Empty)
			{
				AuthType = "windows";
			}
			else if (Tokens == string.Empty && Password != string.Empty)
			{
				AuthType = "mysql";
			}
			else { throw new OptionException("Invalid user specified.", "user"); }
		}

		/// <summary>
		/// Returns null when AuthType is neither windows nor mysql, as it is before Validate runs.
		/// </summary>
		public string[] ToArray()
		{
			string[] result = null;

			if (String.Compare(AuthType, "windows", StringComparison.OrdinalIgnoreCase) == 0)
			{
				result = new string[] { Role, AuthType, Name, Host, Tokens };
			}
			else if (String.Compare(AuthType, "mysql", StringComparison.OrdinalIgnoreCase) == 0)
			{
				result = new string[] { Role, AuthType, Name, Host, Password };
			}

			return result;
		}


		#endregion
	}
}
