/*
 * Holds one server account's name, host, password, Windows security token list, role and
 * authentication type, with every string starting empty and authentication starting as MySQL.
 */
using System;

namespace WexInstaller.Plugins
{
    public class ServerUser
    {
        /// <summary>
        /// UserRole is not set here, so it keeps its type's default value.
        /// </summary>
        public ServerUser()
        {
            // Defaults
            Username = String.Empty;
            Password = String.Empty;
            Host = String.Empty;
            WindowsSecurityTokenList = String.Empty;
            AuthType = ServerAuthType.MySQL;
        }
        public string Username { get; set; }
        public string Host { get; set; }
        public string Password { get; set; }
        public string WindowsSecurityTokenList { get; set; }
        public Role UserRole { get; set; }
        public ServerAuthType AuthType { get; set; }
    }
}
